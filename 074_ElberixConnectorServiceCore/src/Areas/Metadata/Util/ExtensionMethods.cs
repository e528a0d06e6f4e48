/*
 * Converts parameter metadata into workflow variables: record and table parameters become
 * variables whose children are their converted complex contents, and anything else becomes a
 * simple variable. A list of already visited metadata objects is shared through the whole
 * recursion, so repeated references reuse one variable and self-referencing structures do not
 * recurse forever.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
using Elberix.Connector.Shared.DesignTime.Model;

namespace Elberix.Connector.Service.Core.Areas.Metadata.Util
{
    public static class ExtensionMethods
    {
        public static WorkflowVariable GetAsWorkflowVariable(this ParameterMetadata parameter)
        {
            List<ProcessedVariable> processedVariables = new List<ProcessedVariable>();

            return GetAsWorkflowVariableInternal(parameter, processedVariables);
        }

        /// <summary>
        /// Each metadata object is registered before its children are converted, so a child that
        /// refers back to an ancestor finds the entry. At that moment the ancestor's
        /// WorkflowVariable is still null, so that child comes back as null.
        /// </summary>
        private static WorkflowVariable GetAsWorkflowVariableInternal(ParameterMetadata parameterMetadata, List<ProcessedVariable> processedVariables)
        {
            var processedVariable = processedVariables.FirstOrDefault(pv => pv.ParameterMetadata == parameterMetadata);

            if (processedVariable != null)
            {
                return processedVariable.WorkflowVariable;
            }

            processedVariable = new ProcessedVariable()
            {
                WorkflowVariable = null,
                ParameterMetadata = parameterMetadata
            };
            processedVariables.Add(processedVariable);

            switch (parameterMetadata.Type)
            {
                case VariableType.Record:
                    processedVariable.WorkflowVariable = new RecordWorkflowVariable()
                    {
                        Name = parameterMetadata.Name,
                        TypeName = parameterMetadata.DotNetTypeName,
                        Children = parameterMetadata.ComplexContents.Select(cc => GetAsWorkflowVariableInternal(cc, processedVariables)).ToList()
                    };
                    break;
                case VariableType.Table:
                    processedVariable.WorkflowVariable = new TableWorkflowVariable()
                    {
                        Name = parameterMetadata.Name,
                        TypeName = parameterMetadata.DotNetTypeName,
                        Children = parameterMetadata.ComplexContents.Select(cc => GetAsWorkflowVariableInternal(cc, processedVariables)).ToList()
                    };
                    break;
                case VariableType.Simple:
                // Unknown types are handled like Simple: the variable gets only the name and type
                // name, with no children.
                default:
                    processedVariable.WorkflowVariable = new SimpleWorkflowVariable()
                    {
                        Name = parameterMetadata.Name,
                        TypeName = parameterMetadata.DotNetTypeName
                    };
                    break;
            }

            return processedVariable.WorkflowVariable;
        }

        /// <summary>
        /// Pairs a visited metadata object, matched with ==, with the variable built for it.
        /// </summary>
        private sealed class ProcessedVariable
        {
            public WorkflowVariable WorkflowVariable { get; set; }

            public ParameterMetadata ParameterMetadata { get; set; }

        }
    }
}
