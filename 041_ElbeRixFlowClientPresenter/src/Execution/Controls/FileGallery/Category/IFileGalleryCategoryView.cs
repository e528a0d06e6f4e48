/*
 * Initialize takes the title and collapsed state; UpdateCollapsed later changes only the collapsed
 * state.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.Category
{
    public interface IFileGalleryCategoryView
    {
        void Initialize(string title, bool collapsed);
        void UpdateCollapsed(bool collapsed);
    }
}
