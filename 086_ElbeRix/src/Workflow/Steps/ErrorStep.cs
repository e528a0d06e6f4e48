/*
 * Serializable step type with only an empty constructor of its own.
 */
using System;
using ElbeRix.Workflow.Variables;
using ElbeRix.Connector.Data;
using ElbeRix.Workflow;

namespace ElbeRix.Workflow.Steps
{
	[Serializable]
	public class ErrorStep : Step
	{
		public ErrorStep ()
		{
		}
	}
}
