/*
 * Exception carrying only a message supplied by the caller.
 */
using System;

namespace ElbeRix.Flow.Engine.Runtime.Data
{
	public class TrinketResolveException : Exception
	{
		public TrinketResolveException(string message) : base(message) { }
	}
}
