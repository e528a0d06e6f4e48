/*
 * Exception type that carries only the caller's message.
 */
using System;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
	public class TrinketResolveException : Exception
	{
		public TrinketResolveException(string message)
			: base(message)
		{ }
	}
}
