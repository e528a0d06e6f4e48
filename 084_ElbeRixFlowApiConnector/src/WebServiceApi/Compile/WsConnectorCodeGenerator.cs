/*
 * Turns a web service's metadata into C# source and then into connector source files. Metadata
 * comes either from a local WSDL file or from a download whose binding depends on the URI scheme,
 * with two fallback clients if that fails. MetadataManager turns the metadata into a CodeDom unit,
 * which is rendered to a string. GenerateConnectorSource then uses the contract types exposed by
 * an IWsCompiler and renders one template per contract that has methods, reusing one parameter
 * dictionary. It returns the reference assemblies gathered across all files, deduplicated by
 * simple name, next to the file list.
 */
using System;
using System.CodeDom;
using System.CodeDom.Compiler;
using System.Collections;
using System.Collections.Generic;
using System.Configuration;
using System.IO;
using System.ComponentModel;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.ServiceModel.Description;
using System.ServiceModel.Channels;
using System.ServiceModel;
using System.Web.Services.Description;
using System.Xml.Serialization;
using ElbeRix.Cryptography;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Flow.ApiConnector.Compiler;
using ElbeRix.Flow.ApiConnector.WebServiceApi.CodeGen.Template;
using System.Xml;

namespace ElbeRix.Flow.ApiConnector.WebServiceApi.Compile
{
    internal class WsConnectorCodeGenerator
    {
        public const string HttpGetPortNameSuffix = "HttpGet";
        public const string HttpPostPortNameSuffix = "HttpPost";

        // This method write the source code to the string stream "code"
        #region Build Source Code, Compile Dll, Add Assembly

        protected static bool CompileUnitHasTypes(CodeCompileUnit codeCompileUnit)
        {
            // True as soon as any namespace holds at least one type; a unit with no namespaces
            // gives false.
            return codeCompileUnit.Namespaces.Cast<CodeNamespace>().Any(namespace2 => namespace2.Types.Count != 0);
        }

        protected static string GetCode(CodeDomProvider codeProvider, CodeCompileUnit codeCompileUnit, IOperationProgressInfo operationProgressInfo)
        {
            if (!CompileUnitHasTypes(codeCompileUnit))
            {
                // An empty unit is an error only when a progress sink is supplied; without one the
                // caller gets an empty string and must handle it.
                if (operationProgressInfo != null)
                {
                    throw (new Exception("WebService contains no types. Possible error causes:" + Environment.NewLine +
                        "- The WSDL contains external references which are not accessible." +
                        "- The URI is not accessible or incorrect." + Environment.NewLine
                        + Environment.NewLine +
                        "- The URI is a file which contains external references."));             
                }
                return String.Empty;
            }
            // "C" bracing puts each opening brace on its own line.
            CodeGeneratorOptions options = new CodeGeneratorOptions {BracingStyle = "C"};
            string code;
            using (TextWriter tw = new StringWriter())
            {
                codeProvider.GenerateCodeFromCompileUnit(codeCompileUnit, tw, options);
                tw.Flush();
                code = tw.ToString();
            }
            return code;
        }
        #endregion

        /// <summary>
        /// Returns the generated proxy source. The out values come from metadata processing, except
        /// serviceName, which is computed here.
        /// </summary>
        internal string DownloadWSDLAndGenerateSourceCode(string _namespace, Uri wsdlUri, ICredentials mexHttpCredentials,
                IOperationProgressInfo progressInfo, out PortAddressLocation[] portAddresses, out string serviceName, out Configuration configuration)
        {
            if (progressInfo != null)
            {
                progressInfo.AddLog(OperationProgressSourceLevels.Verbose, "Loading metadata from the address...");
            }

            MetadataSet metaDataSet;
            if (wsdlUri.IsFile)
            {
                // Only this one WSDL document goes into the set, and the references it contains
                // are not fetched, unlike the download path. The unescaped path turns %20 into a
                // space so the file can be opened.
                var metadataSection =
                    MetadataSection.CreateFromServiceDescription(System.Web.Services.Description.ServiceDescription.Read(wsdlUri.GetComponents(UriComponents.Path, UriFormat.Unescaped)));
                metaDataSet = new MetadataSet(new[] { metadataSection });
            }
            else
            {
                metaDataSet = DownloadMetadataSet(wsdlUri, mexHttpCredentials, null);
            }

            if (progressInfo != null)
            {
                progressInfo.AddLog(OperationProgressSourceLevels.Verbose, "Processing metadata...");
            }
            var code = GenerateCodeFromMetadataSet(_namespace, progressInfo, out portAddresses, metaDataSet, out configuration);
            // Uses the name of the first ServiceDescription section and falls back to "WebService"
            // when there is none or its Name is null.
            serviceName = metaDataSet.MetadataSections.Select(mds => mds.Metadata).OfType<System.Web.Services.Description.ServiceDescription>()
                .FirstOrDefault()?.Name ?? "WebService";
            return code;
        }

        /// <summary>
        /// The only caller passes null SOAP credentials, so just the HTTP credentials take effect.
        /// 52428800 bytes is 50 × 1024 × 1024 for every binding, and the reader quotas are set to
        /// their maximum so large WSDL and XSD sets are not rejected.
        /// </summary>
        private static MetadataSet DownloadMetadataSet(Uri wsdlUri, ICredentials httpCredentials, ClientCredentials soapCredentials)
        {
            System.ServiceModel.Channels.Binding binding;
            MetadataExchangeClientMode metadataExchangeClientMode;

            // net.tcp, net.pipe and net.msmq fetch through a MEX exchange over the matching
            // binding. Any other scheme, such as http or https, uses WSHttpBinding with an HTTP
            // GET request.
            if (wsdlUri.Scheme == "net.tcp")
            {
                binding = new NetTcpBinding(SecurityMode.None)
                {
                    MaxReceivedMessageSize = 52428800,
                    ReaderQuotas = XmlDictionaryReaderQuotas.Max
                };
                metadataExchangeClientMode = MetadataExchangeClientMode.MetadataExchange;
            }
            else if (wsdlUri.Scheme == "net.pipe")
            {
                binding = new NetNamedPipeBinding
                {
                    MaxReceivedMessageSize = 52428800,
                    ReaderQuotas = XmlDictionaryReaderQuotas.Max,
                };
                metadataExchangeClientMode = MetadataExchangeClientMode.MetadataExchange;
            }
            else if (wsdlUri.Scheme == "net.msmq")
            {
                binding = new NetMsmqBinding
                {
                    MaxReceivedMessageSize = 52428800,
                    ReaderQuotas = XmlDictionaryReaderQuotas.Max,
                };
                metadataExchangeClientMode = MetadataExchangeClientMode.MetadataExchange;
            }
            else
            {
                binding = new WSHttpBinding(SecurityMode.None)
                {
                    MaxReceivedMessageSize = 52428800,
                    ReaderQuotas = XmlDictionaryReaderQuotas.Max,
                };
                metadataExchangeClientMode = MetadataExchangeClientMode.HttpGet;
            }

            // With reference resolution on and no limit, imported WSDL and XSD documents are
            // followed and added to the returned set.
            var mexClient = new MetadataExchangeClient(binding)
            {
                ResolveMetadataReferences = true,
                MaximumResolvedReferences = int.MaxValue // we want to download the whole world      
            };

            // Credentials are assigned only when non-null, so the client keeps its defaults
            // otherwise.
            void ApplyCredentials()
            {
                if (soapCredentials != null)
                    mexClient.SoapCredentials = soapCredentials;

                if (httpCredentials != null)
                    mexClient.HttpCredentials = httpCredentials;
            }

            //Apply credentials
            ApplyCredentials();

            
            try
            {
                // First attempt, using the binding and quotas chosen above.
                return mexClient.GetMetadata(wsdlUri, metadataExchangeClientMode);
            }
            catch (Exception x) when (!(x is SocketException))
            {
                #region Try again to get meta data if first attempt went wrong
                try
                {
                    // A SocketException skips both retries and reaches the caller directly. Other
                    // failures retry with a MEX client built from the URI alone, which gets the
                    // default binding for the scheme and none of the quotas above.
                    var mexClient2 = new MetadataExchangeClient(wsdlUri, MetadataExchangeClientMode.MetadataExchange);
                    WsConnectorCodeGenerator.ApplyCredentials(mexClient2, httpCredentials, soapCredentials);
                    return mexClient2.GetMetadata();
                }
                catch
                {
                    // Last attempt over HTTP GET; any exception here goes to the caller.
                    var mexClientHttp = new MetadataExchangeClient(wsdlUri, MetadataExchangeClientMode.HttpGet);
                    WsConnectorCodeGenerator.ApplyCredentials(mexClientHttp, httpCredentials, soapCredentials);
                    return mexClientHttp.GetMetadata();
                }
                #endregion Try again to get meta data if first attempt went wrong
            }
        }

        private static void ApplyCredentials(MetadataExchangeClient mexClient, ICredentials httpCredentials, ClientCredentials soapCredentials)
        {
            if (soapCredentials != null)
                mexClient.SoapCredentials = soapCredentials;

            if (httpCredentials != null)
                mexClient.HttpCredentials = httpCredentials;
        }

        /// <summary>
        /// Channel-interface and typed-message contracts, unwrapped messages, and XmlSerializer for
        /// faults shape the generated proxy. The code provider is disposed after the code has been
        /// rendered.
        /// </summary>
        private string GenerateCodeFromMetadataSet(string _namespace, IOperationProgressInfo progressInfo, 
            out PortAddressLocation[] portAddresses, MetadataSet metaDataSet, out Configuration configuration)
        {
            var wcfOptions = new WcfImportOptions
            {
                Wrapped = false,
                UseXmlSerializerIfMetadataContainsWebHttpBinding = true,
                ServiceContractGenerationOptions = ServiceContractGenerationOptions.ChannelInterface |
                                                   ServiceContractGenerationOptions.TypedMessages,
                Serializer = WcfSerializerType.Auto,
                UseXmlSerializerForFaults = true
            };

            using (var codeProvider = CodeDomProvider.CreateProvider("CSharp"))
            {
                // A single "*" entry paired with the caller's namespace is passed as the namespace
                // map; portAddresses and configuration are filled by this call.
                var codeCompileUnit = MetadataManager.ProcessMetadataDocument(wcfOptions, progressInfo,
                    metaDataSet, new Dictionary<string, string> { { "*", _namespace } }, codeProvider, out portAddresses, out configuration);
                return GetCode(codeProvider, codeCompileUnit, progressInfo);
            }
        }

        /// <summary>
        /// Genereates connector code blocks based on the input parameters.
        /// Returns a list of tuples per source file that need to be compiled.
        /// Items1: Filename
        /// Item2: Code
        /// </summary>
        internal List<Tuple<string, string>> GenerateConnectorSource(string _namespace, IWsCompiler compiler, AssemblyName wsAssembly,
            PortAddressLocation[] portAddresses, IOperationProgressInfo progressInfo, string serviceName, ConnectorGenerationParameters generationParameters,
            out IEnumerable<AssemblyName> references)
        {
            // Appended to the file names so each contract gets its own: with an assembly name
            // "Ns.Conn", the files are Ns.Conn0.cs, Ns.Conn1.cs and so on.
            int fileNameCounter = 0;

            //Keeps track of the total set of "reference" assemblies needed to compile the generated source code files.
            List<AssemblyName> sourceFileReferences = new List<AssemblyName> { wsAssembly };

            List<Tuple<string, string>> result = new List<Tuple<string, string>>();

            Dictionary<string, object> parameters = new Dictionary<string, object> { { "Namespace", _namespace } };

            // Defaults come from the first port only; with null or no ports, the address is empty
            // and the binding is BasicHttpBinding.
            parameters.Add("DefaultAddress", portAddresses != null && portAddresses.Length > 0 ? portAddresses[0].Location : string.Empty);
            parameters.Add("ServiceName", serviceName);

            parameters.Add("DefaultBinding", portAddresses != null && portAddresses.Length > 0 ?
                portAddresses[0].DefaultBinding : "System.ServiceModel.BasicHttpBinding");

            //For each contract type to generate a separate source code file
            foreach(Type type in compiler.ContractTypes.Where(c=> c.GetMethods().Any()))
            {
                // The key is removed first because Dictionary.Add throws on a duplicate key, and
                // the dictionary is reused for every contract.
                if(parameters.ContainsKey("Contract"))
                    parameters.Remove("Contract");
                parameters.Add("Contract", type);

                progressInfo?
                    .AddLog(OperationProgressSourceLevels.Verbose, "Generating code for contract type: [" + type.Name + "]");

                // A new template for each contract, so errors and referenced assemblies from one
                // pass do not carry into the next.
                WcfConnectorTemplate sourceFileTemplate = new WcfConnectorTemplate();
                sourceFileTemplate.LoadParameters(parameters);
                var code = sourceFileTemplate.TransformText();

                //In case there are generator errors the generated code will cause compilation errors and therefore
                //we check for generator errors prior to attempting to compile the code.
                if(sourceFileTemplate.Errors != null && sourceFileTemplate.Errors.Count > 0)
                    throw new CompilationErrorException(new CompilationResults(sourceFileTemplate.Errors));

                //Keeps collection of reference assemblies for the compilatils
                sourceFileTemplate.ReferencedAssemblies.ToList().ForEach(reference =>
                {
                    // A reference is added only when no entry has the same simple Name, with a
                    // case-sensitive match. The list starts with wsAssembly, so later references
                    // with that name are skipped.
                    if(sourceFileReferences.Find(assemblyName => assemblyName.Name.Equals(reference.Name))
                        == null)
                        sourceFileReferences.Add(reference);
                });

                // The post-increment uses the counter before raising it, so the first file ends in
                // 0.
                result.Add(new Tuple<string, string>(
                    CSharpCompiler.GetAssemblyName(_namespace, generationParameters.Version).Name + fileNameCounter++ + ".cs", code));
            }
            // Exposed as an IEnumerable over the same list that was built across all contracts.
            references = sourceFileReferences;
            return result;
        }
    }
}
