using ElbeRix.Flow.Communication.DC;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Client.Packed
{
	/// <summary>
	/// Packed flow server contact.
	/// </summary>
	public class PackedFlowServerContact : PackingContainer
	{
		/// <summary>
		/// Gets the server info.
		/// </summary>
		public PackedObject<SharedServerInfo> ServerInfo { get; set; }
	}
}
