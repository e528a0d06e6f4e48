/*
 * Persists the runtime client state and moves the sensitive part of the session into separate
 * client secure storage. Save clears both stores under the inherited semaphore, then writes each
 * part that is present. Read prefers the secure session entry when one exists and otherwise falls
 * back to the plain store.
 */
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Client.Sessions;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Storage;
using System;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Runtime.Persistence
{
	public class SecureRuntimeClientState : RuntimeClientState
	{
		private readonly IClientSecureStorage clientSecureStorage;

		public SecureRuntimeClientState(IMaybe<FlowClient> client, IMaybe<FlowServerContact> contact, IMaybe<IFlowSession> session, IMaybe<RuntimeSession> runtimeSession, IClientSecureStorage clientSecureStorage)
			: base(client, contact, session, runtimeSession)
		{
			this.clientSecureStorage = clientSecureStorage;
		}

		/// <summary>
		/// Deleting everything first keeps parts that are now absent from surviving as stale
		/// entries from an earlier save.
		/// </summary>
		public override async Task Save(IPersistentStorage stateStorage, IPackingKit packingKit)
		{
			try
			{
				await _semaphore.WaitAsync();

				await stateStorage.DeleteAll();
				await clientSecureStorage.DeleteEntry("Session");

				if (HasFlowClient)
				{
					await stateStorage.WritePackedEntry("Client", packingKit.CreatePackingContext(), FlowClient);
				}

				if (HasServerContact)
				{
					await stateStorage.WritePackedEntry("Contact", packingKit.CreatePackingContext(), ServerContact);
				}

				if (HasSession)
				{
					// The sensitive session is prepared before the plain Session entry is written.
					// Its shared form is then serialized with the client context, prefixed with
					// "@", stored under the secure "Session" key, and set back on the session.
					Session.SetSensitiveSession();
					await stateStorage.WritePackedEntry("Session", packingKit.CreatePackingContext(), Session);
					if (Session.GetSharedSensitiveSession() != null)
					{
						var context = FlowClient.ClientContext.CreatePackingContext();
						var data = "@" + await context.Writer.WriteManual(Session.GetSharedSensitiveSession(), context);
						await clientSecureStorage.AddEntry("Session", data);
						Session.SetBackSensitiveSessionInfo(Session.GetSharedSensitiveSession());
					}
				}

				if (HasLeafState)
				{
					// The leaf state is the RuntimeSession and is written last, only when present.
					await stateStorage.WritePackedEntry("LeafState", packingKit.CreatePackingContext(), LeafState);
				}
			}
			finally
			{
				_semaphore.Release();
			}
		}

		/// <summary>
		/// The secure entry's presence alone decides the path. When it exists, the sensitive
		/// session is unpacked from that entry for the contact the base reader supplies.
		/// </summary>
		public static ValueTask<RuntimeClientState> Read(IPersistentStorage storage, FlowClientContext clientContext, IClientSecureStorage clientSecureStorage)
		{
			try
			{
				if (clientSecureStorage.HasEntry("Session"))
				{
					//always deliver the session from SecureStore
					return RuntimeClientState.ReadSessionSecure(storage, clientContext,
						(c) => clientContext.ReadAndUnpack<SharedSensitiveSession, FlowServerContact>(clientSecureStorage.ReadEntry("Session"), c)
					);
				}

				//assuming unchanged sessions to be valid in the plain store
				return RuntimeClientState.ReadSession(storage, clientContext);
			}
			catch (Exception e)
			{
				// The wrapper keeps the original message and passes on the original's inner
				// exception as its own.
				throw new RuntimeClientStateException(e.Message, e.InnerException);
			}
		}
	}

	public class RuntimeClientStateException : Exception
	{
		public RuntimeClientStateException(string message, Exception exception)
			: base(message, exception)
		{
		}
	}
}
