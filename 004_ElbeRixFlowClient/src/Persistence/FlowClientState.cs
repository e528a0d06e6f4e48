using ElbeRix.Flow.Client.Sessions;
using ElbeRix.Framework;
using ElbeRix.Framework.ErrorHandling;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Storage;
using ElbeRix.Framework.Util;
using System;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Persistence
{
	/// <summary>
	/// Holds flow client state.
	/// </summary>
	public abstract class FlowClientState<TLeafState> where TLeafState : class, ICanBePacked
	{
		/// <summary>
		/// Gets the key used for the client.
		/// </summary>
		protected const String CLIENT_KEY = "Client";

		/// <summary>
		/// Gets the key used for the server host.
		/// </summary>
		protected const String CONTACT_KEY = "Contact";

		/// <summary>
		/// Gets the key used for the flow.
		/// </summary>
		protected const String SESSION_KEY = "Session";

		/// <summary>
		/// Gets the key used for the leaf state.
		/// </summary>
		protected const String LEAFSTATE_KEY = "LeafState";

		private readonly IMaybe<FlowClient> _client;
		private readonly IMaybe<FlowServerContact> _contact;
		private readonly IMaybe<IFlowSession> _session;
		private readonly IMaybe<TLeafState> _leafState;

		/// <summary>
		/// A semaphore to ensure non-concurrent operations.
		/// </summary>
		protected SemaphoreSlim _semaphore = new SemaphoreSlim(1, 1);

		/// <summary>
		/// Initializes a new instance of the <see cref="FlowClientState{TLeafState}"/> class.
		/// </summary>
		/// <param name="client">The client.</param>
		/// <param name="contact">The flow server host.</param>
		/// <param name="session">The flow session.</param>
		/// <param name="leafState">The leaf state.</param>
		/// <exception cref="ArgumentException">Thrown when <paramref name="client"/> is <see cref="None"/> but <paramref name="contact"/> or <paramref name="session"/> are <see cref="Some{T}"/>.</exception>
		/// <exception cref="ArgumentException">Thrown when <paramref name="contact"/> is <see cref="None"/> but <paramref name="session"/> is <see cref="Some{T}"/>.</exception>
		protected FlowClientState(
			IMaybe<FlowClient> client,
			IMaybe<FlowServerContact> contact,
			IMaybe<IFlowSession> session,
			IMaybe<TLeafState> leafState)
		{
			// Enforces the nesting client ⊇ contact ⊇ session, matching the restore order where
			// each level is unpacked with its parent as context.
			if (client.IsNone())
			{
				if (contact.IsSome() || session.IsSome())
				{
					throw new ArgumentException("If client is none, contact and session must also be none.");
				}
			}

			// Leaf state is not checked here and may be present even with no session.
			if (contact.IsNone())
			{
				if (session.IsSome())
				{
					throw new ArgumentException("If contact is none, session must also be none.");
				}
			}

			this._client = client;
			this._contact = contact;
			this._session = session;
			this._leafState = leafState;
		}

		/// <summary>
		/// Saves a session's current state to persistent storage.
		/// </summary>
		/// <param name="stateStorage">The storage to use.</param>
		/// <param name="packingKit">The packing kit to use.</param>
		/// <remarks>
		/// The storage space is shared with other data, so all keys should be long enough to avoid conflicts.
		/// </remarks>
		public virtual async Task Save(IPersistentStorage stateStorage, IPackingKit packingKit)
		{
			try
			{
				// Acquired inside try, so if WaitAsync throws, finally still releases a slot that
				// was never taken and the count can exceed one.
				await _semaphore.WaitAsync();

				// Removes the four state entries first so entries for levels that are now None do
				// not survive; other entries in the shared storage are kept.
				await stateStorage.DeleteEntry(FlowClientState<TLeafState>.CLIENT_KEY);
				await stateStorage.DeleteEntry(FlowClientState<TLeafState>.CONTACT_KEY);
				await stateStorage.DeleteEntry(FlowClientState<TLeafState>.SESSION_KEY);
				await stateStorage.DeleteEntry(FlowClientState<TLeafState>.LEAFSTATE_KEY);

				// Each entry gets a fresh packing context, so no packing state is shared between
				// the four writes.
				if (this.HasFlowClient)
				{
					await stateStorage.WritePackedEntry(
						FlowClientState<TLeafState>.CLIENT_KEY,
						packingKit.CreatePackingContext(),
						this.FlowClient);
				}

				if (this.HasServerContact)
				{
					await stateStorage.WritePackedEntry(
						FlowClientState<TLeafState>.CONTACT_KEY,
						packingKit.CreatePackingContext(),
						this.ServerContact);
				}

				if (this.HasSession)
				{
					await stateStorage.WritePackedEntry(
						FlowClientState<TLeafState>.SESSION_KEY,
						packingKit.CreatePackingContext(),
						this.Session);
				}

				// Leaf state is written whenever present, even without a session, but restore
				// reads it only under a FlowSession, so such an entry is never read back.
				if (this.HasLeafState)
				{
					await stateStorage.WritePackedEntry(
						FlowClientState<TLeafState>.LEAFSTATE_KEY,
						packingKit.CreatePackingContext(),
						this.LeafState);
				}
			}
			finally
			{
				_semaphore.Release();
			}

			return;
		}

		/// <summary>
		/// Restores a client state from persistent storage.
		/// </summary>
		/// <param name="stateStorage">The storage to use.</param>
		/// <param name="clientContext">The client context.</param>
		/// <returns>The restored state.</returns>
		/// <remarks>
		/// <para>
		/// The storage space is shared with other data, so all keys should be long enough to avoid conflicts.
		/// </para>
		/// </remarks>
		protected static async ValueTask<ClientSessionState<TLeafState>> ReadAsync(IPersistentStorage stateStorage, FlowClientContext clientContext)
		{
			// Restore runs top-down: each level is read only if its parent was found, because
			// unpacking needs the parent object as context. A missing key stops the chain and
			// leaves the deeper levels None.
			var state = new ClientSessionState<TLeafState>
			{
				FlowClient = await FlowClientState<TLeafState>.ReadClientStateMaybe(stateStorage, clientContext)
			};

			if (state.FlowClient.TryGetValue(out var client))
			{
				state.FlowServerContact = await FlowClientState<TLeafState>.ReadContactStateMaybe(
					stateStorage,
					clientContext,
					client);

				if (state.FlowServerContact.TryGetValue(out var contact))
				{
					state.FlowSession = await FlowClientState<TLeafState>.ReadSessionStateMaybe(stateStorage, clientContext, contact);

					if (state.FlowSession.TryGetValue(out var session))
					{
						// Currently we only create FlowSession objects, but whatever, someone might extend it.
						if (session is FlowSession flowSession)
						{
							// Leaf state is read only when the session is a concrete FlowSession,
							// since ReadLeafStateMaybe unpacks with a FlowSession as its context.
							state.LeafState = await FlowClientState<TLeafState>.ReadLeafStateMaybe(
								stateStorage,
								clientContext,
								flowSession);
						}
					}
				}
			}

			return state;
		}

		/// <summary>
		/// Restores a client state from persistent storage for secure session state.
		/// </summary>
		/// <param name="stateStorage">The storage to use.</param>
		/// <param name="clientContext">The client context.</param>
		/// <param name="sessionFunc">A function that returns the shared session for a given <see cref="FlowServerContact"/>.</param>
		/// <returns>The restored state.</returns>
		/// <remarks>
		/// <para>
		/// The storage space is shared with other data, so all keys should be long enough to avoid conflicts.
		/// </para>
		/// </remarks>
		protected static async ValueTask<ClientSessionState<TLeafState>> ReadSecureAsync(
			IPersistentStorage stateStorage,
			FlowClientContext clientContext,
			Func<FlowServerContact, ValueTask<SharedSensitiveSession>> sessionFunc)
		{
			var state = new ClientSessionState<TLeafState>
			{
				FlowClient = await FlowClientState<TLeafState>.ReadClientStateMaybe(stateStorage, clientContext)
			};

			if (state.FlowClient.TryGetValue(out var client))
			{
				state.FlowServerContact = await FlowClientState<TLeafState>.ReadContactStateMaybe(
					stateStorage,
					clientContext,
					client);

				if (state.FlowServerContact.TryGetValue(out var contact))
				{
					state.FlowSession = await FlowClientState<TLeafState>.ReadSessionStateMaybe(stateStorage, clientContext, contact);

					if (state.FlowSession.TryGetValue(out var session))
					{
						// Always true at this point, since contact was already extracted above; it
						// rebinds the same value as serverContact.
						if (state.FlowServerContact.TryGetValue(out var serverContact))
						{
							// Currently we only create FlowSession objects, but whatever, someone might extend it.
							if (session is FlowSession flowSession)
							{
								// The sensitive session is attached before reading leaf state, so
								// unpacking the leaf state can see it. Any exception from
								// sessionFunc propagates and the state is not returned.
								session.SetSensitiveSession(await sessionFunc(serverContact));

								state.LeafState = await FlowClientState<TLeafState>.ReadLeafStateMaybe(
									stateStorage,
									clientContext,
									flowSession);
							}
						}
					}
				}
			}

			return state;
		}

		/// <summary>
		/// Indicates whether <see cref="FlowClient"/> has value.
		/// </summary>
		public Boolean HasFlowClient
		{
			get
			{
				return this._client.IsSome();
			}
		}

		/// <summary>
		/// Gets the client.
		/// </summary>
		public FlowClient FlowClient
		{
			get
			{
				// Throws when the value is absent; check HasFlowClient first. The other accessors
				// below follow the same rule.
				return this._client.Match(
					c => c,
					() => throw new ProgrammerSanityException("No client object exists."));
			}
		}

		/// <summary>
		/// Indicates whether <see cref="ServerContact"/> has value.
		/// </summary>
		public Boolean HasServerContact
		{
			get
			{
				return this._contact.IsSome();
			}
		}

		/// <summary>
		/// Gets the server contact.
		/// </summary>
		public FlowServerContact ServerContact
		{
			get
			{
				return this._contact.Match(
					c => c,
					() => throw new ProgrammerSanityException("No server contact object exists."));
			}
		}

		/// <summary>
		/// Indicates whether <see cref="Session"/> has value.
		/// </summary>
		public Boolean HasSession
		{
			get
			{
				return this._session.IsSome();
			}
		}

		/// <summary>
		/// Gets the flow.
		/// </summary>
		public IFlowSession Session
		{
			get
			{
				return this._session.Match(
					c => c,
					() => throw new ProgrammerSanityException("No session object exists."));
			}
		}

		/// <summary>
		/// Indicates whether <see cref="LeafState"/> has value.
		/// </summary>
		protected Boolean HasLeafState
		{
			get
			{
				return this._leafState.IsSome();
			}
		}

		/// <summary>
		/// Gets the leaf state.
		/// </summary>
		protected TLeafState LeafState
		{
			get
			{
				return this._leafState.Match(
					c => c,
					() => throw new ProgrammerSanityException("No leaf state object exists."));
			}
		}

		private static async ValueTask<IMaybe<FlowClient>> ReadClientStateMaybe(
			IPersistentStorage stateStorage,
			FlowClientContext clientContext)
		{
			// A missing key yields None instead of an error; a key that is present but cannot be
			// unpacked still throws.
			if (!stateStorage.ContainsEntry(FlowClientState<TLeafState>.CLIENT_KEY))
			{
				return Actually.No<FlowClient>();
			}

			using (var clientStorage = await stateStorage.ReadEntry(FlowClientState<TLeafState>.CLIENT_KEY))
			{
				// Entries are read as UTF-8, and the client is unpacked with the client context as
				// its own parent.
				return (await clientContext.ReadAndUnpack<FlowClient, FlowClientContext>(
					clientStorage,
					Encoding.UTF8,
					clientContext)).ToSome();
			}
		}

		private static async ValueTask<IMaybe<FlowServerContact>> ReadContactStateMaybe(
			IPersistentStorage stateStorage,
			FlowClientContext clientContext,
			FlowClient client)
		{
			if (!stateStorage.ContainsEntry(FlowClientState<TLeafState>.CONTACT_KEY))
			{
				return Actually.No<FlowServerContact>();
			}

			using (var clientStorage = await stateStorage.ReadEntry(FlowClientState<TLeafState>.CONTACT_KEY))
			{
				return (await clientContext.ReadAndUnpack<FlowServerContact, FlowClient>(
					clientStorage,
					Encoding.UTF8,
					client)).ToSome();
			}
		}

		private static async ValueTask<IMaybe<IFlowSession>> ReadSessionStateMaybe(
			IPersistentStorage stateStorage,
			FlowClientContext clientContext,
			FlowServerContact contact)
		{
			if (!stateStorage.ContainsEntry(FlowClientState<TLeafState>.SESSION_KEY))
			{
				return Actually.No<IFlowSession>();
			}

			using (var clientStorage = await stateStorage.ReadEntry(FlowClientState<TLeafState>.SESSION_KEY))
			{
				// Always unpacked as the concrete FlowSession and then widened to IFlowSession;
				// this is why ReadAsync can later test for FlowSession.
				return ((IFlowSession)(await clientContext.ReadAndUnpack<FlowSession, FlowServerContact>(
					clientStorage,
					Encoding.UTF8,
					contact))).ToSome();
			}
		}

		private static async ValueTask<IMaybe<TLeafState>> ReadLeafStateMaybe(
			IPersistentStorage stateStorage,
			FlowClientContext clientContext,
			FlowSession session)
		{
			if (!stateStorage.ContainsEntry(FlowClientState<TLeafState>.LEAFSTATE_KEY))
			{
				return Actually.No<TLeafState>();
			}

			using (var clientStorage = await stateStorage.ReadEntry(FlowClientState<TLeafState>.LEAFSTATE_KEY))
			{
				return (await clientContext.ReadAndUnpack<TLeafState, FlowSession>(
					clientStorage,
					Encoding.UTF8,
					session)).ToSome();
			}
		}
	}
}
