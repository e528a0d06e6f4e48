/*
 * Transport error that wraps an inner exception, with an optional custom message and a flag for
 * possibly temporary errors.
 */
using System;

namespace ElbeRix.Flow.Communication
{
	public class TransportException : Exception
	{
		public TransportException(Exception inner) : base("Transport Error", inner)
		{
		}

		public TransportException(Exception inner, string customMessage) : base("Transport Error", inner)
		{
			CustomMessage = customMessage;
		}

		public string CustomMessage { get; private set; }

		/// <summary>
		/// Returns CustomMessage unless it is blank, otherwise the inner exception's message,
		/// otherwise "Transport Error".
		/// </summary>
		public override string Message
		{
			get
			{
				if (!string.IsNullOrWhiteSpace(CustomMessage))
				{
					return CustomMessage;
				}
				return InnerException?.Message ?? base.Message;
			}
		}

		public bool IsPossiblyTemporary { get; set; }
	}
}
