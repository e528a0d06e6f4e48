/*
 * Specializes client state persistence with the runtime session as the leaf state, adding a
 * factory that loads it from storage and typed accessors for the leaf.
 */
using ElbeRix.Flow.Client.Persistence;
using ElbeRix.Flow.Client.Sessions;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Storage;
using ElbeRix.Framework.Storage.UpgradeCommands;

namespace ElbeRix.Flow.Client.Runtime.Persistence
{
	/// <summary>
	/// Serializes and deserializes the local runtime client state.
	/// </summary>
	public class RuntimeClientState : FlowClientState<RuntimeSession>
	{
		/// <summary>
		/// Returns a new state with every link null on each access, so every Has property reports
		/// false.
		/// </summary>
		public static RuntimeClientState Empty { get { return new RuntimeClientState(null, null, null, null); } }

		public RuntimeClientState(FlowClient client, FlowServerContact contact, FlowSession session, RuntimeSession runtimeSession)
			: base(client, contact, session, runtimeSession)
		{
		}

		#region Read V3

		public static RuntimeClientState Read(IPersistentStorage storage, FlowClientContext clientContext)
		{
			FlowClient client;
			FlowServerContact contact;
			FlowSession session;
			RuntimeSession runtimeSession;
			// Missing entries leave the later links null, so the returned state can be partial.
			Read(storage, clientContext, out client, out contact, out session, out runtimeSession);

			return new RuntimeClientState(client, contact, session, runtimeSession);
		}

		#endregion

		#region Public Properties

		public bool HasRuntimeSession { get { return HasLeafState; } }
		public RuntimeSession RuntimeSession { get { return LeafState; } }

		#endregion
	}
}
