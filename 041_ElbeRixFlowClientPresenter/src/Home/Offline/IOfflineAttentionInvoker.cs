/*
 * Lets the home view be told about offline data needing attention.
 */
namespace ElbeRix.Flow.Client.Presenter.Home.Offline;

public interface IOfflineAttentionInvoker
{
    void InvokeAttention(IHomeView view);
}
