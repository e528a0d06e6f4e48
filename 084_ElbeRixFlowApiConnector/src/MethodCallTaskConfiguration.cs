/*
 * Reads a method call task's XML configuration into an OperationDescription and an optional table
 * iterator, and writes it back out. Parse first walks older documents forward one version at a
 * time, 1.0 to 1.1 to 1.2 and then to the current ApiConnectorBase.Namespace, before reading the
 * current layout. Each upgrade step builds a fresh MethodCallTaskConfiguration and serializes it
 * with the matching ToXml method. The 1.1 and 1.2 steps need contract types or API tree lookups
 * from the metadata service, which Parse fetches only when those steps run. Writers build XML
 * through an XmlWriter over a MemoryStream and reload it as an XElement.
 */
namespace ElbeRix.Flow.ApiConnector
{
    #region

    using ElbeRix.Flow.ApiConnector.Contracts;
    using ElbeRix.Flow.Engine.Model.Variables;
    using ElbeRix.Flow.Engine.Runtime;
    using ElbeRix.Framework.Util;
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Runtime.Serialization;
    using System.Text;
    using System.Xml;
    using System.Xml.Linq;
    using MetadataService = ElbeRix.Flow.ApiConnector.Contracts.MetadataService;

    #endregion

    /// <summary>
    /// Defines the configuration for a method call task
    /// </summary>
    internal class MethodCallTaskConfiguration
    {
        #region Public Properties

        /// <summary>
        /// The description of the API operation to call
        /// </summary>
        public OperationDescription OperationDescription { get; set; }

        /// <summary>
        /// The iterator, if any
        /// </summary>
        public VariableUsage Iterator { get; set; }

        #endregion

        #region Public Methods and Operators

        /// <summary>
        /// Parses the configuration from the supplied <paramref name="element"/>
        /// </summary>
        /// <param name="element">The element</param>
        /// <param name="metadataServiceRetrieval">A method retrieving an instance of the api connector metadata service</param>
        /// <returns>The parsed configuration</returns>
        public static MethodCallTaskConfiguration Parse(XElement element, Func<IApiConnectorMetadataService> metadataServiceRetrieval)
        {
            XNamespace namespaceFound = element.Name.Namespace;
            if (namespaceFound != ApiConnectorBase.Namespace) // Compare hard coded namespace since assembly information should not affect check
            {
                // An element with no namespace counts as 1.0. Each later check reads the namespace
                // the previous step produced, so a 1.0 document passes through every step in this
                // block.
                if (string.IsNullOrWhiteSpace(namespaceFound.NamespaceName) || namespaceFound.ToString().EndsWith("1.0"))
                {
                    // Upgrade configuration from any 1.0 version
                    element = UpgradeFrom1_0To1_1(element);
                    namespaceFound = element.Name.Namespace;
                }

                if (namespaceFound.ToString().EndsWith("1.1"))
                {
                    // The retrieval delegate is only called for 1.1 and 1.2 documents, and each
                    // step calls it again.
                    var metadataService = metadataServiceRetrieval();
                    // Upgrade configuration from 1.1
                    element = UpgradeFrom1_1To1_2(element, metadataService);
                    namespaceFound = element.Name.Namespace;
                }

                if (namespaceFound.ToString().EndsWith("1.2"))
                {
                    var metadataService = metadataServiceRetrieval();
                    // Upgrade configuration from 1.2
                    element = UpgradeFrom1_2To1_3(element, metadataService?.ContractTypes);
                    namespaceFound = element.Name.Namespace;
                }

                namespaceFound = element.Name.Namespace;
            }

            var config = new MethodCallTaskConfiguration();
            // Only the first descendant element inside the first Operation element is
            // deserialized. With ToXml this is the root that NetDataContractSerializer wrote for
            // the OperationDescription.
            var xmethodDescription = element.Descendants(namespaceFound + "Operation").FirstOrDefault()?.Descendants().FirstOrDefault();
            if (xmethodDescription != null)
            {
                // The binder and the Simple assembly format control how type names in the
                // serialized graph are resolved. The third argument is the fallback value handed
                // to Monads.Try.
                var metadata = Monads.Try(
                    new NetDataContractSerializer { AssemblyFormat = System.Runtime.Serialization.Formatters.FormatterAssemblyStyle.Simple, Binder = new WebServiceApi.WcfRuntime.ContractTypesBinder() },
                    contractSerializer =>
                    {
                        // ReadObject gets the element's own text re-encoded as UTF-8, so it reads
                        // a standalone document rooted at the operation.
                        using (var ms = new MemoryStream(Encoding.UTF8.GetBytes(xmethodDescription.ToString())))
                        {
                            ms.Position = 0;
                            return contractSerializer.ReadObject(ms);
                        }
                    },
                    default(MethodDescription));
                // The as cast leaves OperationDescription null when the result is any other type,
                // including the fallback.
                config.OperationDescription = metadata as OperationDescription;
            }

            var iteratorElement = element.Descendants(namespaceFound + "Iterator").FirstOrDefault();
            if (iteratorElement != null)
            {
                // Blank or whitespace-only text gives no iterator, which matches the empty
                // Iterator element ToXml writes when Iterator is null. Otherwise the untrimmed
                // text is split on VariableUsage.PathSeparator into a Table-typed path. Text with
                // no separator gives a one-segment path.
                config.Iterator = !string.IsNullOrEmpty(iteratorElement.Value.Trim())
                    ? new VariableUsage(WorkflowVariable.VariableType.Table, iteratorElement.Value.Split(VariableUsage.PathSeparator))
                    : null;
            }

            return config;
        }

        /// <summary>
        /// Creates an xml configuration with version 1.1
        /// </summary>
        /// <param name="methodIdentifier">The identifier of the method to execute</param>
        /// <param name="mappings">The list of mappings</param>
        /// <returns>The configuration</returns>
        public XElement ToXml_1_1(string methodIdentifier, List<ApiConnectorVariableMapping> mappings)
        {
            // The XML is written to a stream and then loaded back, so the caller gets a detached
            // XElement rather than a writer.
            using (var ms = new MemoryStream())
            using (var writer = XmlWriter.Create(ms, new XmlWriterSettings { OmitXmlDeclaration = true, Indent = true }))
            {
                writer.WriteStartDocument(false);
                // Children written later without a namespace take the default namespace declared
                // here. After the reload they sit in the 1.1 namespace that UpgradeFrom1_1To1_2
                // searches.
                writer.WriteStartElement("MethodCallTaskConfiguration", "http://elberix.se/connector/apiconnector/1.1");

                if (this.OperationDescription != null)
                {
                    // The upgrade from 1.0 always calls this with OperationDescription null, so
                    // those documents have no OperationDescription element and must be resolved
                    // through MethodIdentifier.
                    var contractSerializer = new DataContractSerializer(typeof(OperationDescription));
                    contractSerializer.WriteObject(writer, this.OperationDescription);
                }

                writer.WriteElementString("MethodIdentifier", methodIdentifier);
                writer.WriteStartElement("Mappings");
                foreach (var variableMapping1 in mappings)
                {
                    WriteApiConnectorVariableMapping(writer, variableMapping1);
                }

                writer.WriteEndElement();

                writer.WriteEndElement();
                writer.WriteEndDocument();

                // Flush pushes buffered output into the stream, and rewinding lets XElement.Load
                // read from the start.
                writer.Flush();
                ms.Position = 0;

                return XElement.Load(ms);
            }
        }

        /// <summary>
        /// Creates an xml configuration with version 1.2
        /// </summary>
        /// <param name="metadataService">The metadata service, if any</param>
        /// <returns>The configuration</returns>
        public XElement ToXml_1_2(IApiConnectorMetadataService metadataService)
        {
            using (var ms = new MemoryStream())
            using (var writer = XmlWriter.Create(ms, new XmlWriterSettings { OmitXmlDeclaration = true, Indent = true }))
            {
                writer.WriteStartDocument(false);
                writer.WriteStartElement("MethodCallTaskConfiguration", "http://elberix.se/connector/apiconnector/1.2");

                if (this.OperationDescription != null)
                {
                    // Passing the service's contract types as known types lets derived types
                    // inside the description be serialized. A null service leaves the known-type
                    // list null.
                    var contractSerializer = new DataContractSerializer(typeof(OperationDescription), metadataService?.ContractTypes);
                    contractSerializer.WriteObject(writer, this.OperationDescription);
                }

                writer.WriteEndElement();
                writer.WriteEndDocument();

                writer.Flush();
                ms.Position = 0;

                return XElement.Load(ms);
            }
        }

        /// <summary>
        /// Creates an xml configuration with version 1.3
        /// </summary>
        /// <returns>The configuration</returns>
        public XElement ToXml()
        {
            using (var ms = new MemoryStream())
            using (var writer = XmlWriter.Create(ms, new XmlWriterSettings { OmitXmlDeclaration = true, Indent = true }))
            {
                writer.WriteStartDocument(false);
                writer.WriteStartElement("MethodCallTaskConfiguration", ApiConnectorBase.Namespace.NamespaceName);

                // Operation
                writer.WriteStartElement("Operation", ApiConnectorBase.Namespace.NamespaceName);
                if (this.OperationDescription != null)
                {
                    // This uses NetDataContractSerializer, not the DataContractSerializer of the
                    // 1.1 and 1.2 writers. Parse reads this element back with the same serializer
                    // type.
                    var contractSerializer = new NetDataContractSerializer();
                    contractSerializer.WriteObject(writer, this.OperationDescription);
                }

                writer.WriteEndElement();

                // Iterator, if any
                writer.WriteStartElement("Iterator", ApiConnectorBase.Namespace.NamespaceName);
                writer.WriteValue(this.Iterator?.ToString() ?? string.Empty);
                writer.WriteEndElement();

                writer.WriteEndElement();
                writer.WriteEndDocument();

                writer.Flush();
                ms.Position = 0;

                return XElement.Load(ms);
            }
        }

        /// <summary>
        /// Reads one 1.1 mapping and, through Children, all nested mappings recursively. Every
        /// child element is optional, and missing or unparseable values fall back to defaults, not
        /// exceptions.
        /// </summary>
        private static ApiConnectorVariableMapping ParseApiConnectorVariableMapping(XElement element, XNamespace xnamespace)
        {
            var mapping = new ApiConnectorVariableMapping();

            var variableNameElement = element.Element(xnamespace + "VariableName");
            if (variableNameElement != null)
            {
                mapping.VariableName = variableNameElement.Value;
            }

            var variableTypeElement = element.Element(xnamespace + "VariableType");
            // A missing VariableType element, or text Enum.TryParse rejects, makes the mapping
            // Simple.
            if (variableTypeElement != null && Enum.TryParse(variableTypeElement.Value, out WorkflowVariable.VariableType type))
            {
                mapping.VariableType = type;
            }
            else
            {
                mapping.VariableType = WorkflowVariable.VariableType.Simple;
            }

            var mappingExpressionElement = element.Element(xnamespace + "MappingExpression");
            if (mappingExpressionElement != null)
            {
                mapping.MappingExpression = mappingExpressionElement.Value;
            }

            var displayNameElement = element.Element(xnamespace + "DisplayName");
            if (displayNameElement != null)
            {
                mapping.DisplayName = displayNameElement.Value;
            }

            var childrenElement = element.Element(xnamespace + "Children");
            if (childrenElement != null && childrenElement.HasElements)
            {
                foreach (var child in childrenElement.Elements(xnamespace + "ApiConnectorVariableMapping"))
                {
                    mapping.Children.Add(ParseApiConnectorVariableMapping(child, xnamespace));
                }
            }

            var isCustomTableMappingElement = element.Element(xnamespace + "IsCustomTableMapping");
            if (isCustomTableMappingElement != null)
            {
                // An unparseable IsCustomTableMapping value counts as false. An absent element
                // leaves the property as the new mapping set it.
                if (!bool.TryParse(isCustomTableMappingElement.Value, out var isCustomTableMapping))
                {
                    isCustomTableMapping = false;
                }
                mapping.IsCustomTableMapping = isCustomTableMapping;
            }
            var isUnassignedElement = element.Element(xnamespace + "IsUnassigned");
            if (isUnassignedElement != null)
            {
                if (!bool.TryParse(isUnassignedElement.Value, out var isUnassigned))
                {
                    isUnassigned = false;
                }
                mapping.IsUnassigned = isUnassigned;
            }

            var dotnetTypeElement = element.Element(xnamespace + "DotnetType");
            if (dotnetTypeElement != null)
            {
                // Type.GetType resolves the assembly-qualified name
                // WriteApiConnectorVariableMapping writes. A name it cannot resolve, or a missing
                // element, gives typeof(object).
                mapping.DotnetType = Type.GetType(dotnetTypeElement.Value) ?? typeof(object);
            }
            else
            {
                mapping.DotnetType = typeof(object);
            }

            return mapping;
        }

        /// <summary>
        /// Writes a mapping and its children depth-first in a fixed element order, the same names
        /// ParseApiConnectorVariableMapping reads.
        /// </summary>
        private static void WriteApiConnectorVariableMapping(XmlWriter writer, ApiConnectorVariableMapping v)
        {
            writer.WriteStartElement("ApiConnectorVariableMapping");
            writer.WriteElementString("VariableName", v.VariableName);
            writer.WriteElementString("VariableType", v.VariableType.ToString());
            writer.WriteElementString("MappingExpression", v.MappingExpression);
            // Children is written even when it is empty, so every mapping has a Children element.
            writer.WriteStartElement("Children");
            foreach (var child in v.Children)
            {
                WriteApiConnectorVariableMapping(writer, child);
            }
            writer.WriteEndElement();
            writer.WriteElementString("DisplayName", v.DisplayName);
            writer.WriteElementString("IsCustomTableMapping", v.IsCustomTableMapping.ToString());
            writer.WriteElementString("IsUnassigned", v.IsUnassigned.ToString());
            // With no DotnetType, typeof(object).ToString() writes "System.Object", which
            // Type.GetType resolves back to object.
            writer.WriteElementString("DotnetType", v.DotnetType?.AssemblyQualifiedName ?? typeof(object).ToString());
            writer.WriteEndElement();
        }

        #endregion

        #region Methods

        /// <summary>
        /// Upgrades a configuration element from 1.0 to 1.1
        /// </summary>
        /// <param name="element">The element</param>
        /// <returns>The new element</returns>
        private static XElement UpgradeFrom1_0To1_1(XElement element)
        {
            var namespaceFound = element.Name.Namespace;
            // The 1.0 Mappings and MethodIdentifier elements are required here. First throws
            // InvalidOperationException when either is missing. Each VariableMapping is parsed
            // recursively and converted with ApiConnectorVariableMapping.FromVariableMapping.
            var mappings = element.Descendants(namespaceFound + "Mappings").First().Elements(namespaceFound + "VariableMapping").Select(xVariableMapping => ApiConnectorVariableMapping.FromVariableMapping(ParseMapping(xVariableMapping, namespaceFound))).ToList();

            var configuration = new MethodCallTaskConfiguration();
            return configuration.ToXml_1_1(element.Descendants(namespaceFound + "MethodIdentifier").First().Value, mappings);
        }


        /// <summary>
        /// Parses a <see cref="VariableMapping"/> from the supplied <paramref name="element"/>
        /// </summary>
        /// <param name="element">The element</param>
        /// <param name="xnamespace">The namespace to use while parsing</param>
        /// <returns>The parsed instance</returns>
        private static VariableMapping ParseMapping(XElement element, XNamespace xnamespace)
        {
            var mapping = new VariableMapping();

            // VariableName, VariableType and Childs are read without null checks, so a 1.0 mapping
            // must contain all three.
            mapping.VariableName = element.Element(xnamespace + "VariableName").Value;
            var type = WorkflowVariable.VariableType.Simple;
            // On a failed parse, VariableType keeps whatever value the new VariableMapping already
            // holds.
            if (Enum.TryParse(element.Element(xnamespace + "VariableType").Value, out type))
            {
                mapping.VariableType = type;
            }

            var mappingExpressionElement = element.Element(xnamespace + "MappingExpression");
            if (mappingExpressionElement != null)
            {
                mapping.MappingExpression = mappingExpressionElement.Value;
            }

            var displayNameElement = element.Element(xnamespace + "DisplayName");
            if (displayNameElement != null)
            {
                mapping.DisplayName = displayNameElement.Value;
            }

            // Childs is always a list, empty for a leaf mapping.
            mapping.Childs = new List<VariableMapping>();
            var childsElement = element.Element(xnamespace + "Childs");
            if (childsElement.HasElements)
            {
                foreach (var child in childsElement.Elements(xnamespace + "VariableMapping"))
                {
                    mapping.Childs.Add(ParseMapping(child, xnamespace));
                }
            }

            return mapping;
        }

        /// <summary>
        /// Upgrades a configuration element from 1.1 to 1.2
        /// </summary>
        /// <param name="element">The element</param>
        /// <param name="metadataService">The api connector metadata service</param>
        /// <returns>The new element</returns>
        private static XElement UpgradeFrom1_1To1_2(XElement element, IApiConnectorMetadataService metadataService)
        {
            XNamespace oldNamespace = "http://elberix.se/connector/apiconnector/1.1";
            XNamespace newNamespace = "http://elberix.se/connector/apiconnector/1.3";
            // The namespace URI is replaced in the whole serialized text, then reparsed, so every
            // element and nested reference moves to the 1.3 namespace for the lookups below. The
            // returned element is still written by ToXml_1_2 in the 1.2 namespace, so Parse runs
            // its next step on it.
            element = XElement.Parse(element.ToString().Replace(oldNamespace.NamespaceName, newNamespace.NamespaceName));

            var namespaceFound = element.Name.Namespace;
            var xop = element.Descendants(namespaceFound + "OperationDescription").FirstOrDefault();
            OperationDescription opDescription;
            if (xop != null)
            {
                var contractSerializer = new DataContractSerializer(typeof(OperationDescription), metadataService?.ContractTypes);
                // An embedded description is deserialized with the service's contract types as
                // known types. The result is null if the fallback is returned or the object is not
                // an OperationDescription.
                opDescription = Monads.Try(contractSerializer, contractSer => { using (var ms = new MemoryStream(Encoding.UTF8.GetBytes(xop.ToString()))) { ms.Position = 0; return contractSer.ReadObject(ms); } }, null) as OperationDescription;
            }
            else
            {
                // Without an embedded description, the dotted MethodIdentifier is resolved against
                // the API tree. For "A.B.Run" the method is "Run", the root node is the first
                // whose Identifier ends with "A", and the child that ends with "B" is searched
                // next.
                var methodIdentifier = element.Descendants(namespaceFound + "MethodIdentifier").First().Value;
                var parts = methodIdentifier.Split('.').ToList();
                var excpectedMethod = parts.Last();
                if (parts.Count > 1)
                {
                    parts.RemoveAt(parts.Count - 1);
                    var node = metadataService.GetRootNodes(new MetadataService.GetRootNodesRequest()).ApiTreeNodes.First(a => a.Identifier.EndsWith(parts[0]));
                    for (var i = 1; i < parts.Count; i++)
                    {
                        // Child nodes are fetched on demand and stored on the node, so later
                        // lookups through the same node reuse them.
                        if (node.ChildNodes == null)
                        {
                            var childNodeRequest = new MetadataService.GetChildNodesRequest { ApiTreeNode = node };
                            node.ChildNodes = new List<ApiTreeNode>(metadataService.GetChildNodes(childNodeRequest).ApiTreeNodes);
                        }

                        node = node.ChildNodes.First(r => r.Identifier.EndsWith(parts[i]));
                    }

                    var operationRequest = new MetadataService.GetOperationsRequest { ApiTreeNode = node };
                    var operations = metadataService.GetOperations(operationRequest).Operations;
                    // Operations on the final node are matched by exact Identifier. First throws
                    // when none matches, as it does for unmatched nodes above.
                    opDescription = operations.First(m => m.Identifier == excpectedMethod);
                }
                else
                {
                    var nodes = metadataService.GetRootNodes(new MetadataService.GetRootNodesRequest()).ApiTreeNodes;
                    // A one-part identifier searches the whole tree. GetAllOperations is lazy, so
                    // First stops querying the service once a match is found.
                    opDescription = GetAllOperations(nodes, metadataService).First(m => m.Identifier == excpectedMethod);
                }
            }

            var mappings = element.Descendants(namespaceFound + "Mappings").First().Elements(namespaceFound + "ApiConnectorVariableMapping");

            foreach (var variableMapping in mappings)
            {
                var map = ParseApiConnectorVariableMapping(variableMapping, namespaceFound);
                // Each top-level mapping must name an input of the operation by Identifier,
                // otherwise First throws. The input's runtime value is filled in place on
                // opDescription.
                PopulateInputDescriptionFromApiConnectorVariableMapping(opDescription.Inputs.First(inp => inp.Identifier == map.VariableName), map);
            }

            var configuration = new MethodCallTaskConfiguration { OperationDescription = opDescription };
            return configuration.ToXml_1_2(metadataService);
        }

        /// <summary>
        /// Turns a 1.1 mapping into a runtime configuration on the matching input, replacing any
        /// RuntimeValue it had, then recurses into nested inputs.
        /// </summary>
        private static void PopulateInputDescriptionFromApiConnectorVariableMapping(InputParameterDescription relatedInput, ApiConnectorVariableMapping variableMapping)
        {
            relatedInput.RuntimeValue = new RuntimeConfiguration();
            // The flags are checked in a fixed order, so a constant wins over a custom table
            // mapping, which wins over unassigned. Only then is the expression's prefix examined.
            if (variableMapping.IsConstant)
            {
                relatedInput.RuntimeValue.Mode = RuntimeMode.Constant;
                // The expression text is converted to the input's type. For example, "42" with an
                // Int32 input stores the integer 42.
                relatedInput.RuntimeValue.Value = Convert.ChangeType(variableMapping.MappingExpression, relatedInput.DotNetType);
            }
            else if (variableMapping.IsCustomTableMapping)
            {
                relatedInput.RuntimeValue.Mode = RuntimeMode.CustomTableMapping;
            }
            else if (variableMapping.IsUnassigned)
            {
                relatedInput.RuntimeValue.Mode = RuntimeMode.Unassigned;
            }
            else if (variableMapping.MappingExpression.StartsWith("{["))
            {
                relatedInput.RuntimeValue.Mode = RuntimeMode.CustomRecordMapping;
            }
            else if (variableMapping.MappingExpression.StartsWith("{table("))
            {
                relatedInput.RuntimeValue.Mode = RuntimeMode.SingleRowMapping;
            }
            else
            {
                relatedInput.RuntimeValue.Mode = RuntimeMode.VariableMapping;
                // Only this mode keeps the mapping expression. The custom record and single-row
                // modes keep just the mode taken from the prefix.
                relatedInput.RuntimeValue.MappingExpression = variableMapping.MappingExpression;
            }

            foreach (var apiConnectorVariableMapping in variableMapping.Children)
            {
                // Each child mapping must match a nested input description by Identifier.
                PopulateInputDescriptionFromApiConnectorVariableMapping(relatedInput.InputParameterDescriptions.First(inp => inp.Identifier == apiConnectorVariableMapping.VariableName), apiConnectorVariableMapping);
            }
        }

        /// <summary>
        /// Enumerates operations depth-first: a node's own operations come before those of its
        /// children, and each node costs one GetOperations and one GetChildNodes call. These calls
        /// happen only as far as the caller iterates.
        /// </summary>
        private static IEnumerable<OperationDescription> GetAllOperations(IEnumerable<ApiTreeNode> rootNodes, IApiConnectorMetadataService metadataService)
        {
            foreach (var apiTreeNode in rootNodes)
            {
                foreach (var operationDescription in metadataService.GetOperations(new MetadataService.GetOperationsRequest { ApiTreeNode = apiTreeNode }).Operations)
                {
                    yield return operationDescription;
                }

                foreach (var operationDescription in GetAllOperations(metadataService.GetChildNodes(new MetadataService.GetChildNodesRequest { ApiTreeNode = apiTreeNode }).ApiTreeNodes, metadataService))
                {
                    yield return operationDescription;
                }
            }
        }

        /// <summary>
        /// Upgrades a configuration element from 1.2 to 1.3
        /// </summary>
        /// <param name="element">The element</param>
        /// <param name="contractTypes">Contract types</param>
        /// <returns>The new element</returns>
        private static XElement UpgradeFrom1_2To1_3(XElement element, IEnumerable<Type> contractTypes)
        {
            XNamespace oldNamespace = "http://elberix.se/connector/apiconnector/1.2";
            XNamespace newNamespace = "http://elberix.se/connector/apiconnector/1.3";
            element = XElement.Parse(element.ToString().Replace(oldNamespace.NamespaceName, newNamespace.NamespaceName));
            var namespaceFound = element.Name.Namespace;

            // A 1.2 document must contain an OperationDescription element, as ToXml_1_2 writes
            // only when the description was set; First throws otherwise.
            var xop = element.Descendants(namespaceFound + "OperationDescription").First();
            var contractSerializer = new DataContractSerializer(typeof(OperationDescription), contractTypes);
            // The 1.2 DataContract form is read with the supplied known types, then rewritten by
            // ToXml in the NetDataContract form with an empty iterator.
            var opDescription = Monads.Try(contractSerializer, contractSer => { using (var ms = new MemoryStream(Encoding.UTF8.GetBytes(xop.ToString()))) { ms.Position = 0; return contractSer.ReadObject(ms); } }, null) as OperationDescription;
            var configuration = new MethodCallTaskConfiguration { OperationDescription = opDescription };
            return configuration.ToXml();
        }


        #endregion
    }
}
