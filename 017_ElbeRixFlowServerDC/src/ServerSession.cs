/*
 * Represents a logged-in session keyed by login, session key and the key of the active sitting.
 * Instances come only from the Create methods or DeepClone. All of them pass through the private
 * constructor, which rejects a null or empty login.
 */
using System;

namespace ElbeRix.Flow.Server.DC
{
	public class ServerSession
	{
		#region Public Static Methods
		public static ServerSession Create(string login)
		{
			// A fresh random session key is generated, and Guid.Empty marks that no sitting is
			// active yet.
			return ServerSession.Create(login, Guid.NewGuid(), Guid.Empty);
		}

		public static ServerSession Create(string login, Guid sessionKey, Guid activeSittingKey)
		{
			return new ServerSession(login, sessionKey, activeSittingKey);
		}
		#endregion Public Static Methods

		#region Public Properties

		public ServerSession DeepClone()
		{
			return new ServerSession(this.Login, this.SessionKey, this.ActiveSittingKey);
		}

		#endregion Public Properties

		#region Constructors
		private ServerSession(string login, Guid sessionKey, Guid activeSittingKey)
		{
			if (string.IsNullOrEmpty(login))
				throw new ArgumentException("Argument login must not be null or empty.");
						
			this.Login = login;
			this.SessionKey = sessionKey;
			this.ActiveSittingKey = activeSittingKey;
		}
		#endregion Constructors

		#region Public Properties
		public string Login { get; private set; }
		public Guid SessionKey { get; private set; }
		public Guid ActiveSittingKey { get; set; }
		#endregion Public Properties


	}
}
