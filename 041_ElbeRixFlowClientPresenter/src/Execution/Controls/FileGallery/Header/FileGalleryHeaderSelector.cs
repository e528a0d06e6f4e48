/*
 * Lets a control mapper turn the gallery header into its own result type by passing the wrapped
 * header presenter to the mapper's header method.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.Header
{
    public class FileGalleryHeaderSelector : IControlSelector
    {
        private readonly IFileGalleryHeaderPresenter _headerPresenter;

        public FileGalleryHeaderSelector(IFileGalleryHeaderPresenter headerPresenter)
        {
            _headerPresenter = headerPresenter;
        }

        public T Select<T>(IControlMapper<T> mapper)
        {
            return mapper.FileGalleryHeader(_headerPresenter);
        }
    }
}
