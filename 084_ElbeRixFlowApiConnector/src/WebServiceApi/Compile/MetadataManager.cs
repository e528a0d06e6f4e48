/*
 * Turns a WSDL MetadataSet into a CodeDom client code unit plus a client Configuration, and
 * separately lists each port's address, client kind and default WCF binding class.
 * ProcessMetadataDocument drives the flow. It reads the port addresses, then prepares a
 * WsdlImporter in order: fault options, an optional serializer switch, then serializer state from
 * SerializerManager. It then builds a ServiceContractGenerator over a mapped configuration and
 * runs the import. All importer state is added before ImportServiceContracts runs, because the
 * import reads it. Import and generation problems go to the optional progress sink; only
 * exceptions thrown by the importer stop the process.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Web.Services.Description;
using System.Configuration;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.ServiceModel.Channels;
using System.ServiceModel.Configuration;
using System.ServiceModel.Description;
using ElbeRix.Framework.Diagnostic;
using XmlSerializerImportOptions = System.ServiceModel.Channels.XmlSerializerImportOptions;
using Binding = System.ServiceModel.Channels.Binding;
using ServiceDescription = System.Web.Services.Description.ServiceDescription;

namespace ElbeRix.Flow.ApiConnector.WebServiceApi.Compile
{
    /// <summary>
    /// Stateless; every member works only on its arguments.
    /// </summary>
    internal static class MetadataManager
    {
        /// <summary>
        /// Adds one PortAddressLocation for each address extension found on any port of any WSDL
        /// section, and returns an empty array when metaDocs is null or has no sections. Sections
        /// whose metadata is not a ServiceDescription are skipped.
        /// </summary>
        private static PortAddressLocation[] GetServicePorts(MetadataSet metaDocs)
        {
            var portBindings = new List<PortAddressLocation>();
            // Pairs of binding name and SOAP transport URI. They accumulate across sections, so a
            // port can also find a binding declared in an earlier section.
            var portTypes = new List<Tuple<string, string>>();
            if (metaDocs?.MetadataSections != null && metaDocs.MetadataSections.Count > 0)
            {
                foreach (MetadataSection metadataSection in metaDocs.MetadataSections)
                {
                    var schemaDocument = metadataSection.Metadata as ServiceDescription;
                    if (schemaDocument != null)
                    {
                        portTypes.AddRange(schemaDocument.Bindings
                            .OfType<System.Web.Services.Description.Binding>()
                            .SelectMany(binding => binding.Extensions.OfType<SoapBinding>(),
                                (binding, soapBinding) => new Tuple<string, string>(binding.Name, soapBinding.Transport)));

                        foreach (Service service in schemaDocument.Services)
                        {
                            foreach (Port port in service.Ports)
                            {
                                // Matches the port's binding by local name only, and the first
                                // match wins. HTTP bindings carry no SoapBinding extension, so
                                // they find no transport and get BasicHttpBinding. Example: a SOAP
                                // binding whose transport is the named-pipe URI yields
                                // NetNamedPipeBinding.
                                string binding = GetBindingClass(portTypes.FirstOrDefault(t => port.Binding.Name.Equals(t.Item1))?.Item2);
                                foreach (var extension in port.Extensions)
                                {
                                    HttpAddressBinding httpAddressBinding = extension as HttpAddressBinding;
                                    Soap12AddressBinding soap12AddressBinding = extension as Soap12AddressBinding;
                                    SoapAddressBinding soapAddressBinding = extension as SoapAddressBinding;

                                    // Extensions of other types are ignored, and a port with
                                    // several address extensions adds one entry for each.
                                    if (httpAddressBinding != null)
                                    {
                                        WebServiceClientType webServiceClientType = WebServiceClientType.HttpPost;
                                        // The port kind comes from the name suffix: any HTTP port
                                        // whose name does not end in HttpGet is treated as HTTP
                                        // POST.
                                        if (port.Name.EndsWith("HttpGet"))
                                        {
                                            webServiceClientType = WebServiceClientType.HttpGet;
                                        }
                                        portBindings.Add(new PortAddressLocation(webServiceClientType, httpAddressBinding.Location, binding));
                                    }
                                    else if (soap12AddressBinding != null)
                                    {
                                        portBindings.Add(new PortAddressLocation(WebServiceClientType.Soap12, soap12AddressBinding.Location, binding));
                                    }
                                    else if (soapAddressBinding != null)
                                    {
                                        portBindings.Add(new PortAddressLocation(WebServiceClientType.Soap11, soapAddressBinding.Location, binding));
                                    }
                                }
                            }
                        }
                    }
                }
            }
            return portBindings.ToArray();
        }

        /// <summary>
        /// Maps a SOAP transport URI to the full name of a WCF binding class. Null, blank or any
        /// unlisted URI, including plain HTTP, gives BasicHttpBinding.
        /// </summary>
        private static string GetBindingClass(string binding)
        {
            if (string.IsNullOrWhiteSpace(binding))
            {
                return "System.ServiceModel.BasicHttpBinding";
            }
            if (binding == "http://schemas.microsoft.com/soap/tcp")
            {
                return "System.ServiceModel.NetTcpBinding";
            }
            if (binding == "http://schemas.microsoft.com/soap/named-pipe")
            {
                return "System.ServiceModel.NetNamedPipeBinding";
            }
            if (binding == "http://schemas.microsoft.com/soap/msmq")
            {
                return "System.ServiceModel.NetMsmqBinding";
            }
            return "System.ServiceModel.BasicHttpBinding";
        }

        /// <summary>
        /// If an import step throws, steps after the failing one are not run, and the exception is
        /// rethrown once importer errors have been logged.
        /// </summary>
        private static void ImportMetadata(WsdlImporter wsdlImporter, IOperationProgressInfo progressInfo, out ServiceEndpointCollection endpoints, out IEnumerable<Binding> bindings, out IEnumerable<ContractDescription> contracts)
        {
            // The outputs are cleared first so they are assigned even when the import throws
            // before reaching them.
            endpoints = null;
            bindings = null;
            contracts = null;
            Exception importException = null;

            try
            {
                progressInfo?.AddLog(OperationProgressSourceLevels.Information, "Importing metadata...");
                // The three calls run in this order; if one throws, the outputs it and the later
                // calls would have set stay null.
                endpoints = wsdlImporter.ImportAllEndpoints();
                bindings = wsdlImporter.ImportAllBindings();
                contracts = wsdlImporter.ImportAllContracts();
            }
            catch (Exception ex)
            {
                progressInfo?.AddLog(OperationProgressSourceLevels.Critical, ex.Message);
                importException = ex;
            }
            // Importer errors are checked whether or not an exception occurred, so their details
            // are logged alongside a failure. Only non-warning messages are written; if every
            // error is a warning, the log holds just the heading line.
            if (wsdlImporter.Errors.Count > 0)
            {
                var sb = new System.Text.StringBuilder();

                sb.AppendLine("Error importing WSDL:");

                wsdlImporter.Errors.ToList().ForEach(error =>
                {
                    if (!error.IsWarning)
                        sb.AppendLine(error.Message);
                });

                progressInfo?.AddLog(OperationProgressSourceLevels.Error, sb.ToString());
            }
            if (importException != null)
            {
                // ExceptionDispatchInfo rethrows the exception with its original stack trace,
                // after the error log has been written.
                System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(importException).Throw();
            }
        }

        private static void ImportServiceContracts(WsdlImporter wsdlImporter, ServiceContractGenerator contractGenerator, IOperationProgressInfo progressInfo)
        {
            ServiceEndpointCollection endpoints;
            IEnumerable<Binding> bindings;
            IEnumerable<ContractDescription> contracts;
            // Bindings, contracts and endpoints are generated in that order; if import failed,
            // ImportMetadata has already rethrown the exception.
            ImportMetadata(wsdlImporter, progressInfo, out endpoints, out bindings, out contracts);
            // Generate type information for each contract

            foreach (var binding in bindings)
            {
                string configName;
                string bindingElementType;

                // configName and bindingElementType are required out arguments; their values are
                // not used here.
                contractGenerator.GenerateBinding(binding, out configName, out bindingElementType);
            }

            foreach (var contract in contracts)
            {
                contractGenerator.GenerateServiceContractType(contract);
            }

            foreach (var endpoint in endpoints)
            {
                ChannelEndpointElement channelEndpointElement;

                // channelEndpointElement is a required out argument whose value is not used here.
                contractGenerator.GenerateServiceEndpoint(endpoint, out channelEndpointElement);
            }

            // Check for non-fatal errors in code generation
            if (contractGenerator.Errors.Count != 0)
            {
                // Unlike importer errors, generator warnings are logged too: a warning goes out at
                // Error level and anything else at Critical, and none of them throws.
                contractGenerator.Errors.ToList().ForEach(error =>
                {
                    OperationProgressSourceLevels level = OperationProgressSourceLevels.Error;
                    if (!error.IsWarning)
                        level = OperationProgressSourceLevels.Critical;

                    progressInfo?.AddLog(level, error.Message);
                });
            }
        }

        /// <summary>
        /// True when any WSDL-dialect section declares a binding with an HttpBinding (HTTP
        /// GET/POST) extension; sections of other dialects are skipped. It is only called from
        /// inside ProcessMetadataDocument's metaDocs null check.
        /// </summary>
        private static bool ContainsHttpBindings(MetadataSet metadataCollection)
        {
            foreach (MetadataSection section in metadataCollection.MetadataSections)
            {
                if (!(section.Dialect == MetadataSection.ServiceDescriptionDialect))
                    continue;
                if (((ServiceDescription)section.Metadata).Bindings.Cast<System.Web.Services.Description.Binding>().Any(binding => binding.Extensions.OfType<HttpBinding>().Any()))
                    return true;
            }
            return false;
        }
        public static CodeCompileUnit ProcessMetadataDocument(WcfImportOptions options, IOperationProgressInfo progressInfo, MetadataSet metaDocs, IDictionary<string, string> namespaceMapping, CodeDomProvider codeDomProvider, out PortAddressLocation[] portAddresses, out Configuration configuration)
        {
            portAddresses = GetServicePorts(metaDocs);
            configuration = null;

            var compileUnit = new CodeCompileUnit();
            if (metaDocs != null)
            {
                var wsdlImporter = new WsdlImporter(metaDocs);
                // Tells the importer's fault handling to follow UseXmlSerializerForFaults.
                wsdlImporter.State.Add(typeof(System.ServiceModel.FaultImportOptions), new System.ServiceModel.FaultImportOptions
                {
                    UseMessageFormat = options.UseXmlSerializerForFaults
                });
                // Replaces an explicit DataContractSerializer choice with XmlSerializer when the
                // flag is set and HTTP GET/POST bindings are present; Auto is left as is. This
                // writes to the caller's options object, so the change persists after the call.
                if (options.UseXmlSerializerIfMetadataContainsWebHttpBinding &&
                    options.Serializer == WcfSerializerType.DataContractSerializer && ContainsHttpBindings(metaDocs))
                {
                    options.Serializer = WcfSerializerType.XmlSerializer;
                }
                // Must come before the import, because it fills the importer's State and removes
                // message contract importers.
                SerializerManager.ConfigureSerializers(options, codeDomProvider, compileUnit, wsdlImporter, namespaceMapping);

                // Two fresh GUIDs give a path to a config file that normally does not exist yet,
                // so the mapped configuration starts with only machine-level settings. The
                // generator then adds client sections to it; nothing here saves it to disk.
                var configFile = new FileInfo(String.Format(@"C:\{0:N}\{1:N}", Guid.NewGuid(), Guid.NewGuid()));
                Configuration machineConfiguration = ConfigurationManager.OpenMachineConfiguration();
                // ReSharper disable once UseObjectOrCollectionInitializer
                var fileMap = new ExeConfigurationFileMap();
                fileMap.ExeConfigFilename = configFile.FullName;
                fileMap.MachineConfigFilename = machineConfiguration.FilePath;
                Configuration clientConfiguration = ConfigurationManager.OpenMappedExeConfiguration(fileMap, ConfigurationUserLevel.None);


                // Generated contract types go into the same compileUnit the serializer importers
                // were given.
                var contractGenerator = new ServiceContractGenerator(compileUnit, clientConfiguration) { Options = options.ServiceContractGenerationOptions };

                if (namespaceMapping != null)
                {
                    foreach (var kvp in namespaceMapping)
                    {
                        // Maps XML namespaces to CLR namespaces for contract types, matching the
                        // mappings SerializerManager gave the data contract importer.
                        contractGenerator.NamespaceMappings.Add(kvp.Key, kvp.Value);
                    }
                }

                ImportServiceContracts(wsdlImporter, contractGenerator, progressInfo);

                // Assigned only after the import succeeds; if ImportServiceContracts throws,
                // configuration stays null.
                configuration = clientConfiguration;
            }

            return compileUnit;
        }
    }

    /// <summary>
    /// Immutable description of one WSDL port address: client kind, endpoint URL and the full WCF
    /// binding class name from GetBindingClass.
    /// </summary>
    public class PortAddressLocation
    {
        public string DefaultBinding { get; }
        public string Location { get; }
        public WebServiceClientType ClientType { get; }

        public PortAddressLocation(WebServiceClientType locationType, string location, string defaultBinding)
        {
            ClientType = locationType;
            Location = location;
            DefaultBinding = defaultBinding;
        }
    }

    /// <summary>
    /// Prepares a WsdlImporter's State and import extensions for the chosen serializer. State
    /// entries are added with Dictionary.Add, so calling this twice on the same importer throws on
    /// the duplicate keys.
    /// </summary>
    static class SerializerManager
    {
        public static void ConfigureSerializers(WcfImportOptions options, CodeDomProvider codeProvider, CodeCompileUnit codeCompileUnit, WsdlImporter importer, IDictionary<string, string> namespaceMapping)
        {
            AddStateForDataContractSerializerImport(options, importer, codeCompileUnit, codeProvider, namespaceMapping);
            // Data contract state is always added. XmlSerializer state is added for any serializer
            // other than DataContractSerializer, or whenever the HTTP-binding flag is set.
            if (options.Serializer != WcfSerializerType.DataContractSerializer || options.UseXmlSerializerIfMetadataContainsWebHttpBinding)
            {
                AddStateForXmlSerializerImport(importer, codeCompileUnit, codeProvider, namespaceMapping);
            }

            // Auto removes neither message contract importer, so both serializers stay available
            // to the import.
            switch (options.Serializer)
            {
                case WcfSerializerType.DataContractSerializer:
                    importer.WsdlImportExtensions.Remove<XmlSerializerMessageContractImporter>();
                    break;
                case WcfSerializerType.XmlSerializer:
                    importer.WsdlImportExtensions.Remove<DataContractSerializerMessageContractImporter>();
                    break;
            }

            // ReSharper disable once UseObjectOrCollectionInitializer
            var wrappedOptions = new WrappedOptions();
            wrappedOptions.WrappedFlag = options.Wrapped;
            // Passes options.Wrapped to the import extensions through State, under the
            // WrappedOptions key.
            importer.State.Add(typeof(WrappedOptions), wrappedOptions);
        }

        static System.Runtime.Serialization.XsdDataContractImporter CreateDataContractImporter(CodeCompileUnit codeCompileUnit, CodeDomProvider codeDomProvider, IEnumerable<KeyValuePair<string, string>> namespaceMapping)
        {
            var dataContractImporter = new System.Runtime.Serialization.XsdDataContractImporter(codeCompileUnit);
            // ReSharper disable once UseObjectOrCollectionInitializer
            var opt = new System.Runtime.Serialization.ImportOptions();
            opt.GenerateSerializable = true;
            opt.GenerateInternal = false;
            opt.ImportXmlType = false;
            opt.EnableDataBinding = false;
            opt.CodeProvider = codeDomProvider;
            if (namespaceMapping != null)
            {
                foreach (var kvp in namespaceMapping)
                {
                    opt.Namespaces.Add(kvp.Key, kvp.Value);
                }
            }
            dataContractImporter.Options = opt;
            return dataContractImporter;
        }

        private static void AddStateForDataContractSerializerImport(WcfImportOptions options, WsdlImporter importer, CodeCompileUnit codeCompileUnit, CodeDomProvider codeDomProvider, IEnumerable<KeyValuePair<string, string>> namespaceMapping)
        {
            var dataContractImporter = CreateDataContractImporter(codeCompileUnit, codeDomProvider, namespaceMapping);
            importer.State.Add(typeof(System.Runtime.Serialization.XsdDataContractImporter), dataContractImporter);
        }

        /// <summary>
        /// XmlSerializer types get properties and explicit member order, and the two schema
        /// importer extensions let DataSet schemas map to DataSet types. Only the "*" mapping entry
        /// is used, as the single CLR namespace; without it ClrNamespace ends up null.
        /// </summary>
        private static void AddStateForXmlSerializerImport(WsdlImporter importer, CodeCompileUnit codeCompileUnit, CodeDomProvider codeDomProvider, IDictionary<string, string> namespaceMapping)
        {
            var xmlSerializerImportOptions = new XmlSerializerImportOptions(codeCompileUnit);
            xmlSerializerImportOptions.WebReferenceOptions = new WebReferenceOptions();
            xmlSerializerImportOptions.WebReferenceOptions.CodeGenerationOptions = System.Xml.Serialization.CodeGenerationOptions.GenerateProperties | System.Xml.Serialization.CodeGenerationOptions.GenerateOrder;
            xmlSerializerImportOptions.WebReferenceOptions.SchemaImporterExtensions.Add(typeof(System.Data.Design.TypedDataSetSchemaImporterExtensionFx35).AssemblyQualifiedName);
            xmlSerializerImportOptions.WebReferenceOptions.SchemaImporterExtensions.Add(typeof(System.Data.DataSetSchemaImporterExtension).AssemblyQualifiedName);
            xmlSerializerImportOptions.CodeProvider = codeDomProvider;
            if (namespaceMapping != null)
            {
                string clrNamespace;
                namespaceMapping.TryGetValue("*", out clrNamespace);
                xmlSerializerImportOptions.ClrNamespace = clrNamespace;
            }
            importer.State.Add(typeof(XmlSerializerImportOptions), xmlSerializerImportOptions);
        }
    }
}
