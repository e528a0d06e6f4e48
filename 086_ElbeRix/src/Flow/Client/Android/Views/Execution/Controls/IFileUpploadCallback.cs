using Uri = Android.Net.Uri;

namespace ElbeRix.Flow.Client.Android.Views.Execution.Controls
{
    /// <summary>The file control waiting for the file the user picks or the camera writes (its temp file name kept across a restart).</summary>
    public interface IFileUpploadCallback
    {
        string TempFileName { get; set; }
        void FileChoosen(Uri uri);
    }
}
