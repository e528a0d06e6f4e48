/*
 * For each predefined workflow input kind, builds the start parameters a workflow receives and
 * lists problems with the output variables it declares. DataSource gets a table named "Input".
 * Paging and filtering add a query settings record. VisualPlanning gets its own table plus an
 * operation input record. Only the two data source kinds have output checks. Unknown kinds throw
 * when building start parameters but yield no errors when validating.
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
      /// The visual planning table name differs from the "Input" name used by both data source
      /// kinds.
      /// </summary>
      private const string VisualPlanningInputTable = "InputTable";
      public static WorkflowVariableCollection StartParametersCollection(this SharedPredefinedWorkflowInput predefinedWorkflowInput)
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
                    case SharedPredefinedWorkflowInput.DataSourceWithPagingAndFiltering:
               return new WorkflowVariableCollection
               {
                  new TableVariable("Input", new List<string>()),
                  new SharedQuerySettings().ToWorkflowVariable(),
               };
            
                    case SharedPredefinedWorkflowInput.VisualPlanning:
                        return new WorkflowVariableCollection
                        {
                           new TableVariable(VisualPlanningInputTable, new List<string>()),
                           new SharedOperationInput().ToWorkflowVariable()
                        };
            
                    default:
               // Reached by any value outside the four handled members, such as an integer cast to
               // the enum.
               throw new ArgumentException("UnSupported predefined workflow input");
         }
      }

      /// <summary>
      /// This is an iterator, so the switch and both validators run only when the result is
      /// enumerated. Empty, VisualPlanning and unknown kinds produce no messages.
      /// </summary>
      public static IEnumerable<string> OutputVariableCollectionErrors(this SharedPredefinedWorkflowInput predefinedWorkflowInput, WorkflowVariableCollection outputVariableCollection)
      {
         switch (predefinedWorkflowInput)
         {
            case SharedPredefinedWorkflowInput.Empty:
               yield break;

            case SharedPredefinedWorkflowInput.DataSource:
               foreach (var error in DataSourceOutputVariableCollectionErrors(outputVariableCollection))
               {
                  yield return error;
               }
               break;

            case SharedPredefinedWorkflowInput.DataSourceWithPagingAndFiltering:
               foreach (var error in FilterdDataSourceOutputVariableCollectionErrors(outputVariableCollection))
               {
                  yield return error;
               }
               break;
            
            case SharedPredefinedWorkflowInput.VisualPlanning:
                    yield break;
            
            default:
               yield break;
         }
      }


        static IEnumerable<string> FilterdDataSourceOutputVariableCollectionErrors(WorkflowVariableCollection outputVariableCollection)
        {
           // A null collection yields one message and stops, so the checks below never run against
           // null.
           if (outputVariableCollection == null)
          {
             yield return "Empty output variables collection";
             yield break;
          }

          // The two checks are independent: a collection missing both the TotalCount variable and
          // a table produces two messages.
          if (!outputVariableCollection.ContainsVariable("SharedDataSourceWorkflowResponse.TotalCount"))
             yield return "Add TotalCount to output variables";

          if (!outputVariableCollection.OfType<TableVariable>().Any())
             yield return "Add at least one table variable to output variables";
        }
        /// <summary>
        /// Same as the filtered check, but without the TotalCount requirement.
        /// </summary>
        static IEnumerable<string> DataSourceOutputVariableCollectionErrors(WorkflowVariableCollection outputVariableCollection)
        {
            if (outputVariableCollection == null)
            {
                yield return "Empty output variables collection";
                yield break;
            }

            if (!outputVariableCollection.OfType<TableVariable>().Any())
                yield return "Add at least one table variable to output variables";
        }
    }
}
