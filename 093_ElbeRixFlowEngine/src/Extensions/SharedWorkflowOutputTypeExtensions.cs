/*
 * Validates the output variables a workflow declares against its output type. Only Stream has
 * rules, and every other type yields no messages. The three required variable names are exposed as
 * public constants.
 */
using System.Collections.Generic;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Engine.Model.Variables;

namespace ElbeRix.Flow.Engine.Extensions
{
    public static class SharedWorkflowOutputTypeExtensions
    {
        public const string DataVariable = "Data";
        public const string FileTypeVariable = "FileType";
        public const string FileNameVariable = "FileName";
        
        public static IEnumerable<string> OutputVariableCollectionErrors(
            this SharedWorkflowOutputType workflowOutputType, WorkflowVariableCollection outputVariableCollection)
        {
            switch (workflowOutputType)
            {
                case SharedWorkflowOutputType.Stream:
                    foreach (var error in StreamWorkflowOutputTypeErrors(outputVariableCollection))
                    {
                        yield return error;
                    }
                    break;
            }
        }

        /// <summary>
        /// A null collection yields one message and stops. Otherwise each missing name adds its own
        /// message, in Data, FileName, FileType order. Example: a collection holding only Data
        /// yields two messages, for FileName and then FileType.
        /// </summary>
        private static IEnumerable<string> StreamWorkflowOutputTypeErrors(
            WorkflowVariableCollection outputVariableCollection)
        {
            if (outputVariableCollection == null)
            {
                yield return "Binary output workflows requires output variables";
                yield break;
            }

            if (!outputVariableCollection.ContainsVariable(DataVariable))
            {
                yield return $"Data output variable is not set to output variables";
            }
            
            if (!outputVariableCollection.ContainsVariable(FileNameVariable))
            {
                yield return $"FileName output variable is not set to output variables";
            }
            
            if (!outputVariableCollection.ContainsVariable(FileTypeVariable))
            {
                yield return $"FileType output variable is not set to output variables";
            }
        }
    }
}
