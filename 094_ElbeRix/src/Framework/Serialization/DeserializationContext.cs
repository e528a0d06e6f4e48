/*
 * Exposes a protocol version that only this class can set.
 */
namespace ElbeRix.Framework.Serialization
{
    public class DeserializationContext
    {
        public int ProtocolVersion
        {
            get; private set;
        }
    }
}
