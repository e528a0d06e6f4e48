/*
 * Reads a category's group name and whether it is collapsed.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.Category
{
    public interface IFileGalleryCategoryQuerist
    {
        string GroupName();
        bool Collapsed();
    }
}
