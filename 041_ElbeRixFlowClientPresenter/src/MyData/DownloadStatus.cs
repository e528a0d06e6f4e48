/*
 * NotDownloaded comes first, so it is the default DownloadStatus, value 0.
 */
namespace ElbeRix.Flow.Client.Presenter.MyData;

public enum DownloadStatus
{
    NotDownloaded,
    Downloading,
    ReadyToUse,
    DownloadFailed,
    Expired
}
