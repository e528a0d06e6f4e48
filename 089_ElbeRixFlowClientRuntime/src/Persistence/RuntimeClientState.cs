/*
 * Specializes the generic flow client state for RuntimeSession leaf state. It adds factories that
 * read a stored state, in plain or secure form, and rewrap it as this type. The client, server
 * contact, flow session and runtime session are each optional values.
 */
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Client.Persistence;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Client.Sessions;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Storage;
using System;
using System.Threading.Tasks;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Runtime.Persistence
{
	public class RuntimeClientState : FlowClientState<RuntimeSession>
	{
		/// <summary>
		/// Returns a new instance on every access, with all four parts absent.
		/// </summary>
		public static RuntimeClientState Empty
		{
			get { return new RuntimeClientState(Actually.No<FlowClient>(), Actually.No<FlowServerContact>(), Actually.No<IFlowSession>(), Actually.No<RuntimeSession>()); }
		}

		public RuntimeClientState(IMaybe<FlowClient> client, IMaybe<FlowServerContact> contact, IMaybe<IFlowSession> session, IMaybe<RuntimeSession> runtimeSession)
			: base(client, contact, session, runtimeSession)
		{
		}

		/// <summary>
		/// The base reader returns a generic state. Its four parts are copied into a new
		/// RuntimeClientState so callers get this type.
		/// </summary>
		public static async ValueTask<RuntimeClientState> ReadSession(IPersistentStorage storage, FlowClientContext clientContext)
		{
			var baseState = await FlowClientState<RuntimeSession>.ReadAsync(storage, clientContext);
			return new RuntimeClientState(baseState.FlowClient, baseState.FlowServerContact, baseState.FlowSession, baseState.LeafState);
		}

		/// <summary>
		/// Same as ReadSession, but contactFunc supplies the sensitive session data for a given
		/// server contact while the base state is read.
		/// </summary>
		public static async ValueTask<RuntimeClientState> ReadSessionSecure(IPersistentStorage storage, FlowClientContext clientContext, Func<FlowServerContact, ValueTask<SharedSensitiveSession>> contactFunc)
		{
			var baseState = await FlowClientState<RuntimeSession>.ReadSecureAsync(storage, clientContext, contactFunc);
			return new RuntimeClientState(baseState.FlowClient, baseState.FlowServerContact, baseState.FlowSession, baseState.LeafState);
		}

		/// <summary>
		/// Indicates whether a runtime session leaf state is present, which should be checked
		/// before reading RuntimeSession.
		/// </summary>
		public bool HasRuntimeSession { get { return HasLeafState; } }

		public RuntimeSession RuntimeSession
		{
			get { return LeafState; }
		}
	}
}
