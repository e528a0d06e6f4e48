/*
 * Packing container that carries only a server address, stored as a PackedString.
 */
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Client.Packed
{
    public class PackedFlowClient : PackingContainer
    {
        private PackedString _serverAddress;

        public PackedString ServerAddress { get => _serverAddress; set => _serverAddress = value; }
    }
}
