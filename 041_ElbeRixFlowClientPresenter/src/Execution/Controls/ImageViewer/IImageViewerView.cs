/*
 * View contract for the image viewer, given the URI, whether it is valid, and its texts.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageViewer
{
    public interface IImageViewerView
    {
        void Initialize(string uri, bool validUri, IImageViewerStrings strings);
    }
}
