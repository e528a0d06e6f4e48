/*
 * Supplies text for an invalid address and for a server NFC info message.
 */
namespace ElbeRix.Flow.Client.Presenter.Unconnected
{
    public interface IUnconnectedViewStrings
    {
        string InvalidAddress { get; }
        string ServerNfcInfoMessage { get; }
    }
}
