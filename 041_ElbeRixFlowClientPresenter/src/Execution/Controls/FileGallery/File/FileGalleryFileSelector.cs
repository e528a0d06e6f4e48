/*
 * Lets a control mapper turn a file-gallery file into its own result type by handing the wrapped
 * file presenter to the mapper's file method.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.File
{
    public class FileGalleryFileSelector : IControlSelector
    {
        private readonly IFileGalleryFilePresenter _presenter;

        public FileGalleryFileSelector(IFileGalleryFilePresenter presenter)
        {
            _presenter = presenter;
        }

        public T Select<T>(IControlMapper<T> mapper)
        {
            return mapper.FileGalleryFile(_presenter);
        }
    }
}
