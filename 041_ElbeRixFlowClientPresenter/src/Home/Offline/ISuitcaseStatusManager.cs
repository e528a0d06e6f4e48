/*
 * Adds reporting of download start, completion and failure to reading.
 */
namespace ElbeRix.Flow.Client.Presenter.Home.Offline;

public interface ISuitcaseStatusManager : ISuitcaseStatusReader
{
    void ReportDownloadStarted(Guid suitcaseId);
    void ReportDownloadCompleted(Guid suitcaseId);
    void ReportDownloadFailed(Guid suitcaseId, string errorMessage);
}
