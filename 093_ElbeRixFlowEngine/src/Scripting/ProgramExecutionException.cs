/*
 * Exception type that carries only a message and nothing else.
 */
using ElbeRix.Flow.Engine.Scripting;
using System;

namespace ElbeRix.Flow.Engine.Scripting
{
	public class ProgramExecutionException: Exception
	{
		public ProgramExecutionException(string message) : base(message)
		{
		}
	}
}
