/*
 * Serializable step type that adds nothing beyond what Step provides.
 */
using System;
using ElbeRix.Workflow.Variables;
using ElbeRix.Connector.Data;

namespace ElbeRix.Workflow.Steps
{
	[Serializable]
	public class ConversionErrorStep : Step
	{
		public ConversionErrorStep ()
		{
		}
	}
}
