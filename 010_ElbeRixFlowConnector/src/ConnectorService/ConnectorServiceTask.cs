/*
 * Design-time task for the connector service. It holds a task configuration string, validation
 * issues, variable mappings, search text, an output variable description and a reversible flag,
 * and ParseTask and ToXml round-trip these through XML. GetOutputVariable converts the stored
 * design-time variable into workflow engine variables and registers record and table types in a
 * TypeCollection. FindErrors checks the stored issues and every mapping against a variable space,
 * and TrySearch matches a search condition against the mappings, the search text and the output
 * name. Execute always throws.
 */
using ElbeRix.Flow.Connector.TaskAuthorization;
using ElbeRix.Flow.Engine.Model.Machine;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Text;
using ElbeRix.Framework;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Search;
using ElbeRix.Framework.Serialization;
using Elberix.Connector.Shared.DesignTime.Model;
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Runtime.Serialization;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using System.Xml;
using System.Xml.Linq;
using WorkflowVariable = ElbeRix.Flow.Engine.Model.Variables.WorkflowVariable;
using DesignTimeVariable = Elberix.Connector.Shared.DesignTime.Model.WorkflowVariable;
using VariableType = Elberix.Connector.Shared.DesignTime.Model.VariableType;

namespace ElbeRix.Flow.Connector.ConnectorService
{
    public class ConnectorServiceTask : IFlowConnectorTask
    {
        /// <summary>
        /// ToXml writes every element in this namespace, while ParseTask matches local names only,
        /// so XML in another namespace still parses.
        /// </summary>
        private const string TargetNamespace = "http://vendor.example/connector/service/designtime/1.0";

        public static ConnectorServiceTask ParseTask(XElement xElement, bool onlyConfig = false)
        {
            if (xElement == null)
            {
                return null;
            }

            ConnectorServiceTask res = new ConnectorServiceTask();
            DataContractSerializer serializer = new DataContractSerializer(typeof(string[]));
            using (XmlReader reader = xElement.CreateReader())
            {
                // ReadElementContentAs and ReadInnerXml each move the reader past the element they
                // consume, so only unmatched nodes need an explicit Read. The root
                // ConnectorServiceTask element falls to the default branch, which steps into its
                // children.
                while (!reader.EOF)
                {
                    if (reader.IsStartElement())
                    {
                        switch (reader.LocalName)
                        {
                            case nameof(ConnectorServiceTask.IsReversible):
                                res.IsReversible = reader.ReadElementContentAsBoolean();
                                break;
                            case nameof(ConnectorServiceTask.TaskConfig):
                                // Break on the first encounter of TaskConfig
                                res.TaskConfig = reader.ReadElementContentAsString();
                                // In XML from ToXml, TaskConfig is the first child, so returning
                                // here skips all other elements and leaves their properties at
                                // their defaults.
                                if (onlyConfig)
                                {
                                    return res;
                                }
                                break;
                            case nameof(ConnectorServiceTask.Issues):
                                // ReadInnerXml yields the serialized array element nested inside
                                // Issues, which is then read as a standalone data contract
                                // document.
                                using (MemoryStream input = new MemoryStream(Encoding.UTF8.GetBytes(reader.ReadInnerXml())))
                                {
                                    input.Position = 0;
                                    DataContractSerializer issuesSerializer = new DataContractSerializer(typeof(ValidationIssue[]));
                                    res.Issues = issuesSerializer.ReadObject(input) as ValidationIssue[];
                                }
                                break;
                            case nameof(ConnectorServiceTask.SearchBasis):
                                using (MemoryStream input = new MemoryStream(Encoding.UTF8.GetBytes(reader.ReadInnerXml())))
                                {
                                    input.Position = 0;
                                    // The string[] serializer created above is shared by
                                    // SearchBasis and VariableMappings.
                                    res.SearchBasis = serializer.ReadObject(input) as string[];
                                }
                                break;
                            case nameof(ConnectorServiceTask.VariableMappings):
                                using (MemoryStream input = new MemoryStream(Encoding.UTF8.GetBytes(reader.ReadInnerXml())))
                                {
                                    input.Position = 0;
                                    res.VariableMappings = serializer.ReadObject(input) as string[];
                                }
                                break;
                            case nameof(ConnectorServiceTask.OutputVariable):
                                using (MemoryStream input = new MemoryStream(Encoding.UTF8.GetBytes(reader.ReadInnerXml())))
                                {
                                    input.Position = 0;
                                    DataContractSerializer variableSerializer = new DataContractSerializer(typeof(DesignTimeVariable));
                                    res.OutputVariable = variableSerializer.ReadObject(input) as DesignTimeVariable;
                                }
                                break;
                            default:
                                reader.Read();
                                break;
                        }
                    }
                    else
                    {
                        reader.Read();
                    }
                }
            }
            // Elements that never appear keep their defaults: empty arrays, null TaskConfig and
            // OutputVariable, and IsReversible false.
            return res;
        }

        public XElement ToXml()
        {
            using (MemoryStream ms = new MemoryStream())
            {
                DataContractSerializer serializer = new DataContractSerializer(typeof(string[]));

                // Omitting the declaration and indentation leaves only the element tree for
                // XElement.Load.
                using (XmlWriter xw = XmlWriter.Create(ms, new XmlWriterSettings() { OmitXmlDeclaration = true, Indent = false }))
                {
                    xw.WriteStartDocument(false);
                    xw.WriteStartElement(nameof(ConnectorServiceTask), TargetNamespace);
                    xw.WriteStartElement(nameof(TaskConfig), TargetNamespace);
                    // Null strings and arrays are written as empty values, so each element always
                    // has content for ParseTask to read.
                    xw.WriteValue(this.TaskConfig ?? string.Empty);
                    xw.WriteEndElement();

                    xw.WriteStartElement(nameof(Issues), TargetNamespace);
                    DataContractSerializer issuesSerializer = new DataContractSerializer(typeof(ValidationIssue[]));
                    issuesSerializer.WriteObject(xw, this.Issues ?? System.Array.Empty<ValidationIssue>());
                    xw.WriteEndElement();
                
                    xw.WriteStartElement(nameof(VariableMappings), TargetNamespace);
                    serializer.WriteObject(xw, this.VariableMappings ?? System.Array.Empty<string>());
                    xw.WriteEndElement();

                    xw.WriteStartElement(nameof(SearchBasis), TargetNamespace);
                    serializer.WriteObject(xw, this.SearchBasis ?? System.Array.Empty<string>());
                    xw.WriteEndElement();

                    xw.WriteStartElement(nameof(OutputVariable), TargetNamespace);
                    DataContractSerializer variableSerializer = new DataContractSerializer(typeof(DesignTimeVariable));
                    // OutputVariable is written as it is, with no substitute for null.
                    variableSerializer.WriteObject(xw, this.OutputVariable);
                    xw.WriteEndElement();

                    xw.WriteStartElement(nameof(IsReversible), TargetNamespace);
                    xw.WriteValue(this.IsReversible);
                    xw.WriteEndElement();

                    xw.WriteEndElement();
                    xw.WriteEndDocument();
                    // Flush pushes the buffered output into the stream before it is rewound and
                    // loaded; without it, XElement.Load could see an incomplete document.
                    xw.Flush();

                    ms.Position = 0;

                    return XElement.Load(ms);
                }
            }
        }

        public string[] VariableMappings { get; set; } = System.Array.Empty<string>();

        public string TaskConfig { get; set; }

        public ValidationIssue[] Issues { get; set; } = System.Array.Empty<ValidationIssue>();

        public string[] SearchBasis { get; set; } = System.Array.Empty<string>();

        /// <summary>
        /// Keeps the part before the first comma and strips everything except ASCII letters, digits
        /// and underscores. A leading digit gets an underscore prefix only when the result is
        /// longer than one character. For example, "System.String, mscorlib" becomes SystemString,
        /// "3D.Point" becomes _3DPoint, and null is treated as System.string, giving Systemstring.
        /// </summary>
        private static string ToSafeTypeName(string? typeName)
        {
            if (typeName is null) return ToSafeTypeName("System.string");

            typeName = typeName.Split(',')[0];

            var safeName = typeName;

            safeName = Regex.Replace(safeName, @"[^0-9a-zA-Z_]+", "");

            if (safeName.Length > 1 && Char.IsNumber(safeName[0]))
                safeName = $"_{safeName}";

            return safeName;
        }

        /// <summary>
        /// Converts a design-time variable into a workflow variable, recursing through its
        /// children. The resolved list and the TypeCollection are passed down the recursion, so
        /// every complex type is defined once in typeCollection and later uses point at it through
        /// DerivedComplexContents. Both are created on the first call when omitted.
        /// </summary>
        public WorkflowVariable GetAsWorkflowVariable(DesignTimeVariable caasVariable, string? name = null, List<string>? resolved = null, TypeCollection? typeCollection = null)
        {
            // Builds the member list of a complex variable and skips null children. Record and
            // table children whose type is already in resolved become references instead of being
            // rebuilt, which stops recursion on a type that contains itself.
            List<WorkflowVariable> GetMembers(ComplexWorkflowVariable complexWorkflowVariable)
            {
                List<WorkflowVariable> members = new List<WorkflowVariable>();

                foreach (var child in complexWorkflowVariable.Children)
                {
                    if (child is null)
                    {
                        continue;
                    }

                    if (child.VariableType == VariableType.Simple)
                    {
                        // Simple children are converted without the shared lists, which a simple
                        // variable never uses.
                        WorkflowVariable? v = GetAsWorkflowVariable(child);

                        if (v != null)
                        {
                            members.Add(v);
                        }
                    }
                    else if (child.VariableType == VariableType.Table)
                    {
                        string? memberSafeTypeName = null;

                        // A table child is looked up by its item type name, TypeName plus _Item;
                        // for TypeName Order.Line this is OrderLine_Item.
                        memberSafeTypeName = ToSafeTypeName(child.TypeName + "_Item");

                        if (resolved.Any(t => t == memberSafeTypeName))
                        {
                            members.Add(new TableVariable(child.Name, new DerivedComplexContents(typeCollection, memberSafeTypeName)));
                        }
                        else
                        {
                            WorkflowVariable? v = GetAsWorkflowVariable(child, resolved: resolved, typeCollection: typeCollection);

                            if (v is not null)
                                members.Add(v);
                        }
                    }
                    else
                    {
                        var memberSafeTypeName = ToSafeTypeName(child.TypeName);

                        if (resolved.Any(t => t == memberSafeTypeName))
                        {
                            // The referencing member keeps the child's raw Name, while the
                            // recursive branch below sanitizes it through safeName.
                            members.Add(new RecordVariable(child.Name, new DerivedComplexContents(typeCollection, memberSafeTypeName)));
                        }
                        else
                        {
                            WorkflowVariable? v = GetAsWorkflowVariable(child, resolved: resolved, typeCollection: typeCollection);

                            if (v is not null)
                                members.Add(v);
                        }
                    }
                }
                return members;
            }

            name ??= caasVariable.Name;

            var safeName = ToSafeTypeName(name);

            if (resolved is null)
                resolved = new List<string>();

            if (typeCollection is null)
                typeCollection = new TypeCollection();

            var safeType = ToSafeTypeName(caasVariable.TypeName);

            // System.Object carries no shape to share, so each such variable gets its own type
            // name, Record_ followed by a 32-digit hex Guid, and is never merged with another.
            if (safeType == "SystemObject")
                safeType = $"Record_{Guid.NewGuid():N}";

            // The type is recorded before the members are built, so a record child of the same
            // sanitized type name found by GetMembers becomes a reference.
            resolved.Add(safeType);

            switch (caasVariable.VariableType)
            {
                case VariableType.Simple:
                    // A simple variable keeps only its sanitized name; its type name is not used.
                    return new SimpleVariable(safeName);
                case VariableType.Record:
                    // The record type is named by safeType and registered once. The returned
                    // variable is named safeName and points at the registered type, so two
                    // variables of one type share a single definition.
                    var record = new RecordVariable(safeType, GetMembers(caasVariable as ComplexWorkflowVariable));
                    if(!typeCollection.ContainsType(safeType)) 
                        typeCollection.Add(record);
                
                    return new RecordVariable(safeName, new DerivedComplexContents(typeCollection, safeType));
                case VariableType.Table:
                    // A table keeps its members directly and registers its contents under
                    // safeType; unlike a record, the table itself is returned.
                    var table = new TableVariable(safeName, GetMembers(caasVariable as ComplexWorkflowVariable));

                    if (!typeCollection.ContainsType(safeType))
                        typeCollection.Add(safeType, table.ComplexContents);

                    return table;
            }

            // Any other VariableType, such as None, ends here.
            throw new System.ArgumentOutOfRangeException();
        }

        public DesignTimeVariable OutputVariable { get; set; }

        public Task<IEnumerable<TaskParameterTemplate>> GetParameterTemplates(IVariableSpace variableSpace)
        {
            // Each non-blank mapping becomes a template that reads that variable; for example,
            // Customer.Id yields the template text {Customer.Id}, since the doubled braces in the
            // interpolation emit literal braces.
            return Task.FromResult<IEnumerable<TaskParameterTemplate>>(VariableMappings.Where(vm => !string.IsNullOrWhiteSpace(vm)).Select(vm => new TaskParameterTemplate(vm, TemplateString.Parse($"{{{vm}}}"))));
        }

        public WorkflowVariable GetOutputVariable(string targetName)
        {
            // No output is produced when nothing is stored, the type is None or no target name is
            // given.
            if (this.OutputVariable is null || OutputVariable.VariableType == VariableType.None || string.IsNullOrWhiteSpace(targetName))
            {
                return null;
            }

            // This overwrites the stored name, so later ToXml output and TrySearch both see
            // targetName. Conversion starts with fresh resolved and type lists.
            OutputVariable.Name = targetName;

            return GetAsWorkflowVariable(OutputVariable);
        }

        public IEnumerable<TaskConfigurationError> FindErrors(IVariableSpace variableSpace)
        {
            // Errors are yielded lazily. Stored issues come first, with the flag set only for
            // Severity.Error.
            foreach (var issue in Issues)
            {
                yield return new TaskConfigurationError(issue.Message, issue.Severity == Severity.Error);
            }

            foreach (var mapping in VariableMappings)
            {
                // A dotted mapping is a path: for Order.Lines.Qty, Order must exist in the
                // variable space, Lines must be a member of Order, and Qty a member of Lines.
                var parts = mapping.Split('.');
                if (parts.Length == 1 && !variableSpace.ContainsVariable(mapping))
                {
                    yield return new TaskConfigurationError($"Required variable '{mapping}' could not be found.", true);
                }
                else if (parts.Length > 1)
                {
                    WorkflowVariable? v = variableSpace.GetVariableOrNull(parts[0]);
                    if (v is null)
                    {
                        yield return new TaskConfigurationError($"Required variable '{mapping}' could not be found.", true);
                        continue;
                    }

                    for (int i = 1; i < parts.Length; i++)
                    {
                        // A path that continues past a simple variable reports a wrong type once
                        // and stops walking that mapping.
                        if (!v.IsComplex())
                        {
                            yield return new TaskConfigurationError($"Required variable '{mapping}' is of wrong type.", true);
                            break;
                        }

                        // A missing member reports an error but leaves v unchanged, so later parts
                        // are looked up on the same variable and can add further errors.
                        if (!v.AsComplex().Members.ContainsKey(parts[i]))
                        {
                            yield return new TaskConfigurationError($"Required variable '{mapping}' could not be found.", true);
                        }
                        else
                        {
                            v = v.AsComplex().Members.FirstOrDefault(k => k.Key == parts[i]).Value;
                        }
                    }
                }
            }
        }

        public bool IsReversible { get; set; } = false;

        public IAuthorizationRequirements? GetTaskAuthorizationRequirements(IAuthorizationConfiguration? configuration = null)
        {
            // This task declares no authorization requirements.
            return null;
        }

        public Task<Trinket> Execute(IReadOnlyDictionary<string, Trinket> input, string userName, string password, IEnumerable<ITaskAuthorization> taskAuthorizations, ITreasurer treasurer, IPackingKit packingKit, ITableTrinketFactory tableFactory, TimeMeasurement timeMeasurement)
        {
            // Calling this always throws.
            throw new ProgrammerSanityException("Invalid execution path, DEA4B5BE-7837-430A-91A5-0D9503B5BA80");
        }

        public bool TrySearch(SearchCondition searchCondition, out SearchMatch? searchMatch)
        {
            // Mappings are checked first, and the first match returns with the searchMatch set by
            // TryMatchString.
            foreach (var mapping in this.VariableMappings)
            {
                if (WorkflowSearch.TryMatchString(mapping, searchCondition, searchCondition.Assignments, searchCondition.Usage, out searchMatch))
                {
                    return true;
                }
            }

            // Search text and the output name are only searched when the condition asks for Other,
            // using case-insensitive substring matching.
            if (searchCondition.Other)
            {
                foreach (var all in this.SearchBasis)
                {
                    if(all.IndexOf(searchCondition.SearchTerm, StringComparison.OrdinalIgnoreCase) > -1)
                    {
                        searchMatch = new SearchMatch(all);

                        return true;
                    }
                }
                
                // If OutputVariable or its Name is null, the lifted comparison null > -1 is false,
                // so there is no match and no exception.
                if(this.OutputVariable?.Name?.IndexOf(searchCondition.SearchTerm, StringComparison.OrdinalIgnoreCase) > -1)
                {
                    searchMatch = new SearchMatch(OutputVariable.Name);

                    return true;
                }
            }

            // Every path without a match ends here, and this clears any value TryMatchString
            // wrote.
            searchMatch = null;
            return false;
        }
    }
}
