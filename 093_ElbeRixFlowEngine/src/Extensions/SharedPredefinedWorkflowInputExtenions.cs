/*
 * Turns a predefined workflow input kind into the start parameters a workflow receives, and checks
 * a workflow's output variables against what that kind requires. StartParametersCollection builds
 * the parameter set for a kind, while OutputVariableCollectionErrors sends the output check to one
 * of two private validators. The validators are iterators, so no check runs until the caller
 * enumerates the messages. An empty sequence means no problems.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Communication.DC.QuerySettings;
using ElbeRix.Flow.Communication.DC.VisualPlanning;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Extensions
{
	public static class SharedPredefinedWorkflowInputExtenions
	{
		/// <summary>
		/// Each call builds a new collection, so callers may change the result without affecting
		/// later calls; Selection adds a query-settings variable to the Input table, and any enum
		/// value not listed throws ArgumentException.
		/// </summary>
		public static WorkflowVariableCollection StartParametersCollection(this SharedPredefinedWorkflowInput predefinedWorkflowInput)
		{
			switch (predefinedWorkflowInput)
			{
				case SharedPredefinedWorkflowInput.None:
					return new WorkflowVariableCollection();
				case SharedPredefinedWorkflowInput.Input:
					return new WorkflowVariableCollection { new TableVariable("Input", new List<string>()) };
				case SharedPredefinedWorkflowInput.Selection:
					return new WorkflowVariableCollection
						   {
							   new TableVariable("Input", new List<string>()),
							   new SharedQuerySettings().ToWorkflowVariable()
						   };
				// Visual planning names its table differently from the "Input" table used by the
				// other kinds.
				case SharedPredefinedWorkflowInput.VisualPlanning:
					return new WorkflowVariableCollection
						   {
							   new TableVariable(VISUAL_PLANNING_INPUT_TABLE,new List<string>()),
							   new SharedOperationInput().ToWorkflowVariable()
						   };

				default:
					throw new ArgumentException("UnSupported predefined workflow input");
			}
		}

		const string VISUAL_PLANNING_INPUT_TABLE = "InputTable";
		/// <summary>
		/// Kinds other than Selection and Input, including None and VisualPlanning, yield nothing,
		/// so any output collection passes for them.
		/// </summary>
		public static IEnumerable<string> OutputVariableCollectionErrors(this SharedPredefinedWorkflowInput predefinedWorkflowInput, WorkflowVariableCollection outputVariableCollection)
		{
			switch (predefinedWorkflowInput)
			{

				case SharedPredefinedWorkflowInput.Selection:
					foreach (var errorMessage in FilterdDataSourceOutputVariableCollectionErrors(outputVariableCollection))
						yield return errorMessage;
					break;

				case SharedPredefinedWorkflowInput.Input:
					foreach (var errorMessage in DataSourceOutputVariableCollectionErrors(outputVariableCollection))
						yield return errorMessage;
					break;
			}
		}

		/// <summary>
		/// A null collection yields one message and skips the other checks, while the two checks
		/// below are independent, so a collection lacking both TotalCount and a table yields two
		/// messages.
		/// </summary>
		private static IEnumerable<string> FilterdDataSourceOutputVariableCollectionErrors(WorkflowVariableCollection outputVariableCollection)
		{
			if (outputVariableCollection == null)
			{
				yield return "Empty output variables collection";
			}
			else
			{
				if (!outputVariableCollection.ContainsVariable("TotalCount"))
					yield return "Add TotalCount to output variables";
				if (!outputVariableCollection.OfType<TableVariable>().Any())
					yield return "Add at least one table variable to output variables";
			}
		}

		/// <summary>
		/// Same as the filtered check but without the TotalCount requirement.
		/// </summary>
		private static IEnumerable<string> DataSourceOutputVariableCollectionErrors(WorkflowVariableCollection outputVariableCollection)
		{
			if (outputVariableCollection == null)
			{
				yield return "Empty output variables collection";
			}
			else
			{
				if (!outputVariableCollection.OfType<TableVariable>().Any())
					yield return "Add at least one table variable to output variables";
			}
		}

	}
}
