/*
 * Extends runtime client state so that the session's sensitive part is kept in a separate secure
 * store under the Session key, while everything else goes to ordinary persistent storage. Save
 * clears both stores before writing. Read takes the secure loading path only when the secure store
 * holds a session entry, and otherwise uses the plain path. Any failure while reading is rethrown
 * as RuntimeClientStateException.
 */
using System;
using ElbeRix.Flow.Client.Persistence;
using ElbeRix.Flow.Client.Sessions;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Storage;
using ElbeRix.Framework.Storage.UpgradeCommands;

namespace ElbeRix.Flow.Client.Runtime.Persistence
{
	public class SecureRuntimeClientState : RuntimeClientState
	{
		readonly IClientSecureStorage clientSecureStorage;

		public SecureRuntimeClientState(FlowClient client, FlowServerContact contact, FlowSession session, RuntimeSession runtimeSession, IClientSecureStorage clientSecureStorage)
			: base(client, contact, session, runtimeSession)
		{
			this.clientSecureStorage = clientSecureStorage;
		}

		public override void Save(IPersistentStorage stateStorage, IPackingKit packingKit)
		{
			stateStorage.DeleteAll();
			// The secure entry is cleared as well, so a session saved without a sensitive part
			// does not read back an older one.
			clientSecureStorage.DeleteEntry(SESSION_KEY);

			if (HasFlowClient)
				stateStorage.WritePackedEntry(CLIENT_KEY, packingKit.CreatePackingContext(), FlowClient);
			if (HasServerContact)
				stateStorage.WritePackedEntry(CONTACT_KEY, packingKit.CreatePackingContext(), ServerContact);
			if (HasSession)
			{
				// The session's sensitive handling is changed before it is packed into ordinary
				// storage, and set back with SetBackSensitiveSessionInfo after the secure copy is
				// written; keep these calls in this order.
				Session.SetSensitiveSession();
				
				stateStorage.WritePackedEntry(SESSION_KEY, packingKit.CreatePackingContext(), Session);

				if (Session.GetSharedSensitiveSession() != null)
				{
					// Packs with the client's own context; the base constructor requires a client
					// whenever a session exists, so FlowClient does not throw here.
					var packingContext = FlowClient.ClientContext.CreatePackingContext();
					var container = Packer.Pack(Session.GetSharedSensitiveSession(), packingContext);
					var formattingDict = packingContext.Formatter.Format(container, packingContext.Writer);
					var stream = packingContext.Writer.Write(formattingDict);

					clientSecureStorage.AddEntry("Session", stream);
					Session.SetBackSensitiveSessionInfo(Session.GetSharedSensitiveSession());
				}
			}
			if (HasLeafState)
				stateStorage.WritePackedEntry(LEAFSTATE_KEY, packingKit.CreatePackingContext(), LeafState);
		}

		public static RuntimeClientState DeleteAll(IPersistentStorage storage, IClientSecureStorage clientSecureStorage)
		{
			storage.DeleteAll();
			clientSecureStorage.DeleteEntry(SESSION_KEY);
			return RuntimeClientState.Empty;
		}

		public static RuntimeClientState Read(IPersistentStorage storage, FlowClientContext clientContext, IClientSecureStorage clientSecureStorage)
		{
			try
			{
				FlowClient client;
				FlowServerContact contact;
				FlowSession session;
				RuntimeSession runtimeSession;
				// The secure path runs only if a sensitive session was stored, and its lambda
				// receives the contact loaded from ordinary storage.
				if (clientSecureStorage.HasEntry(SESSION_KEY))
				{
					ReadSecure(storage, clientContext, c => {
						var serializedSession = clientSecureStorage.ReadEntry("Session");
						return clientContext.ReadAndUnpack<SharedSensitiveSession, FlowServerContact>(serializedSession, c);
					}, out client, out contact, out session, out runtimeSession);
				}
				else
				{
					Read(storage, clientContext, out client, out contact, out session, out runtimeSession);
				}
				return new RuntimeClientState(client, contact, session, runtimeSession);
			}
			catch (Exception e)
			{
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
