/*
 * Packing container with a single slot, ServerInfo, which carries a packed SharedServerInfo.
 */
using ElbeRix.Framework.Serialization;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Client.Sessions;

namespace ElbeRix.Flow.Client.Packed
{
	public class PackedFlowServerContact : PackingContainer
	{
		private PackedObject<SharedServerInfo> _serverInfo;
		public PackedObject<SharedServerInfo> ServerInfo
		{
			get { return _serverInfo; }
			set { _serverInfo = value; }
		}
	}
}
