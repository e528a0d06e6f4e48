/*
 * Immutable pair of an attention type and its message text, set once in the constructor and
 * exposed only through getters.
 */
namespace ElbeRix.Flow.Client.Presenter.Home.Offline
{
    public class OfflineAttention
    {
        public OfflineAttentionType AttentionType { get; }
        public string AttentionMessage { get; }

        public OfflineAttention(OfflineAttentionType attentionType, string attentionMessage)
        {
            AttentionType = attentionType;
            AttentionMessage = attentionMessage;
        }
    }
}
