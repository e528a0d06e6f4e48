/*
 * View contract for the image selection header, initialized with the prompt only.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageSelection.Header
{

    public interface IImageSelectionHeaderView
    {
        void Initialize(string prompt);
    }
}
