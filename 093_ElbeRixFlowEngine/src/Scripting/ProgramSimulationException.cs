/*
 * Exception that joins every simulation error message with "; " into its own message and keeps the
 * errors as a list.
 */
using ElbeRix.Flow.Engine.Scripting.Designtime;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ElbeRix.Flow.Engine.Scripting
{
	public class ProgramSimulationException : Exception
	{
		private readonly List<SimulationError> _errors;

		public ProgramSimulationException(IEnumerable<SimulationError> errors): base(string.Join("; ", errors.Select(e => e.ErrorMessage)))
		{
			_errors = errors.ToList();
		}

		public IEnumerable<SimulationError> Errors => _errors;
	}

}
