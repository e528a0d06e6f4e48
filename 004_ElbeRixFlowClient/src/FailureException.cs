using System;

namespace ElbeRix.Flow.Client
{
	/// <summary>
	/// Thrown when the server could not be reached or refused, for example while restoring a
	/// session; the cause is kept as the inner exception.
	/// </summary>
	public class FailureException : Exception
	{
		public FailureException(string message, Exception inner) : base(message, inner)
		{
		}
	}
}
