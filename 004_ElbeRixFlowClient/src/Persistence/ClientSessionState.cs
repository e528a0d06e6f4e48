using ElbeRix.Flow.Client.Sessions;
using ElbeRix.Framework.ErrorHandling;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Storage;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Persistence
{
	/// <summary>
	/// Holds session state restored from an <see cref="IPersistentStorage"/>.
	/// </summary>
	public class ClientSessionState<TLeafState>
	{
		/// <summary>
		/// Gets the flow client.
		/// </summary>
		public IMaybe<FlowClient> FlowClient = Actually.No<FlowClient>();

		/// <summary>
		/// Gets the flow server contact.
		/// </summary>
		public IMaybe<FlowServerContact> FlowServerContact = Actually.No<FlowServerContact>();

		/// <summary>
		/// Gets the flow session.
		/// </summary>
		public IMaybe<IFlowSession> FlowSession = Actually.No<IFlowSession>();

		/// <summary>
		/// Gets the flow's leaf state.
		/// </summary>
		public IMaybe<TLeafState> LeafState = Actually.No<TLeafState>();
	}
}
