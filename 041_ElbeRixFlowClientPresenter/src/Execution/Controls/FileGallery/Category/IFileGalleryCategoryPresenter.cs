/*
 * Exposes one startable command carrying a boolean when the category group is clicked.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.Category
{
    public interface IFileGalleryCategoryPresenter : IControlPresenter<IFileGalleryCategoryView>
    {
        IStartableCommand<bool> OnGroupClick { get; }
    }
}
