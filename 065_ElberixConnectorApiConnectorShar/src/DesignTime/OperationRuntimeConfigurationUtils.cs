/*
 * Extension helpers over OperationRuntimeConfiguration. GetOutputVariable turns the output runtime
 * values into a tree of workflow variables, filtered by DoAddOutput and reusing the variable
 * already built for a given output metadata, then wraps the result in a table when an iterator is
 * set. ToBase64 and FromBase64 round-trip a configuration through DataContractSerializer, gzip and
 * Base64, while ConvertOperation re-reads an operation through a serializer for another type.
 * GetValidationIssues, GetSearchBasis and GetVariableMappings derive error lists, search strings
 * and referenced variable names.
 */
using System.Collections.Generic;
using System.Linq;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
using Elberix.Connector.Shared.DesignTime.Model;

namespace Elberix.Connector.ApiConnector.Shared.DesignTime
{
    using System;
    using System.IO;
    using System.IO.Compression;
    using System.Runtime.Serialization;

    public static class OperationRuntimeConfigurationUtils
    {
        /// <summary>
        /// Name given to the table that wraps results when an iterator is set.
        /// </summary>
        private const string NotImportantName = "not_important";

        /// <summary>
        /// Pairs an output metadata object with the variable built for it. The entry is added while
        /// WorkflowVariable is still null, so a child that refers back to an ancestor's metadata
        /// gets null and is filtered out instead of recursing forever.
        /// </summary>
        class ProcessedVariable
        {
            public WorkflowVariable WorkflowVariable { get; set; }
            public ParameterMetadata ParameterMetadata { get; set; }
        }

        public static WorkflowVariable GetOutputVariable(this OperationRuntimeConfiguration configuration)
        {
            if (configuration.OutputRuntimeValues == null || configuration.OutputRuntimeValues?.Count == 0)
            {
                return null;
            }

            // With a single output, the variable built from it is itself the root rather than a
            // child of a record.
            if (configuration.OutputRuntimeValues.Count == 1)
            {
                var rootVariable =
                    GetOutputVariable(configuration.OutputRuntimeValues.First(), new List<ProcessedVariable>(), DoAddOutput);

                if (rootVariable == null)
                {
                    return null;
                }

                // root does not have a name
                if (!string.IsNullOrWhiteSpace(configuration.Iterator))
                {
                    // With an iterator, a simple root becomes the only child of the table, while a
                    // record or table root is dropped and its children are copied into the table;
                    // for example a record with children A and B yields a table with children A
                    // and B.
                    if (rootVariable.VariableType == VariableType.Simple)
                    {
                        var wrappedRootVariable = new TableWorkflowVariable
                        {
                            Name = NotImportantName,
                            Children = new List<WorkflowVariable>
                            {
                                rootVariable
                            }
                        };
                        return wrappedRootVariable;
                    }
                    else
                    {
                        var wrappedRootVariable = new TableWorkflowVariable
                        {
                            Name = NotImportantName,
                            Children = new List<WorkflowVariable>(rootVariable.AsComplex().Children)
                        };
                        return wrappedRootVariable;
                    }
                }

                // Without an iterator the single root's type name is replaced, overriding the
                // DotNetTypeName set by the builder.
                rootVariable.TypeName = "ConnectorResults";

                return rootVariable;
            }
            else
            {
                // Several outputs become children of one unnamed record; omitted or hidden outputs
                // are left out of this list.
                var rootVariable = new RecordWorkflowVariable
                {
                    Children = configuration.OutputRuntimeValues.Select(orv => GetOutputVariable(orv, new List<ProcessedVariable>(), DoAddOutput)).Where(v => v != null).ToList()
                };

                // Each output above got its own ProcessedVariable list, so reuse of built
                // variables only happens inside one output's tree; the unnamed record is again
                // replaced by a table holding its children.
                if (!string.IsNullOrWhiteSpace(configuration.Iterator))
                {
                    var wrappedRootVariable = new TableWorkflowVariable
                    {
                        Name = NotImportantName,
                        Children = new List<WorkflowVariable>(rootVariable.AsComplex().Children)
                    };
                    return wrappedRootVariable;
                }
                return rootVariable;
            }
        }

        /// <summary>
        /// Recursive builder. The predicate is applied before anything else, so an excluded value
        /// also skips its whole subtree; OutputParameter must already be set because it is not
        /// serialized and the switch reads its Type.
        /// </summary>
        static WorkflowVariable GetOutputVariable(OutputParameterRuntimeValue parameterMetadata,
            List<ProcessedVariable> processedVariables, Func<OutputParameterRuntimeValue, bool> predicate)
        {
            if (!predicate(parameterMetadata))
            {
                return null;
            }

            // Metadata is matched with ==; a repeat elsewhere in the same tree returns the
            // variable built the first time.
            var previouslyProcessed =
                processedVariables.FirstOrDefault(pv => pv.ParameterMetadata == parameterMetadata.OutputParameter);
            if (previouslyProcessed != null)
                return previouslyProcessed.WorkflowVariable;

            var newResult = new ProcessedVariable {WorkflowVariable = null, ParameterMetadata = parameterMetadata.OutputParameter};

            processedVariables.Add(newResult);

            // Any VariableType other than Simple, Record or Table throws
            // ArgumentOutOfRangeException.
            switch (parameterMetadata.OutputParameter.Type)
            {
                case VariableType.Simple:
                    newResult.WorkflowVariable = new SimpleWorkflowVariable
                    {
                        Name = parameterMetadata.Name,
                        TypeName = parameterMetadata.OutputParameter.DotNetTypeName,
                    };
                    break;

                // Record and Table differ only in the class created; children reuse the same
                // processed list and predicate, and null results (excluded or back-references) are
                // dropped.
                case VariableType.Record:
                    newResult.WorkflowVariable = new RecordWorkflowVariable
                    {
                        Name = parameterMetadata.Name,
                        TypeName = parameterMetadata.OutputParameter.DotNetTypeName,
                        Children = parameterMetadata.ComplexContent
                            .Select<OutputParameterRuntimeValue, WorkflowVariable>(cc => GetOutputVariable(cc, processedVariables, predicate))
                            .Where( cc => cc != null)
                            .ToList()
                    };
                    break;
                case VariableType.Table:
                    newResult.WorkflowVariable = new TableWorkflowVariable
                    {
                        Name = parameterMetadata.Name,
                        TypeName = parameterMetadata.OutputParameter.DotNetTypeName,
                        Children = parameterMetadata.ComplexContent.Select<OutputParameterRuntimeValue, WorkflowVariable>(cc => GetOutputVariable(cc, processedVariables, predicate))
                            .Where( cc => cc != null)
                            .ToList()
                    };
                    break;
                default:
                    throw new ArgumentOutOfRangeException();
            }

            return newResult.WorkflowVariable;
        }

        /// <summary>
        /// Omitted always excludes; with metadata, the value is included unless the metadata is
        /// hidden. The last line is reached only when Omitted is false, so a value without metadata
        /// is included.
        /// </summary>
        internal static bool DoAddOutput(OutputParameterRuntimeValue description)
        {
            if (description.Omitted)
            {
                return false;
            }

            if (description.OutputParameter != null)
            {
                return !description.OutputParameter.IsHidden;
            }

            return !description.Omitted;
        }

        /// <summary>
        /// The gzip stream must be disposed before ToArray so its final compressed block is
        /// written; disposal also closes the MemoryStream, but ToArray still works on a closed
        /// MemoryStream. Writing triggers the encryption hooks of protected input values, and
        /// knownTypes must match what FromBase64 is later given.
        /// </summary>
        public static string ToBase64(this OperationRuntimeConfiguration configuration, IEnumerable<Type> knownTypes)
        {
            using (var ms = new MemoryStream())
            {
                using (var gzip = new GZipStream(ms, CompressionMode.Compress))
                {
                    new DataContractSerializer(typeof(OperationRuntimeConfiguration), knownTypes).WriteObject(gzip, configuration);
                }

                return System.Convert.ToBase64String(ms.ToArray());
            }
        }

        /// <summary>
        /// Writes the operation with a serializer built for TC, rewinds to the start and reads it
        /// back with the same serializer; the result is cast with as, so it is null when what is
        /// read is not a TC. No compression is involved.
        /// </summary>
        public static TC ConvertOperation<TC>(this OperationRuntimeConfiguration configuration, IEnumerable<Type> knownTypes = null) where TC : class
        {
            var convertedTypeSerializer = new DataContractSerializer(typeof(TC), knownTypes);

            using (var ms = new MemoryStream())
            {
                convertedTypeSerializer.WriteObject(ms, configuration.Operation);
                ms.Position = 0;

                return convertedTypeSerializer.ReadObject(ms) as TC;
            }
        }

        /// <summary>
        /// Same round trip for a bare operation, with knownTypes passed explicitly.
        /// </summary>
        public static TC ConvertOperation<TC>(this OperationMetadata operation, IEnumerable<Type> knownTypes) where TC : class
        {
            var convertedTypeSerializer = new DataContractSerializer(typeof(TC), knownTypes);

            using (var ms = new MemoryStream())
            {
                convertedTypeSerializer.WriteObject(ms, operation);
                ms.Position = 0;

                return convertedTypeSerializer.ReadObject(ms) as TC;
            }
        }

        /// <summary>
        /// Reverses ToBase64: Base64 decode, gunzip, then deserialize, which runs the decryption
        /// hooks. Invalid Base64 makes FromBase64String throw FormatException, and a root that is
        /// not an OperationRuntimeConfiguration yields null.
        /// </summary>
        public static OperationRuntimeConfiguration FromBase64(string base64Encoded, IEnumerable<Type> knownTypes)
        {
            using (var ms = new MemoryStream(System.Convert.FromBase64String(base64Encoded)))
            {
                using (var gzip = new GZipStream(ms, CompressionMode.Decompress))
                {
                    return
                        new DataContractSerializer(typeof(OperationRuntimeConfiguration), knownTypes).ReadObject(gzip) as OperationRuntimeConfiguration;
                }
            }
        }

        /// <summary>
        /// Without an operation a single error is returned. Otherwise each input is checked against
        /// the first runtime value with the same Identifier: a mandatory input named X with no
        /// value, or with Mode None, yields "Parameter 'X' is required but has no value."; Iterator
        /// mode with no iterator yields another error. Inputs and InputRuntimeValues must not be
        /// null.
        /// </summary>
        public static ValidationIssue[] GetValidationIssues(this OperationRuntimeConfiguration configuration)
        {
            if (configuration.Operation == null)
            {
                return new[] {new ValidationIssue {Message = "Task not properly configured", Severity = Severity.Error}};
            }

            var issues = new List<ValidationIssue>();
            foreach (var input in configuration.Operation.Inputs)
            {
                if (input.IsMandatory)
                {
                    var parameter = configuration.InputRuntimeValues.FirstOrDefault(rv => rv.Identifier == input.Identifier);
                    if (parameter == null || parameter.Mode == RuntimeMode.None)
                    {
                        issues.Add(new ValidationIssue {Message = $"Parameter '{input.DisplayName}' is required but has no value.", Severity = Severity.Error});
                    }
                }

                if (configuration.InputRuntimeValues.FirstOrDefault(rv => rv.Identifier == input.Identifier)?.Mode == RuntimeMode.Iterator)
                {
                    if (string.IsNullOrWhiteSpace(configuration.Iterator))
                    {
                        issues.Add(new ValidationIssue {Message = $"Parameter '{input.DisplayName}' is assigned to member of iterator, but no iterator is selected", Severity = Severity.Error});
                    }
                }
            }

            // An iterator without options is an error even when every input is valid.
            if (!string.IsNullOrWhiteSpace(configuration.Iterator) && configuration.IteratorOptions == IteratorOptions.None)
            {
                issues.Add(new ValidationIssue {Severity = Severity.Error, Message = $"Iterator ('{configuration.Iterator}') selected, but options are missing/invalid."});
            }

            // Only message and severity are copied; Id, details and recover action are not kept.
            if (configuration.OperationConfigurationIssues != null)
            {
                issues.AddRange(configuration.OperationConfigurationIssues.Select(s => new ValidationIssue {Message = s.Message, Severity = s.Severity}));
            }

            // Obsolete operations add an error when IsError is set, otherwise a warning.
            if (configuration.Operation.ObsoleteInformation != null)
            {
                issues.Add(new ValidationIssue()
                {
                    Severity = configuration.Operation.ObsoleteInformation.IsError ? Severity.Error : Severity.Warning, Message = configuration.Operation.ObsoleteInformation.Message,
                });
            }

            return issues.ToArray();
        }

        /// <summary>
        /// Collects the iterator, the operation's display name, name and description, and the texts
        /// of all inputs and outputs including nested ones, then drops blank and duplicate strings.
        /// Without an operation the result is empty.
        /// </summary>
        public static string[] GetSearchBasis(this OperationRuntimeConfiguration configuration)
        {
            if (configuration.Operation == null)
            {
                return new string[0];
            }

            var basis = new List<string>();
            if (!string.IsNullOrWhiteSpace(configuration.Iterator))
            {
                basis.Add(configuration.Iterator);
            }

            basis.Add(configuration.Operation.DisplayName);
            basis.Add(configuration.Operation.Name);
            basis.Add(configuration.Operation.Description);

            basis.AddRange(configuration.Operation.Inputs.GetSearchBasis());
            // Inputs and outputs each start a fresh processed list, so a parameter appearing in
            // both is visited twice; Distinct removes the repeated strings.
            basis.AddRange(configuration.Operation.Outputs.GetSearchBasis());

            return basis.Where(s => !string.IsNullOrWhiteSpace(s)).Distinct().ToArray();
        }

        /// <summary>
        /// The processed list is shared through the recursion and checked with Contains, so each
        /// parameter contributes once and cyclic ComplexContents terminate. ComplexContents must
        /// not be null.
        /// </summary>
        internal static IEnumerable<string> GetSearchBasis(this IEnumerable<ParameterMetadata> parameters, List<ParameterMetadata> alreadyProcessed = null)
        {
            if (alreadyProcessed == null)
            {
                alreadyProcessed = new List<ParameterMetadata>();
            }

            var items = new List<string>();
            foreach (var p in parameters)
            {
                if (!alreadyProcessed.Contains(p))
                {
                    alreadyProcessed.Add(p);

                    items.Add(p.DisplayName);
                    items.Add(p.Name);
                    items.Add(p.Description);

                    items.AddRange(p.ComplexContents.GetSearchBasis(
                        alreadyProcessed));
                }
            }

            return items.ToArray();
        }

        /// <summary>
        /// Returns the variable names an operation reads: Variable and IteratorVariable values
        /// contribute their MappingExpression with braces trimmed, for example "{Customer.Id}"
        /// becomes "Customer.Id", and Trim strips every leading and trailing brace, so "{{x}}"
        /// becomes "x". A null MappingExpression adds nothing.
        /// </summary>
        public static string[] GetVariableMappings(this OperationRuntimeConfiguration configuration)
        {
            List<string> GetMappings(IEnumerable<InputParameterRuntimeValue> runtimeValues)
            {
                List<string> parameterItems = new List<string>();
                foreach (var runtimeValue in runtimeValues)
                {
                    if (runtimeValue.Mode == RuntimeMode.Variable || runtimeValue.Mode == RuntimeMode.IteratorVariable)
                    {
                        if (runtimeValue.MappingExpression != null)
                        {
                            parameterItems.Add(runtimeValue.MappingExpression.Trim('{', '}'));
                        }
                    }
                    else
                    {
                        // Values in any other mode add nothing themselves but are searched through
                        // their children; children of a Variable-mode value are not visited.
                        parameterItems.AddRange(GetMappings(runtimeValue.ComplexContent));
                    }
                }

                return parameterItems;
            }

            var result = GetMappings(configuration.InputRuntimeValues).Distinct().ToList();
            // The iterator is appended after Distinct, so it appears twice when a mapping has the
            // same name.
            if (!string.IsNullOrWhiteSpace(configuration.Iterator))
            {
                result.Add(configuration.Iterator);
            }

            return result.ToArray();
        }
    }
}
