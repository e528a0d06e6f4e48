/*
 * Turns a stored task configuration into the current runtime-configuration form, in one of two
 * ways. A legacy XML configuration is parsed to find the operation: the parent containers are
 * walked from the root containers down through nested operation containers. The method's
 * parameters are then read from metadata and runtime values are rebuilt from the XML. A versioned
 * configuration is decoded from Base64 and re-encoded, and any output runtime value without
 * metadata is matched against the method's output parameters. Both paths derive reversibility,
 * variable mappings, validation issues and the output variable from the resulting configuration.
 * Work runs synchronously and is returned through Task.FromResult.
 */
using System;
using System.Collections.Generic;
using System.Collections.Immutable;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;
using System.Xml.Linq;
using Microsoft.Extensions.Logging;
using Elberix.Connector.ApiConnector.Shared.DesignTime;
using Elberix.Connector.ApiConnector.Shared.Metadata;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
using Elberix.Connector.Service.Core.Areas.Logging;
using Elberix.Connector.Service.Core.Areas.Metadata.Services;
using Elberix.Connector.Service.Core.Areas.Migration.Model;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Shared.Configuration.Model;
using Elberix.Connector.Shared.DesignTime.Model;
using Elberix.Connector.Shared.Misc.Model;
using Elberix.Connector.Shared.Utility;

namespace Elberix.Connector.Service.Core.Areas.Migration.Services
{
    /// <summary>
    /// Migration service for assembly-method operations; the assembly that defines TConfig is the
    /// default place operations and methods are looked up.
    /// </summary>
    public class AssemblyTaskMigrationService<TConfig> : IMigrationService<TConfig>
        where TConfig : ConnectorConfigurationBase
    {
        /// <summary>
        /// Supplies root and nested containers, operation lists, method lookup and input/output
        /// parameter lists for both migration paths.
        /// </summary>
        private readonly IAssemblyOperationMetadataService<TConfig, AssemblyContainer, AssemblyMethodMetadata> metadataService;
        /// <summary>
        /// Its KnownTypes are passed to every Base64 encode and decode and to operation conversion.
        /// </summary>
        private readonly IKnownTypeRepository knownTypeRepository;
        private readonly ILogger<AssemblyTaskMigrationService<TConfig>> logger;

        public AssemblyTaskMigrationService(
            IAssemblyOperationMetadataService<TConfig, AssemblyContainer, AssemblyMethodMetadata> metadataService,
            IKnownTypeRepository knownTypeRepository,
            ILogger<AssemblyTaskMigrationService<TConfig>> logger
        )
        {
            this.metadataService = metadataService;
            this.knownTypeRepository = knownTypeRepository;
            this.logger = logger;
        }

        /// <summary>
        /// The branch is chosen from oldVersion alone: null, empty, whitespace or exactly "legacy"
        /// selects XML parsing; any other value, for example "1.0", is treated as a Base64
        /// configuration. The cancellation token is not read.
        /// </summary>
        public virtual Task<MigrateTaskResults> UpgradeTask(
            string oldTaskConfig,
            TConfig config,
            string oldVersion,
            string byUser,
            IRequestContext requestContext,
            CancellationToken cancellationToken
        )
        {
            // Used here only to read the Iterator element; the helper methods declare the same
            // namespace themselves.
            XNamespace oldNs = "http://elberix.se/connector/apiconnector/1.3";

            if (string.IsNullOrWhiteSpace(oldVersion) || oldVersion == "legacy")
            {
                logger.LogInformation(requestContext, "Migrating legacy operation");

                // Malformed XML throws from XElement.Parse and propagates to the caller.
                var asXmlElement = XElement.Parse(oldTaskConfig);
                // The assembly that defines TConfig is the root for container listing and method
                // lookup on this path.
                var callingAssembly = System.Reflection.Assembly.GetAssembly(typeof(TConfig));
                var identifier = GetLegacyOperationIdentifier(asXmlElement);
                // Parent nodes keep document order, and index 0 is treated as the root container.
                var parents = GetParentContainers(asXmlElement);

                // get the operation by identifier
                var assemblies = metadataService.ListRootContainers(callingAssembly);

                // A container matches on equal display name, or on equal last dot segment of its
                // Name and the parent's Identifier; for example Name "A.B.Orders" and Identifier
                // "X.Orders" both end in "Orders".
                var thisTypesAssemblyContainer = assemblies.FirstOrDefault(c => c.DisplayName == parents[0].DisplayName || c.Name.Split('.').Last() == parents[0].Identifier.Split('.').Last());
                // Each further parent narrows the search to the operation containers of the
                // previous match's OriginType.
                for (var i = 1; i < parents.Length; i++)
                {
                    thisTypesAssemblyContainer = metadataService.ListOperationContainers(thisTypesAssemblyContainer.OriginType).FirstOrDefault(c => c.DisplayName == parents[i].DisplayName || c.Name.Split('.').Last() == parents[i].Identifier.Split('.').Last());
                }

                // The operation is found by comparing its Name with the legacy identifier read
                // from the XML.
                var thisOperationMetadata = metadataService
                    .ListOperations(config, thisTypesAssemblyContainer.OriginType, true)
                    .FirstOrDefault(op => op.Name == identifier);

                var operationRuntimeConfiguration =
                    new OperationRuntimeConfiguration();

                operationRuntimeConfiguration.Operation = thisOperationMetadata;

                // Inputs and outputs come from the reflected method and replace whatever lists the
                // operation metadata carried.
                var methodInfo = metadataService.FindMethod(callingAssembly, thisOperationMetadata);
                var inputs = metadataService.ListInputParameters(methodInfo);
                var outputs = metadataService.ListOutputParameters(methodInfo);

                operationRuntimeConfiguration.Operation.Inputs = inputs.ToList();
                operationRuntimeConfiguration.Operation.Outputs = outputs.ToList();

                // The XML values are matched against the method's parameter metadata, not against
                // the operation's original lists.
                operationRuntimeConfiguration.InputRuntimeValues =
                    GetInputParameterRuntimeValues(asXmlElement, inputs.ToImmutableList());

                // When the method has no outputs, no output elements are read from the XML and an
                // empty list is stored instead.
                if (outputs.Any())
                {
                    operationRuntimeConfiguration.OutputRuntimeValues =
                        GetOutputparameterRuntimeValues(asXmlElement, outputs.ToImmutableList());
                }
                else
                {
                    operationRuntimeConfiguration.OutputRuntimeValues = new List<OutputParameterRuntimeValue>();
                }

                // A missing Iterator element yields an empty string rather than null.
                operationRuntimeConfiguration.Iterator = asXmlElement.Element(oldNs + "Iterator")?.Value ?? string.Empty;

                var output = new MigrateTaskResults
                {
                    Results = new MigratedTask()
                };

                // Encoded only after every field is set; the derived values below read the same
                // in-memory configuration.
                output.Results.TaskConfig = OperationRuntimeConfigurationUtils.ToBase64(operationRuntimeConfiguration, knownTypeRepository.KnownTypes);
                // A task counts as reversible exactly when its operation reports no side effects.
                output.Results.IsReversible = !thisOperationMetadata.HasSideEffects;
                output.Results.VariableMappings = OperationRuntimeConfigurationUtils.GetVariableMappings(operationRuntimeConfiguration);
                output.Results.Issues = OperationRuntimeConfigurationUtils.GetValidationIssues(operationRuntimeConfiguration);
                output.Results.OutputVariable = OperationRuntimeConfigurationUtils.GetOutputVariable(operationRuntimeConfiguration);

                return Task.FromResult(output);
            }

            logger.LogInformation(
                requestContext,
                "Migrating connector service task, from version '" + oldVersion + "'"
            );

            var outputResult = new MigrateTaskResults
            {
                Results = new MigratedTask()
            };

            // The stored configuration is decoded with the same known types used for re-encoding.
            var runtimeConfiguration =
                OperationRuntimeConfigurationUtils.FromBase64(
                    oldTaskConfig,
                    knownTypeRepository.KnownTypes
                );

            // TaskConfig is encoded here, before the output-parameter matching below, so it
            // reflects the configuration as it was decoded.
            outputResult.Results.TaskConfig =
                OperationRuntimeConfigurationUtils.ToBase64(
                    runtimeConfiguration,
                    knownTypeRepository.KnownTypes
                );

            // The operation is converted to assembly-method metadata so its AssemblyName and
            // method identity can be used for lookup.
            var operation = OperationRuntimeConfigurationUtils.ConvertOperation<AssemblyMethodMetadata>(
                runtimeConfiguration,
                knownTypeRepository.KnownTypes
            );
            // Defaults to the assembly of TConfig; a non-empty AssemblyName replaces it with
            // Assembly.Load, which throws if the name cannot be resolved.
            var operationAssembly = System.Reflection.Assembly.GetAssembly(typeof(TConfig));
            if (!String.IsNullOrEmpty(operation.AssemblyName))
            {
                operationAssembly = System.Reflection.Assembly.Load(operation.AssemblyName);
            }

            var method = metadataService.FindMethod(operationAssembly, operation);
            var outputOperationParameters = metadataService.ListOutputParameters(method);
            // Only runtime values whose OutputParameter is null are filled in; values that already
            // carry metadata keep it, children included.
            foreach (var outputParameterRuntimeValue in runtimeConfiguration.OutputRuntimeValues)
            {
                if (outputParameterRuntimeValue.OutputParameter == null)
                {
                    // Matching falls back in three steps. If the Identifier "id2" is absent but
                    // the Name "Total" matches, that parameter is taken; if neither matches, the
                    // first output parameter is used; an empty list gives null.
                    outputParameterRuntimeValue.OutputParameter =
                        outputOperationParameters.FirstOrDefault(p => outputParameterRuntimeValue.Identifier == p.Identifier) ??
                        outputOperationParameters.FirstOrDefault(p => outputParameterRuntimeValue.Name == p.Name) ??
                        outputOperationParameters.FirstOrDefault();

                    // Descends only when both the runtime value and its matched parameter have
                    // children, so the two trees are walked in step.
                    if (outputParameterRuntimeValue.ComplexContent.Any() &&
                        outputParameterRuntimeValue.OutputParameter.ComplexContents.Any())
                    {
                        MapChildren(outputParameterRuntimeValue.ComplexContent,
                            outputParameterRuntimeValue.OutputParameter.ComplexContents.OfType<OutputParameterMetadata>()!);
                    }
                }
            }

            outputResult.Results.IsReversible = !runtimeConfiguration.Operation.HasSideEffects;
            outputResult.Results.VariableMappings =
                OperationRuntimeConfigurationUtils.GetVariableMappings(runtimeConfiguration);
            outputResult.Results.Issues = OperationRuntimeConfigurationUtils.GetValidationIssues(runtimeConfiguration);
            outputResult.Results.OutputVariable =
                    OperationRuntimeConfigurationUtils.GetOutputVariable(runtimeConfiguration);
            outputResult.Results.SearchBasis = OperationRuntimeConfigurationUtils.GetSearchBasis(runtimeConfiguration);

            return Task.FromResult(outputResult);

            // Applies the same identifier, then name, then first-entry matching at each nested
            // level and recurses. Unlike the top level, it reassigns every child, even one that
            // already has an OutputParameter.
            void MapChildren(List<OutputParameterRuntimeValue> complexContent, IEnumerable<OutputParameterMetadata> outputParameterComplexContents)
            {
                foreach (var runtimeValue in complexContent)
                {
                    runtimeValue.OutputParameter =
                        outputParameterComplexContents.FirstOrDefault(p => p.Identifier == runtimeValue.Identifier) ??
                        outputParameterComplexContents.FirstOrDefault(p => p.Name == runtimeValue.Name) ??
                        outputParameterComplexContents.FirstOrDefault();

                    if (runtimeValue.ComplexContent.Any() &&
                        runtimeValue.OutputParameter.ComplexContents.Any())
                    {
                        MapChildren(runtimeValue.ComplexContent,
                            runtimeValue.OutputParameter.ComplexContents.OfType<OutputParameterMetadata>()!);
                    }
                }
            }
        }

        /// <summary>
        /// Looks first at the Identifier of the first OperationDescription anywhere in the tree. If
        /// that is blank, it reads the first AssemblyMethodDescription's Id, then its Identifier.
        /// First() throws InvalidOperationException when no AssemblyMethodDescription exists, and
        /// the result may still be null or blank.
        /// </summary>
        private string? GetLegacyOperationIdentifier(XElement xElement)
        {
            XNamespace ns = "http://elberix.se/connector/apiconnector/1.3";
            var elementType = @"OperationDescription";
            var desc = xElement.Descendants(ns + elementType).FirstOrDefault();

            var identifier = desc?.Element(ns + "Identifier")?.Value;

            if (string.IsNullOrWhiteSpace(identifier))
            {
                elementType = @"AssemblyMethodDescription";
                desc = xElement.Descendants(ns + elementType).First()!;

                identifier = desc.Element(ns + "Id")?.Value;
                if (string.IsNullOrWhiteSpace(identifier))
                {
                    identifier = desc.Element(ns + "Identifier")?.Value;
                }
            }

            return identifier;
        }

        /// <summary>
        /// Returns one entry per ParentNode descendant in document order; a missing Identifier or
        /// DisplayName element leaves that field null, and no nodes give an empty array.
        /// </summary>
        private ParentContainer[] GetParentContainers(XElement xElement)
        {
            XNamespace ns = "http://elberix.se/connector/apiconnector/1.3";

            return xElement.Descendants(ns + "ParentNode")
                .Select(n => new ParentContainer()
                {
                    Identifier = n.Element(ns + "Identifier")?.Value,
                    DisplayName = n.Element(ns + "DisplayName")?.Value
                }).ToArray();
        }

        /// <summary>
        /// Rebuilds input runtime values recursively, pairing each XML parameter description with
        /// input metadata at the same nesting level.
        /// </summary>
        private List<InputParameterRuntimeValue> GetInputParameterRuntimeValues(
            XElement xElement, IReadOnlyCollection<InputParameterMetadata> inputs)
        {
            XNamespace ns = "http://elberix.se/connector/apiconnector/1.3";
            XNamespace rt = "http://schemas.datacontract.org/2004/07/ElbeRix.Flow.ApiConnector.Contracts";

            // Only values flagged as protected are decrypted; any exception during decryption
            // returns the raw string unchanged, so values that are not encrypted pass through.
            string GetRuntimeValue(bool isProtected, string rawString)
            {
                if (!isProtected)
                    return rawString;

                try
                {
                    return Cryptography.DecryptStringAES(rawString, "LEGACY_PROTECTED_VALUE_KEY");
                }
                catch
                {
                    return rawString;
                }
            }

            // Elements with no child elements are skipped, so the result can be shorter than the
            // element sequence.
            List<InputParameterRuntimeValue> PopulateRuntimeConfiguration(IEnumerable<XElement> complexContents,
                IReadOnlyCollection<InputParameterMetadata> inputParameters)
            {
                var parsedComplexContent = new List<InputParameterRuntimeValue>();

                foreach (var complexInputElement in complexContents)
                {
                    if (complexInputElement.Elements().Any())
                    {
                        // The lookup key is the first non-blank of Id and Identifier; otherwise
                        // DisplayName is used even if it is blank or missing.
                        var ident = !string.IsNullOrWhiteSpace(complexInputElement.Element(ns + "Id")?.Value)
                            ? complexInputElement.Element(ns + "Id")?.Value
                            : !string.IsNullOrWhiteSpace(complexInputElement.Element(ns + "Identifier")?.Value)
                                ? complexInputElement.Element(ns + "Identifier")?.Value
                                : complexInputElement.Element(ns + "DisplayName")?.Value;
                        // Metadata is matched by Name, falling back to the first parameter at this
                        // level when nothing matches.
                        var par = inputParameters.FirstOrDefault(p => p.Name == ident) ??
                                  inputParameters.FirstOrDefault();

                        // The stored Identifier comes from the matched metadata, not from the XML
                        // key.
                        var name = par.Identifier;
                        var mappingExpression = complexInputElement.Element(ns + "RuntimeValue").Element(rt + "MappingExpression").Value;
                        // Mode text is parsed case-insensitively, so "static" and "Static" give
                        // the same enum value; unknown text throws.
                        var rtMode = (RuntimeMode)Enum.Parse(typeof(RuntimeMode),
                            complexInputElement.Element(ns + "RuntimeValue").Element(rt + "Mode").Value, true);
                        // A missing IsProtected element counts as false; any text other than a
                        // boolean literal throws FormatException.
                        var protectedField = bool.Parse(complexInputElement.Element(ns + "IsProtected")?.Value ?? "false");
                        var runtimeValue = GetRuntimeValue(protectedField, complexInputElement.Element(ns + "RuntimeValue").Element(rt + "Value").Value);

                        // Children are read from ComplexContents/_items when that wrapper exists,
                        // otherwise directly under ComplexContents. They are paired with the
                        // matched parameter's input children.
                        var complexContent = complexInputElement.Element(ns + "ComplexContents")
                                              .Element(ns + "_items") != null
                            ? PopulateRuntimeConfiguration(
                                complexInputElement.Element(ns + "ComplexContents").Element(ns + "_items")
                                    .Elements(ns + "MethodParameterDescription"),
                                par.ComplexContents.OfType<InputParameterMetadata>().ToList())
                            : PopulateRuntimeConfiguration(
                                complexInputElement.Elements(ns + "ComplexContents")
                                    .Elements(ns + "MethodParameterDescription"),
                                par.ComplexContents.OfType<InputParameterMetadata>().ToList());

                        // The stored IsProtected flag comes from metadata, while the decryption
                        // decision above used the XML flag.
                        bool protectedValue = par.IsProtected;
                        parsedComplexContent.Add(new InputParameterRuntimeValue()
                        {
                            Identifier = name,
                            MappingExpression = mappingExpression,
                            Mode = rtMode,
                            Value = runtimeValue,
                            ComplexContent = complexContent,
                            IsProtected = protectedValue
                        });
                    }
                }

                return parsedComplexContent;
            }

            // Descendants matches InputParameterDescription elements at any depth, not only direct
            // children.
            return PopulateRuntimeConfiguration(
                xElement.Descendants(ns + "InputParameterDescription"),
                inputs
                );
        }

        private List<OutputParameterRuntimeValue> GetOutputparameterRuntimeValues(
            XElement xElement, IReadOnlyCollection<OutputParameterMetadata> outputs)
        {
            XNamespace ns = "http://elberix.se/connector/apiconnector/1.3";

            // Mirrors the input parsing for outputs: the key comes from Id, Identifier or
            // DisplayName, and metadata is matched by Name with a first-entry fallback. Unlike
            // inputs, the XML key is kept as the Identifier, and Name is taken from metadata.
            // Omitted and RowLimit must be present and parseable, or bool.Parse and int.Parse
            // throw.
            List<OutputParameterRuntimeValue> CreateChildParameter(IEnumerable<XElement> complexContents, IReadOnlyCollection<OutputParameterMetadata> outputParameters)
            {
                return complexContents
                    .Where(x => x.Elements().Any())
                    .Select(x =>
                        new
                        {
                            x,
                            ident = !string.IsNullOrWhiteSpace(x.Element(ns + "Id")?.Value)
                                ? x.Element(ns + "Id")?.Value
                                : !string.IsNullOrWhiteSpace(x.Element(ns + "Identifier")?.Value)
                                    ? x.Element(ns + "Identifier")?.Value
                                    : x.Element(ns + "DisplayName")?.Value
                        })
                    .Select(a => new
                    {
                        a,
                        outputParameterOfInterest = outputParameters.FirstOrDefault(p => p.Name == a.ident) ??
                                                    outputParameters.FirstOrDefault()
                    })
                    .Select(a => new OutputParameterRuntimeValue()
                    {
                        Identifier = a.a.ident,
                        Name = a.outputParameterOfInterest.Name,
                        Omitted = bool.Parse(a.a.x.Element(ns + "Omitted").Value),
                        RowLimit = int.Parse(a.a.x.Element(ns + "RowLimit").Value),
                        ComplexContent =
                            a.a.x.Element(ns + "ComplexContents").Element(ns + "_items") != null
                                ? CreateChildParameter(
                                    a.a
                                        .x.Element(ns + "ComplexContents").Element(ns + "_items")
                                        .Elements(ns + "MethodParameterDescription"),
                                    a.outputParameterOfInterest.ComplexContents.OfType<OutputParameterMetadata>()
                                        .ToList())
                                : CreateChildParameter(
                                    a.a
                                        .x.Elements(ns + "ComplexContents")
                                        .Elements(ns + "MethodParameterDescription"),
                                    a.outputParameterOfInterest.ComplexContents.OfType<OutputParameterMetadata>()
                                        .ToList()),
                        OutputParameter = a.outputParameterOfInterest
                    }).ToList();
            }

            // Output descriptions are found at any depth by this exact element name, then mapped
            // against the top-level output metadata.
            return CreateChildParameter(xElement.Descendants(ns + "OutputParamterDescription"), outputs);
        }
    }
}
