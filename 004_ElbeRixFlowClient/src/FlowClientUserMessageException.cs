/*
 * Exception carrying a message meant for the user, flags that classify the failure, and optional
 * detail and technical text.
 */
using System;

namespace ElbeRix.Flow.Client
{
	public class FlowClientUserMessageException : Exception
	{
		public FlowClientUserMessageException(string message, Exception inner) : base(message, inner)
		{
		}
		
		public FlowClientUserMessageException(string message) : base(message, null)
		{
		}

		public bool IsUserError { get; set; }
		public bool IsNetworkError { get; set; }
		public bool IsServerFailureError { get; set; }
		public bool IsInactiveSittingError { get; set; }
		public bool IsInvalidSittingError { get; set; }
		public bool IsProcessNotFoundServerFailure { get; set; }
		public bool IsBasicUnauthorizedAccessError { get; set; }
		public string DetailText { get; set; }
		/// <summary>
		/// For example, the server's response body when a plain HTTP request fails.
		/// </summary>
		public string TechnicalInfo { get; set; }
	}
}
