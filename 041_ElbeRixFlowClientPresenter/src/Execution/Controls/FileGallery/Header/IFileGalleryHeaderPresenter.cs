/*
 * File gallery header presenter; exposes the querist its header data comes from.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.FileGallery.Header;

public interface IFileGalleryHeaderPresenter : IControlPresenter<IFileGalleryHeaderView>
{
    IFileGalleryHeaderQuerist Querist { get; }
}
