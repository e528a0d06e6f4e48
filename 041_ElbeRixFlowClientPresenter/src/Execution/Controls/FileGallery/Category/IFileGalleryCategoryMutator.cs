/*
 * Opens or closes a file gallery category.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.Category
{
    public interface IFileGalleryCategoryMutator
    {
        void Open();
        void Close();
    }
}
