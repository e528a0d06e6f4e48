/*
 * Wraps an UnknownTokenException as a FlowError, and its empty constructor compiles only for
 * serialization use.
 */
using System;
using ElbeRix.Flow.Common.Errors;
using ElbeRix.Flow.Common.Exceptions;

namespace ElbeRix.Flow.Errors
{
	public class UnknownTokenError : FlowError
	{
		[Obsolete("Only for serialization", true)]
		public UnknownTokenError()
		{
		}

		public UnknownTokenError(UnknownTokenException ex)
			: base(ex)
		{
		}
	}
}
