using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.Client.Packed
{
	/// <summary>
	/// Packed flow client
	/// </summary>
	public class PackedFlowClient : PackingContainer
	{
		/// <summary>
		/// Gets the server address.
		/// </summary>
		public PackedString ServerAddress { get; set; }
	}
}
