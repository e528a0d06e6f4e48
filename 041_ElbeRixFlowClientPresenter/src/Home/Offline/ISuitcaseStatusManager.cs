namespace ElbeRix.Flow.Client.Presenter.Home.Offline;

public interface ISuitcaseStatusManager
{
    void ReportDownloadStarted(Guid suitcaseId);
    void Subscribe(Action<SuitcaseProgressUpdateMessage> statusChanged);
}
