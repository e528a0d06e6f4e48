/*
 * A problem found in a task's configuration: its text, whether it blocks, and an optional
 * reference object. The subclass also records the name of an unknown variable.
 */
using System.Xml.Serialization;
using System.Xml.Schema;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Model.Machine;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Connector
{
	public class TaskConfigurationError
	{
		public TaskConfigurationError(string text, bool isBlocker, object internalReference = null)
		{
			Text = text;
			IsBlocker = isBlocker;
			InternalReference = internalReference;
		}

		/// <summary>
		/// Set only through the constructor.
		/// </summary>
		public string Text { get; private set; }
		public bool IsBlocker { get; private set; }
		public object InternalReference { get; private set; }
	}

	public class UnknownVariableTaskConfigurationError : TaskConfigurationError
	{
		public UnknownVariableTaskConfigurationError(string variableName, string text, bool isBlocker, object internalReference = null) : base(text, isBlocker, internalReference)
		{
			VariableName = variableName;
		}
		/// <summary>
		/// Unlike the base properties, this one has a public setter.
		/// </summary>
		public string VariableName { get; set; }
	}
}
