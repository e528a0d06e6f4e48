/*
 * Texts the image viewer view receives in Initialize: open, close and invalid image.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.ImageViewer
{
    public interface IImageViewerStrings
    {
        string OpenText { get; }
        string CloseText { get; }
        string InvalidImageText { get; }
    }
}
