/*
 * Labels for a resize choice: title, small, medium, large, actual size and cancel, named after
 * FileSizeMode members.
 */
namespace ElbeRix.Flow.Client.Presenter.Shared.FileProvider
{
    public interface IResizeStrings
    {
        string ResizeTitle { get; }
        string ResizeSmall { get; }
        string ResizeMedium { get; }
        string ResizeLarge { get; }
        string ResizeActualSize { get;  }
        string Cancel { get; }
    }
}
