namespace ElbeRix.Flow.Client.Presenter.Home.Offline;

/// <summary>
/// Downloads the contents of one suitcase; exactly one of the three callbacks ends it.
/// </summary>
public interface ISuitcaseDownloadOperation
{
    void Run(Action onCompleted, Action<string> onError, Action onThief);
}

/// <summary>
/// Makes the download of the suitcase with the given id.
/// </summary>
public interface ISuitcaseDownloadOperationFactory
{
    ISuitcaseDownloadOperation Create(Guid suitcaseId);
}
