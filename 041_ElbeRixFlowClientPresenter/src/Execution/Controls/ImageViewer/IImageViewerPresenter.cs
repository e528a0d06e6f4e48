/*
 * Presenter contract for an image viewer; its file viewer command is a concrete UICommand taking a
 * string.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageViewer
{
  
    public interface IImageViewerPresenter : IControlPresenter<IImageViewerView>
    {
        Shared.UICommand<string> OnRequestFileViewer { get; }
    }
}
