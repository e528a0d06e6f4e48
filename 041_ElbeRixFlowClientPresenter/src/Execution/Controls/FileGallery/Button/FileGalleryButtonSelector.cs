/*
 * Routes the file gallery button presenter to mapper.FileGalleryButton, letting an IControlMapper
 * visitor build its gallery button result.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.Button
{
    public class FileGalleryButtonSelector : IControlSelector
    {
        private readonly IFileGalleryButtonPresenter _presenter;

        public FileGalleryButtonSelector(IFileGalleryButtonPresenter presenter)
        {
            _presenter = presenter;
        }

        public T Select<T>(IControlMapper<T> mapper) => mapper.FileGalleryButton(_presenter);
    }
}
