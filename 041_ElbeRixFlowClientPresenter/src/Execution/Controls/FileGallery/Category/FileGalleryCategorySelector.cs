/*
 * Lets a control mapper turn a file-gallery category into its own result type by handing the
 * wrapped category presenter to the mapper's category method.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.Category
{
    public class FileGalleryCategorySelector : IControlSelector
    {
        private readonly IFileGalleryCategoryPresenter _categoryPresenter;

        public FileGalleryCategorySelector(IFileGalleryCategoryPresenter categoryPresenter)
        {
            _categoryPresenter = categoryPresenter;
        }

        public T Select<T>(IControlMapper<T> mapper)
        {
            return mapper.FileGalleryCategory(_categoryPresenter);
        }
    }
}
