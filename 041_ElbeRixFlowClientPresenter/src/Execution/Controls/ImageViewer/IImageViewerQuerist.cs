/*
 * Supplies the image's URI string, the value the view receives in Initialize.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageViewer
{
    public interface IImageViewerQuerist
    {
        string Uri();
    }
}
