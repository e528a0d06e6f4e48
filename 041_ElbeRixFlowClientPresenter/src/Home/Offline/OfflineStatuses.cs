/*
 * Enums of offline data and queue states. The alias members share the value of the member they
 * name, so Failed equals DownloadFailed or Error, Processing equals Sending and None equals
 * Pending, and a switch cannot tell them apart.
 */
namespace ElbeRix.Flow.Client.Presenter.Home.Offline;

public enum OfflineAttentionType
{
    Warning,
    ErrorAttention
}

public enum OfflineDataStatus
{
    Ok,
    RequiresAttention
}

public enum SuitcaseStatus
{
    NotDownloaded,
    Downloaded,
    UpToDate,
    OldData,
    DownloadFailed,
    Failed = DownloadFailed
}

public enum TransactionStatus
{
    Pending,
    Running,
    Sending,
    Sent,
    Completed,
    Error,
    Failed = Error,
    Processing = Sending,
    None = Pending
}
