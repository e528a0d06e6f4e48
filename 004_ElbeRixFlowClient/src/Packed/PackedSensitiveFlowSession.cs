/*
 * A packing container that holds only the sensitive session, apart from the rest of the flow
 * session.
 */
namespace ElbeRix.Flow.Client.Packed
{
    using Framework.Serialization;
    using Communication.DC;
    using Sessions;

    public class PackedSensitiveFlowSession : PackingContainer
    {
        public PackedObject<SharedSensitiveSession> SensitiveSession { get; set; }
    }
}
