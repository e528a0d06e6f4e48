/*
 * Exception a running script program raises with a given message.
 */
using System;

namespace ElbeRix.Flow.Engine.Scripting
{
	public class ProgramExecutionException : Exception
	{
		public ProgramExecutionException(string message) : base(message) { }
	}
}
