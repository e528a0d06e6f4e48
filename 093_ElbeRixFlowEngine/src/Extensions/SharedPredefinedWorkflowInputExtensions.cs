/*
 * Builds the start variables and checks the output variables that a workflow needs for each
 * predefined input kind. StartParametersCollection returns a new collection on every call.
 * OutputVariableCollectionErrors hands each kind to a private checker. Each checker yields
 * plain-text messages instead of throwing, so the caller decides whether any message blocks the
 * workflow.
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
    public static class SharedPredefinedWorkflowInputExtensions
    {
        /// <summary>
        /// Table name used only by the VisualPlanning kind; the two data-source kinds use the
        /// literal "Input" instead.
        /// </summary>
        private const string VisualPlanningInputTable = "InputTable";
        
        /// <summary>
        /// Maps each enum value to its start variables; any value outside the four handled cases,
        /// such as an undefined integer cast to the enum, throws ArgumentException.
        /// </summary>
        public static WorkflowVariableCollection StartParametersCollection(
            this SharedPredefinedWorkflowInput predefinedWorkflowInput)
        {
            switch (predefinedWorkflowInput)
            {
                case SharedPredefinedWorkflowInput.Empty:
                    return new WorkflowVariableCollection();
                case SharedPredefinedWorkflowInput.DataSource:
                    return new WorkflowVariableCollection
                    {
                        new TableVariable("Input", new List<string>())
                    };
                // Same table as DataSource, plus a record variable built from a default
                // SharedQuerySettings instance, whose shape comes from its type rather than its
                // values.
                case SharedPredefinedWorkflowInput.DataSourceWithPagingAndFiltering:
                    return new WorkflowVariableCollection
                    {
                        new TableVariable("Input", new List<string>()),
                        (new SharedQuerySettings()).ToWorkflowVariable()
                    };
                case SharedPredefinedWorkflowInput.VisualPlanning:
                    return new WorkflowVariableCollection
                    {
                        new TableVariable(VisualPlanningInputTable, new List<string>()),
                        new SharedOperationInput().ToWorkflowVariable()
                    };
                default:
                    throw new ArgumentException("Unsupported predefined workflow input");
            }
        }

        /// <summary>
        /// Yields nothing for kinds with no output rules, such as Empty and VisualPlanning. Lazy, so
        /// no checks run until the result is enumerated.
        /// </summary>
        public static IEnumerable<string> OutputVariableCollectionErrors(
            this SharedPredefinedWorkflowInput predefinedWorkflowInput,
            WorkflowVariableCollection outputVariableCollection)
        {
            switch (predefinedWorkflowInput)
            {
                case SharedPredefinedWorkflowInput.DataSourceWithPagingAndFiltering:
                    foreach (var error in FilteredDataSourceOutputVariableCollectionErrors(outputVariableCollection))
                    {
                        yield return error;
                    }
                    break;
                case SharedPredefinedWorkflowInput.DataSource:
                    foreach (var error in DataSourceOutputVariableCollectionErrors(outputVariableCollection))
                    {
                        yield return error;
                    }
                    break;
            }
        }

        /// <summary>
        /// The two checks run independently, so a collection missing both TotalCount and every
        /// table yields two messages. A null collection yields one message and stops, since the
        /// later checks would dereference it. Example: a collection holding one TableVariable but
        /// no TotalCount yields only the TotalCount message.
        /// </summary>
        private static IEnumerable<string> FilteredDataSourceOutputVariableCollectionErrors(
            WorkflowVariableCollection outputVariableCollection)
        {
            if (outputVariableCollection == null)
            {
                yield return "Empty output variables collection";
                yield break;
            }

            if (!outputVariableCollection.ContainsVariable("TotalCount"))
            {
                yield return "Add TotalCount to output variables";
            }

            if (!outputVariableCollection.OfType<TableVariable>().Any())
            {
                yield return "Add at least one table variable to output variables";
            }
        }

        /// <summary>
        /// Same as the filtered checker without the TotalCount rule, so TotalCount is optional for
        /// plain data sources.
        /// </summary>
        private static IEnumerable<string> DataSourceOutputVariableCollectionErrors(
            WorkflowVariableCollection outputVariableCollection)
        {
            if (outputVariableCollection == null)
            {
                yield return "Empty output variables collection";
                yield break;
            }

            if (!outputVariableCollection.OfType<TableVariable>().Any())
            {
                yield return "Add at least one table variable to output variables";
            }
        }
    }
}
