/*
 * Sets or clears the selection of one image item, addressed by integer index.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageSelection
{

    public interface IImageSelectionMutator
    {
        void SetItemSelected(int index, bool selected);
    }
}
