/*
 * Exception collecting the errors found while simulating a program. Its message is built from each
 * error's text with a "; " separator, and the errors are copied into a list.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Engine.Scripting.Compilation.Nodes;
using ElbeRix.Flow.Engine.Scripting.Designtime;
using ElbeRix.Flow.Engine.Scripting.Runtime;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Engine.Scripting
{
	public class ProgramSimulationException : Exception
	{
		private readonly List<SimulationError> _errors;

		public ProgramSimulationException(IEnumerable<SimulationError> errors) : base(errors.ToString(e => e.ErrorMessage, "; "))
		{
			_errors = errors.ToList();
		}

		public IEnumerable<SimulationError> Errors
		{
			get { return _errors; }
		}
	}
}
