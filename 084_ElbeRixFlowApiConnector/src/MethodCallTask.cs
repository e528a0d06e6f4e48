/*
 * Runs one API operation, described by an OperationDescription, through an IApiSource as a
 * workflow task, and describes that task's inputs and outputs at design time. At run time it first
 * rebuilds any input tables used by custom table mappings into new tables and layers them over the
 * original inputs. It then calls the API once, or, when an iterator table is set, once per row,
 * collecting each call's result into a one-column "result" table. At design time it collects
 * template strings from the input mappings, recursing into nested mappings, to drive search, error
 * checks and parameter templates. It also shapes the output variable, wrapping it in a table when
 * an iterator is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Xml.Linq;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.Connector;
using ElbeRix.Flow.Connector.TaskAuthorization;
using ElbeRix.Flow.Engine.Model.Machine;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Search;
using ElbeRix.Framework.Serialization;

namespace ElbeRix.Flow.ApiConnector
{
    /// <summary>
    /// The operation, API source and optional iterator are fixed at construction and shared by
    /// every member below.
    /// </summary>
    public class MethodCallTask : FlowConnectorTask, IFlowConnectorTask
    {
        private readonly OperationDescription operation;
        private readonly IApiSource api;
        /// <summary>
        /// Null means a single call; otherwise it names a table variable whose rows each drive one
        /// call.
        /// </summary>
        private readonly VariableUsage iteratorOrNull;

        public MethodCallTask(OperationDescription operation, IApiSource api, VariableUsage iteratorOrNull = null)
        {
            this.operation = operation;
            this.api = api;
            this.iteratorOrNull = iteratorOrNull;
        }

        /// <summary>
        /// True only when the operation reports no side effects.
        /// </summary>
        public bool IsReversible => !this.operation.HasSideEffects;

        public OperationDescription OperationDescription =>
            this.operation;

        public VariableUsage Iterator => this.iteratorOrNull;

        /// <summary>
        /// Returns CustomTableMapping parameters in input order, with nested ones placed where
        /// their parent sits. A CustomTableMapping parameter is added without looking at its
        /// children. Any other parameter is searched recursively only when it is in
        /// CustomRecordMapping or SingleRowMapping mode itself and has at least one child with a
        /// non-null runtime value.
        /// </summary>
        private static List<InputParameterDescription> GetCustomTableMappings(List<InputParameterDescription> inputParameterDescriptions)
        {
            var unwrappingInputParameterDescriptions = new List<InputParameterDescription>();
            foreach (var parameterDescription in inputParameterDescriptions)
            {
                if (parameterDescription.RuntimeValue.Mode == RuntimeMode.CustomTableMapping)
                {
                    unwrappingInputParameterDescriptions.Add(parameterDescription);
                }
                else if (parameterDescription.InputParameterDescriptions.Any(ip => ip.RuntimeValue != null && (parameterDescription.RuntimeValue.Mode == RuntimeMode.CustomRecordMapping || parameterDescription.RuntimeValue.Mode == RuntimeMode.SingleRowMapping)))
                {
                    unwrappingInputParameterDescriptions.AddRange(GetCustomTableMappings(parameterDescription.InputParameterDescriptions.ToList()));
                }
            }

            return unwrappingInputParameterDescriptions;
        }

        public override IAuthorizationRequirements? GetTaskAuthorizationRequirements(IAuthorizationConfiguration? configuration = null)
        {
            // The configuration argument is ignored; the operation's own requirements are
            // returned.
            return this.operation.AuthorizationRequirements;
        }

        public async Task<Trinket> Execute(
            IReadOnlyDictionary<string, Trinket> input,
            string userName,
            string password,
            IEnumerable<ITaskAuthorization> taskAuthorization,
            ITreasurer treasurer,
            IPackingKit packingKit,
            ITableTrinketFactory tableFactory,
            TimeMeasurement timeMeasurement)
        {
            // The variable space starts as the raw inputs; each rebuilt table is layered over it
            // below.
            ITrinketSpace currentVariableSpace = new ReadOnlyDictionaryTrinketSpace(input);
            var customTableMappings = GetCustomTableMappings(this.operation.Inputs.ToList());

            foreach (var ct in customTableMappings)
            {
                // Trim strips every leading and trailing brace, so "{orders}" and "{{orders}}"
                // both give the key "orders".
                var tableToWrapp = ct.RuntimeValue.MappingExpression.Trim('{', '}');
                // The mapping is skipped, leaving the original value in place, when the name is
                // missing from the input or is not a table.
                if (input.TryGetValue(tableToWrapp, out var arg)
                    && arg is TableTrinket tableTrinket)
                {
                    // Maps each child identifier to its runtime value; ToDictionary throws on
                    // duplicate identifiers.
                    var tableVariableMappings = ct.InputParameterDescriptions.ToDictionary(
                        variableMapping => variableMapping.Identifier,
                        variableMapping => variableMapping.RuntimeValue);

                    var dataProvider = new ApiConnectorTableTrinketDataProvider(
                        tableTrinket.Provider, 
                        tableVariableMappings, 
                        treasurer, 
                        tableFactory);

                    // The provider projects the source table's rows through these mappings, and
                    // the result is copied into a new table with the provider's field names.
                    ITableTrinketReader reader = await dataProvider.GetReader();
                    var unwrappedTrinket = await tableFactory.CreateTableTrinket(reader, dataProvider.FieldNames);

                    var replaceTrinketSpace = new ReadOnlyDictionaryTrinketSpace(new Dictionary<string, Trinket>
                    {
                        {
                            tableToWrapp, unwrappedTrinket
                        },
                    });

                    // The replacement space is passed first and the previous space second, so each
                    // rebuilt table adds one layer around all earlier ones.
                    currentVariableSpace = new ChainedTrinketSpace(replaceTrinketSpace, currentVariableSpace);
                }
            }

            if (this.api is IApiSourceExtended extendedApi)
            {
                if (this.Iterator == null)
                {
                    // With no iterator, a single call receives the layered space and its result is
                    // returned unchanged.
                    return extendedApi.Execute(this.operation, userName, password, taskAuthorization, currentVariableSpace, treasurer, packingKit, tableFactory);
                }
                else
                {
                    // Resolution uses the layered space, so the iterator may be a rebuilt table; a
                    // value that is not a table becomes null through the as cast.
                    var iteratorTrinket = await this.Iterator.ResolveTrinket(currentVariableSpace) as TableTrinket;

                    if (iteratorTrinket == null)
                    {
                        throw new Exception("Failed to resolve table '" + this.Iterator + "'");
                    }

                    var rows = new List<TrinketRow>();

                    // ToListAsync reads every row before the first API call is made.
                    foreach (var iteratorParam in await GenerateInputs(iteratorTrinket, input).ToListAsync())
                    {
                        // Each call gets only the merged row dictionary, which is built from the
                        // raw input, not from the layered space.
                        var current = extendedApi.Execute(this.operation, userName, password, taskAuthorization, new ReadOnlyDictionaryTrinketSpace(iteratorParam), treasurer, packingKit, tableFactory);
                        // Each result becomes a one-cell row in the same order as the iterator
                        // rows.
                        rows.Add(new TrinketRow(new[] { current }));
                    }

                    // The single column is named "result", matching GetOutputVariable; an empty
                    // iterator yields an empty table.
                    var readerOut = new MemoryTableReader(new[] { "result" }, rows);

                    return await tableFactory.CreateTableTrinket(readerOut, new[] { "result" });
                }
            }

            // Reached whenever the API source is not IApiSourceExtended.
            throw new ProgrammerSanityException("Should not end up here.");
        }

        /// <summary>
        /// Yields one argument dictionary per iterator row, where row fields win over inputs with
        /// the same name. For example, row {id: 5} with input {id: 1, region: "N"} gives {id: 5,
        /// region: "N"}. The reader is disposed when enumeration ends.
        /// </summary>
        private static async IAsyncEnumerable<Dictionary<string, Trinket>> GenerateInputs(TableTrinket iterator, IReadOnlyDictionary<string, Trinket> input)
        {
            using ITableTrinketReader reader = await iterator.GetReader();

            while (await reader.Read())
            {
                var rowTrinkets = reader.ToRecordTrinket(iterator.FieldNames).ToDictionary();
                // Inputs whose names are already row fields are excluded, so the concatenation
                // below has no duplicate keys.
                var singleValues = input.Where(i => !rowTrinkets.ContainsKey(i.Key));

                yield return rowTrinkets.Concat(singleValues).ToDictionary(p => p.Key, p => p.Value);
            }
        }

        /// <summary>
        /// Matches each template string's single-expression code in turn, then falls back to the
        /// operation's ToString. Top-level VariableMapping inputs add no strings here, because
        /// GetAllTemplateStrings returns nothing for them.
        /// </summary>
        public bool TrySearch(SearchCondition searchCondition, out SearchMatch? searchMatch)
        {
            var templateStrings = new List<Tuple<TemplateString, VariableUsage?>>();
            foreach (var opt in this.operation.Inputs)
            {
                templateStrings.AddRange(GetAllTemplateStrings(opt));
            }

            foreach (var ts in templateStrings.Select(ts => ts.Item1))
            {
                if (WorkflowSearch.TryMatchString(ts.ToSingleExpression().Code, searchCondition, out searchMatch))
                {
                    return true;
                }
            }

            if (WorkflowSearch.TryMatchString(this.OperationDescription.ToString(), searchCondition, out searchMatch))
            {
                return true;
            }

            // Reached only when no string matched, so the out value is reset to null.
            searchMatch = null;
            return false;
        }

        /// <summary>
        /// Yields errors lazily, in this order: iterator-member problems per input, then the base
        /// class's template checks, then mandatory inputs still unassigned.
        /// </summary>
        public IEnumerable<TaskConfigurationError> FindErrors(IVariableSpace variableSpace)
        {
            var templateStrings = new List<Tuple<TemplateString, VariableUsage?>>();
            foreach (var inputParameterDescription in this.operation.Inputs)
            {
                if (inputParameterDescription.RuntimeValue.Mode == RuntimeMode.IteratorMapping)
                {
                    if (this.Iterator == null)
                    {
                        yield return new TaskConfigurationError("Parameter '" + inputParameterDescription.DisplayName + "' is assigned to member of iterator, but no iterator is selected", true, null);
                    }
                    else if (!this.Iterator.ResolveVariable(variableSpace).AsTable().FieldNames().Contains(inputParameterDescription.RuntimeValue.MappingExpression.Trim('{', '}')))
                    {
                        yield return new TaskConfigurationError("Parameter '" + inputParameterDescription.DisplayName + "' is assigned to member '" + inputParameterDescription.RuntimeValue.MappingExpression.Trim('{', '}') + "' in iterator, but iterator has no such member.", true, null);
                    }
                }

                // A top-level variable mapping is checked only for simple types;
                // GetAllTemplateStrings adds nothing for VariableMapping inputs.
                if (inputParameterDescription.RuntimeValue.Mode == RuntimeMode.VariableMapping && inputParameterDescription.Type == WorkflowVariable.VariableType.Simple)
                {
                    templateStrings.Add(new Tuple<TemplateString, VariableUsage?>(inputParameterDescription.RuntimeValue.MappingExpression, null));
                }
                
                templateStrings.AddRange(GetAllTemplateStrings(inputParameterDescription, true));
            }

            foreach (var configurationError in base.FindErrors(templateStrings, variableSpace))
            {
                yield return configurationError;
            }

            foreach (var mandatoryArgument in this.operation.Inputs.Where(m => m.IsMandatory && m.RuntimeValue.Mode == RuntimeMode.Unassigned))
            {
                yield return new TaskConfigurationError("Mandatory parameter " + mandatoryArgument.DisplayName + " has no value", true, null);
            }
        }

        /// <summary>
        /// Returns null when the operation has no outputs. With an iterator, the variable is
        /// renamed "result" and wrapped in a one-column table, matching the table Execute builds.
        /// </summary>
        public WorkflowVariable? GetOutputVariable(string targetName)
        {
            if (this.operation.Outputs.Count == 1)
            {
                var returnVariable = this.operation.Outputs.First().GetAsWorkflowVariable<MethodParameterDescription>(IsIncluded, targetName);

                // Tests the iterator's string form, not only null. A null return variable is
                // returned as null even when an iterator is set.
                if (!string.IsNullOrWhiteSpace(this.Iterator?.ToString()) && returnVariable != null)
                {
                    returnVariable.Name = "result";

                    return new TableVariable(targetName, new List<WorkflowVariable> { returnVariable });
                }

                return returnVariable;
            }
            else if (this.operation.Outputs.Count > 1)
            {
                // IsIncluded is passed as the filter, and the outputs here get no target name; the
                // record itself takes targetName.
                var epxandoObject = new RecordVariable(targetName, this.operation.Outputs.Select(o => o.GetAsWorkflowVariable<MethodParameterDescription>(IsIncluded)).ToList());

                if (!string.IsNullOrWhiteSpace(this.Iterator?.ToString()))
                {
                    epxandoObject.Name = "result";

                    return new TableVariable(targetName, new List<WorkflowVariable> { epxandoObject });
                }

                return epxandoObject;
            }

            return null;
        }

        /// <summary>
        /// Collects template strings from a mapping and its children, each paired with an optional
        /// usage context. A top-level VariableMapping yields nothing. With ignoreComplexTypes, the
        /// table's own expression and non-simple children are skipped. Recursive calls use the
        /// default false.
        /// </summary>
        private static List<Tuple<TemplateString, VariableUsage?>> GetAllTemplateStrings(InputParameterDescription mapping, bool ignoreComplexTypes = false)
        {
            var result = new List<Tuple<TemplateString, VariableUsage?>>();
            if (mapping.RuntimeValue.Mode == RuntimeMode.VariableMapping)
            {
                return result;
            }

            if (mapping.RuntimeValue.Mode == RuntimeMode.CustomTableMapping && !ignoreComplexTypes)
            {
                result.Add(new Tuple<TemplateString, VariableUsage?>(mapping.RuntimeValue.MappingExpression, null));
            }

            foreach (var apiConnectorVariableMapping in mapping.InputParameterDescriptions)
            {
                if (ignoreComplexTypes
                    && apiConnectorVariableMapping.Type != WorkflowVariable.VariableType.Simple)
                {
                    continue;
                }

                if (apiConnectorVariableMapping.RuntimeValue == null ||
                    (apiConnectorVariableMapping.RuntimeValue.Mode == RuntimeMode.Unassigned))
                {
                    continue;
                }

                // A variable mapping under a table mapping is paired with that table as context,
                // so its expression is read against the table's columns.
                if (mapping.RuntimeValue.Mode == RuntimeMode.CustomTableMapping
                    && apiConnectorVariableMapping.RuntimeValue.Mode == RuntimeMode.VariableMapping)
                {
                    result.Add(new Tuple<TemplateString, VariableUsage?>(
                        apiConnectorVariableMapping.RuntimeValue.MappingExpression, 
                        VariableUsage.Table(mapping.RuntimeValue.MappingExpression.Trim('{', '}'))));
                }
                else if (apiConnectorVariableMapping.RuntimeValue.Mode == RuntimeMode.VariableMapping)
                {
                    result.Add(new Tuple<TemplateString, VariableUsage?>(apiConnectorVariableMapping.RuntimeValue.MappingExpression, null));
                }
                else if (apiConnectorVariableMapping.RuntimeValue.Mode == RuntimeMode.CustomRecordMapping)
                {
                    // Recursion is skipped when any child has the record's .NET type name, for
                    // example a node type that holds a child of the same type.
                    if (apiConnectorVariableMapping.InputParameterDescriptions.All(m => m.DotNetTypeName != apiConnectorVariableMapping.DotNetTypeName))
                    {
                        result.AddRange(GetAllTemplateStrings(apiConnectorVariableMapping));
                    }
                }
                else if (apiConnectorVariableMapping.RuntimeValue.Mode == RuntimeMode.CustomTableMapping)
                {
                    result.Add(new Tuple<TemplateString, VariableUsage?>(apiConnectorVariableMapping.RuntimeValue.MappingExpression, null));
                    result.AddRange(GetAllTemplateStrings(apiConnectorVariableMapping));
                }
                else if (apiConnectorVariableMapping.RuntimeValue.Mode == RuntimeMode.SingleRowMapping)
                {
                    result.AddRange(GetAllTemplateStrings(apiConnectorVariableMapping));
                }
            }

            return result;
        }

        /// <summary>
        /// Gathers each input's own expression and all nested ones. It drops null entries and adds
        /// the iterator as a "{name}" template. Only the strings reach the base class; the usage
        /// contexts are discarded.
        /// </summary>
        public Task<IEnumerable<TaskParameterTemplate>> GetParameterTemplates(IVariableSpace variableSpace)
        {
            var templateStrings = new List<Tuple<TemplateString, VariableUsage?>>();
            foreach (var opt in this.operation.Inputs)
            {
                templateStrings.Add(new Tuple<TemplateString, VariableUsage?>(opt.RuntimeValue.MappingExpression, null));
                templateStrings.AddRange(GetAllTemplateStrings(opt));
            }

            templateStrings.RemoveAll(r => r.Item1 == null);

            if (this.Iterator != null)
            {
                templateStrings.Add(new Tuple<TemplateString, VariableUsage?>("{" + this.Iterator + "}", null));
            }

            // Only an operation whose runtime type has exactly this full name gets the extra
            // userId, user and openIdLogin templates.
            if (this.operation.GetType().FullName == "ElbeRix.Flow.Connector.Rest.M3.M3RestTransactionDescription")
            {
                templateStrings.Add(new Tuple<TemplateString, VariableUsage?>("{userId}", VariableUsage.Simple("userId")));
                templateStrings.Add(new Tuple<TemplateString, VariableUsage?>("{user}", VariableUsage.Record("user")));
                templateStrings.Add(new Tuple<TemplateString, VariableUsage?>("{openIdLogin}", VariableUsage.Record("openIdLogin")));
            }

            return base.GetParameterTemplates(templateStrings.Select(rl => rl.Item1), variableSpace, false);
        }

        /// <summary>
        /// Serializes the operation and iterator through the configuration object; a null iterator
        /// is stored as null.
        /// </summary>
        public XElement ToXml()
        {
            return new MethodCallTaskConfiguration
            {
                OperationDescription = this.operation,
                Iterator = this.iteratorOrNull,
            }.ToXml();
        }

        /// <summary>
        /// Excludes only an OutputParamterDescription whose Omitted flag is set; every other
        /// description is included.
        /// </summary>
        internal static bool IsIncluded(MethodParameterDescription description)
        {
            return !(description is OutputParamterDescription output && output.Omitted);
        }
    }
}
