/*
 * Persists a client's chain of client, server contact, session and a caller-defined leaf state as
 * separate packed entries in persistent storage, and rebuilds that chain on load. The constructor
 * requires each link to exist only if the link before it does. Save clears the storage and then
 * writes whichever links are present. Read and ReadSecure load the links in order, unpacking each
 * with the previous link as context, and stop at the first missing entry. Subclasses supply the
 * leaf type and call these protected readers.
 */
using System;
using System.Text;
using ElbeRix.Flow.Client.Sessions;
using ElbeRix.Framework;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Storage;
using ElbeRix.Framework.Storage.UpgradeCommands;

namespace ElbeRix.Flow.Client.Persistence
{
	/// <summary>
	/// Serializes and deserializes the local client state.
	/// </summary>
	public abstract class FlowClientState<TLeafState> where TLeafState : class, ICanBePacked
	{
		/// <summary>
		/// Storage entry names shared by Save and the Read helpers; the secure subclass also uses
		/// SESSION_KEY in its secure store.
		/// </summary>
		protected const string CLIENT_KEY = "Client";
		protected const string CONTACT_KEY = "Contact";
		protected const string SESSION_KEY = "Session";
		protected const string LEAFSTATE_KEY = "LeafState";

		readonly FlowClient client;
		readonly FlowServerContact contact;
		readonly FlowSession session;
		readonly BrandingPortableSession brandingSession;
		readonly TLeafState leafState;

		protected FlowClientState(FlowClient client, FlowServerContact contact, FlowSession session, TLeafState leafState)
		{
			// Enforces the chain client, contact, session: a later link may be set only when every
			// earlier one is. The leaf state is not checked, so it may exist without a session.
			// Because of this, code holding a session can reach FlowClient without the getter
			// throwing.
			if (client == null && (contact != null || session != null))
				throw new ArgumentException("If client is null, contact and session must also be null.");
			if (contact == null && session != null)
				throw new ArgumentException("If contact is null, session must also be null.");
			this.client = client;
			this.contact = contact;
			this.session = session;
			this.leafState = leafState;

			// The branding view is built only alongside a session; without one, BrandingSession
			// throws.
			if (session != null)
				brandingSession = new BrandingPortableSession(session);
		}

		public virtual void Save(IPersistentStorage stateStorage, IPackingKit packingKit)
		{
			// Everything is cleared first so that a link which is now null is not left over from
			// an earlier save and read back on the next load.
			stateStorage.DeleteAll();
			// Each present link is packed with a fresh packing context of its own.
			if (HasFlowClient)
				stateStorage.WritePackedEntry(CLIENT_KEY, packingKit.CreatePackingContext(), FlowClient);
			if (HasServerContact)
				stateStorage.WritePackedEntry(CONTACT_KEY, packingKit.CreatePackingContext(), ServerContact);
			if (HasSession)
				stateStorage.WritePackedEntry(SESSION_KEY, packingKit.CreatePackingContext(), Session);
			if (HasLeafState)
				stateStorage.WritePackedEntry(LEAFSTATE_KEY, packingKit.CreatePackingContext(), LeafState);
		}

		protected static void Read(
				IPersistentStorage stateStorage,
				FlowClientContext clientContext,
				out FlowClient client,
				out FlowServerContact contact,
				out FlowSession session,
				out TLeafState leafState)
		{
			client = null;
			contact = null;
			session = null;
			leafState = null;

			// Each level is read only if the one before it was found, and it is unpacked with that
			// earlier object as context. With Client and Session entries but no Contact entry,
			// only the client is loaded and the stored session is ignored.
			if (ReadClientState(stateStorage, clientContext, out client))
				if (ReadContactState(stateStorage, clientContext, client, out contact))
					if (ReadSessionState(stateStorage, clientContext, contact, out session))
						ReadLeafState(stateStorage, clientContext, session, out leafState);
		}

		protected static void ReadSecure(
				IPersistentStorage stateStorage,
				FlowClientContext clientContext,
				Func<FlowServerContact, SharedSensitiveSession> sessionFunc, 
				out FlowClient client,
				out FlowServerContact contact,
				out FlowSession session,
				out TLeafState leafState)
		{
			client = null;
			contact = null;
			session = null;
			leafState = null;

			if (ReadClientState(stateStorage, clientContext, out client))
				if (ReadContactState(stateStorage, clientContext, client, out contact))
				{
					// The sensitive session is fetched as soon as the contact is known, before the
					// Session entry is checked, so sessionFunc runs even when that entry is
					// missing.
					var sharedSession = sessionFunc(contact);
					// If the Session entry is missing, session stays null and the sensitive
					// session and leaf state are not attached or read.
					if (ReadSessionState(stateStorage, clientContext, contact, out session))
					{
						session.SetSensitiveSession(sharedSession);
						ReadLeafState(stateStorage, clientContext, session, out leafState);
					}
				}
		}

		private static bool ReadClientState(IPersistentStorage stateStorage, FlowClientContext clientContext, out FlowClient client)
		{
			client = null;
			// A missing entry is not an error: the out value stays null, and false ends the chain
			// in the callers.
			if (!stateStorage.ContainsEntry(CLIENT_KEY))
				return false;

			using (var inStream = stateStorage.ReadEntry(CLIENT_KEY))
				client = clientContext.ReadAndUnpack<FlowClient, FlowClientContext>(inStream, Encoding.UTF8, clientContext);
			return true;
		}

		private static bool ReadContactState(IPersistentStorage stateStorage, FlowClientContext clientContext, FlowClient client, out FlowServerContact contact)
		{
			contact = null;
			if (!stateStorage.ContainsEntry(CONTACT_KEY))
				return false;

			using (var inStream = stateStorage.ReadEntry(CONTACT_KEY))
				contact = clientContext.ReadAndUnpack<FlowServerContact, FlowClient>(inStream, Encoding.UTF8, client);
			return true;
		}

		private static bool ReadSessionState(IPersistentStorage stateStorage, FlowClientContext clientContext, FlowServerContact contact, out FlowSession session)
		{
			session = null;
			if (!stateStorage.ContainsEntry(SESSION_KEY))
				return false;

			using (var inStream = stateStorage.ReadEntry(SESSION_KEY))
				session = clientContext.ReadAndUnpack<FlowSession, FlowServerContact>(inStream, Encoding.UTF8, contact);
			return true;
		}

		private static bool ReadLeafState(IPersistentStorage stateStorage, FlowClientContext clientContext, FlowSession session, out TLeafState leafState)
		{
			leafState = null;
			if (!stateStorage.ContainsEntry(LEAFSTATE_KEY))
				return false;

			using (var inStream = stateStorage.ReadEntry(LEAFSTATE_KEY))
				leafState = clientContext.ReadAndUnpack<TLeafState, FlowSession>(inStream, Encoding.UTF8, session);
			return true;
		}

		#region Public Properties

		/// <summary>
		/// Each Has property tests the stored reference, and the matching getter throws
		/// ProgrammerSanityException when it is null, so callers check Has first.
		/// </summary>
		public bool HasFlowClient { get { return client != null; } }
		public FlowClient FlowClient
		{
			get
			{
				if (!HasFlowClient)
					throw new ProgrammerSanityException("No client object exists.");
				return client;
			}
		}

		public bool HasServerContact { get { return contact != null; } }
		public FlowServerContact ServerContact
		{
			get
			{
				if (!HasServerContact)
					throw new ProgrammerSanityException("No server contact object exists.");
				return contact;
			}
		}

		public bool HasSession { get { return session != null; } }
		public FlowSession Session
		{
			get
			{
				if (!HasSession)
					throw new ProgrammerSanityException("No session object exists.");
				return session;
			}
		}

		public BrandingPortableSession BrandingSession
		{
			get
			{
				if (brandingSession == null)
					throw new ProgrammerSanityException("No branding session object exists.");
				return brandingSession;
			}
		}

		/// <summary>
		/// The leaf state is exposed only to subclasses, which wrap it in typed properties.
		/// </summary>
		protected bool HasLeafState { get { return leafState != null; } }

		protected TLeafState LeafState
		{
			get
			{
				if (!HasLeafState)
					throw new ProgrammerSanityException("No leaf state object exists.");
				return leafState;
			}
		}

		#endregion
	}
}
