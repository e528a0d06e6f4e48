using System;

namespace ElbeRix.Flow.Client
{
	/// <summary>
	/// Exception thrown when the session has gone wrong.
	/// </summary>
	public class SessionException : Exception
	{
		private SessionExceptionLevel _level;

		/// <summary>
		/// Creates a new exception about bad session state.
		/// </summary>
		public SessionException(SessionExceptionLevel level)
			: base(level == SessionExceptionLevel.InvalidSitting ? "The session is no longer valid. You must log in again." : "The sitting is no longer active. You must take back the session.")
		{
			// Only InvalidSitting gets the "log in again" message; every other level gets the
			// "take back the session" text.
			Level = level;
		}

		/// <summary>
		/// The level of session exception.
		/// </summary>
		public SessionExceptionLevel Level
		{
			get { return _level; }
			private set { _level = value; }
		}
	}
}
