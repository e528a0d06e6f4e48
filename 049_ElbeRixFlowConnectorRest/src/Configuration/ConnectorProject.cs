/*
 * Holds a REST connector's configuration: operations, containers, models, parameters, outputs,
 * headers and authorization schemes. It saves this as DataContract XML that is gzip-compressed and
 * base64-encoded, and loads it back the same way, sending 1.0-namespace input through
 * ProjectUpgrader first. The OpenAPI import methods fill the same shared collections.
 * ImportOperationsFromOpenApi finds shared parameters and outputs by their document keys, so
 * ImportParametersFromOpenApi and ImportOutputsFromOpenApi must have run on the same document
 * before it. The header properties create empty header objects on demand, except while
 * isSerializing is set between the OnSerializing and OnSerialized callbacks, when empty header
 * groups are set to null before they are written.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.IO;
using System.IO.Compression;
using System.Linq;
using System.Runtime.Serialization;
using System.Xml;
using System.Xml.Linq;
using NJsonSchema;
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.Contracts.GeneratorService;
using ElbeRix.Flow.ApiConnector.WebServiceApi.WcfRuntime;
using ElbeRix.Flow.Connector.Rest.Configuration.Headers;
using ElbeRix.Flow.Connector.Rest.Configuration.Legacy;
using ElbeRix.Flow.Connector.TaskAuthorization;
using ElbeRix.Framework.Diagnostic;
using NSwag;

namespace ElbeRix.Flow.Connector.Rest.Configuration
{
    /// <summary>
    /// IsReference makes the serializer write each shared object once and restore the references on
    /// read. An entry of Parameters or Outputs that an operation also lists therefore comes back as
    /// the same instance. The KnownType entries let the serializer handle the concrete header and
    /// authorization classes stored behind the interface-typed AuthorizationSchemes list and the
    /// header properties.
    /// </summary>
    [DataContract(Namespace = "http://connectors.example/connector/rest/1.1", IsReference = true)]
    [KnownType(typeof(GeneralHeaders))]
    [KnownType(typeof(RequestHeaders))]
    [KnownType(typeof(EntityHeaders))]
    [KnownType(typeof(ResponseHeaders))]
    [KnownType(typeof(ApiKeyAuthorizationDefinition))]
    [KnownType(typeof(RestApiKeyAuthorizationDefinition))]
    [KnownType(typeof(BasicAuthorizationDefinition))]
    [KnownType(typeof(OAuth2AuthorizationDefinition))]
    public class ConnectorProject : IContainer, IHttpHeaders, IExtensibleDataObject
    {
        /// <summary>
        /// A static slot shared by the whole process; nothing in this class reads or writes it.
        /// </summary>
        public static ConnectorProject CurrentProject { get; set; }

        /// <summary>
        /// The initializer runs only on normal construction. DataContractSerializer creates
        /// instances without running initializers or constructors, so a document lacking this
        /// element loads with null here, not the default.
        /// </summary>
        [DataMember]
        [Category("General")]
        [DisplayName("Connector name")]
        public string ConnectorName { get; set; } = "DefaultConnectorName";
        [DataMember]
        [Category("General")]
        [DisplayName("Connector description")]
        public string ConnectorDescription { get; set; } = "";

        [DataMember]
        [Category("General")]
        [DisplayName("Connector version")]
        public string Version { get; set; } = "1.0";

        [DataMember]
        [Category("General")]
        [DisplayName("Base path")]
        public string BasePath { get; set; }

        [DataMember]
        [Category("Containers")]
        public List<OperationContainer> Containers { get; set; }
        [DataMember]
        [Category("Operations")]
        public List<Operation> Operations { get; set; }

        public const string BaseNamespace = "ElbeRix.Connector.Generated.Rest";

        public const string ModelNamespace = "ElbeRix.Connector.Generated.Rest.Model";

        /// <summary>
        /// Reading a blank id (null, empty or whitespace) stores and returns
        /// "RestServiceConnector". The getter never yields blank text, and the serializer, which
        /// reads through the getter, writes that default too.
        /// </summary>
        [DataMember]
        public string ConnectorId
        {
            get
            {
                if (string.IsNullOrWhiteSpace(id))
                    id = "RestServiceConnector";
                return id;
            }
            set { id = value; }
        }

        private string id;
        /// <summary>
        /// True only between OnSerializing and OnSerialized. While it is set, the header getters
        /// return their fields as they are instead of creating empty groups, so the nulls that
        /// OnSerializing assigns reach the serializer.
        /// </summary>
        private bool isSerializing;
        private ResponseHeaders responseHeaders;
        private GeneralHeaders generalHeaders;
        private EntityHeaders entityHeaders;
        private RequestHeaders requestHeaders;
        /// <summary>
        /// The C# provider is created on the first IsValidIdentifier call and reused for every
        /// later check.
        /// </summary>
        private static System.CodeDom.Compiler.CodeDomProvider codeDomProvider;

        [DataMember]
        public List<Model> Models { get; set; }
        [DataMember]
        public List<EnumModel> EnumModels { get; set; }

        /// <summary>
        /// This list is interface-typed; the KnownType attributes above cover the concrete classes
        /// the import adds. ImportSecuritySchemesFromOpenApi keeps names distinct on import, and
        /// ImportOperationsFromOpenApi attaches schemes to operations by name.
        /// </summary>
        [DataMember]
        public List<IAuthorizationDefinition> AuthorizationSchemes { get; set; }

        /// <summary>
        /// Shared parameters, keyed by their OpenAPI document key or by an alternate key when that
        /// key was taken. HandleParameters adds these same objects to an operation's input when the
        /// operation references them.
        /// </summary>
        [DataMember]
        public Dictionary<string, Parameter> Parameters { get; set; }
        /// <summary>
        /// Shared outputs, keyed by the document's response key or by an alternate key.
        /// ImportOperationsFromOpenApi reuses these objects for operations whose responses point at
        /// a shared document response.
        /// </summary>
        [DataMember]
        public Dictionary<string, OutputParameter> Outputs { get; set; }
        
        [DataMember]
        [DisplayName("Xml serialization options")]
        [Category("Advanced")]
        public XmlSerializationOptions XmlOptions { get; set; }
        /// <summary>
        /// This property has no DataMember attribute. ToBase64String does not write it, and a
        /// project read by FromBase64String has it null.
        /// </summary>
        internal string AuthorId { get; set; }

        /// <summary>
        /// Decodes the base64 text, gunzips the whole payload to a string and parses it once to
        /// inspect the root element's namespace. Invalid base64 throws FormatException from
        /// Convert.FromBase64String before any stream is opened.
        /// </summary>
        public static ConnectorProject FromBase64String(string b64String, IApiConnectorServiceFactory serviceFactory, IOperationProgressInfo operationProgressInfoOrNull = null)
        {
            using var inStream = new MemoryStream(Convert.FromBase64String(b64String));
            using var gzStream = new GZipStream(inStream, CompressionMode.Decompress);
            var doc = XDocument.Parse(new StreamReader(gzStream).ReadToEnd());
            var ns = doc.Root.Name.Namespace;

            //Try to handle legacy connectors
            if (ns != "http://connectors.example/connector/rest/1.1" && ns.ToString().EndsWith("1.0"))
            {
                ConnectorProject project = null;
                if (operationProgressInfoOrNull != null)
                {
                    // With a progress sink, the upgrade runs inside its Run call and logs first.
                    // The lambda captures project, so the value returned is whatever the lambda
                    // had assigned by the time Run returned.
                    operationProgressInfoOrNull.Run(() =>
                    {
                        operationProgressInfoOrNull.AddLog(OperationProgressSourceLevels.LogAlways,
                            "Upgrading project...");
                        project = ProjectUpgrader.UpgradeTo1_1(b64String,
                            serviceFactory.GetCompilerService(), operationProgressInfoOrNull);
                        return null;
                    }, null, null, true, true);
                    return project;
                }

                // Without a progress sink, the upgrade is called directly with the same null
                // argument.
                return ProjectUpgrader.UpgradeTo1_1(b64String, serviceFactory.GetCompilerService(), operationProgressInfoOrNull);
            }
            //End Legacy handling

            var xmlReader = XmlReader.Create(new StringReader(doc.ToString()));
            var serializer = new DataContractSerializer(typeof(ConnectorProject));
            return serializer.ReadObject(xmlReader) as ConnectorProject;
        }

        /// <summary>
        /// Uses the same decode, namespace test and deserialization as the public overload. It
        /// upgrades through the supplied generator service client, which may be null, and never
        /// reports progress.
        /// </summary>
        internal static ConnectorProject FromBase64String(string b64String,
            IWcfClient<IConnectorGeneratorService> actualGeneratorServiceOrNull)
        {
            using var inStream = new MemoryStream(Convert.FromBase64String(b64String));
            using var gzStream = new GZipStream(inStream, CompressionMode.Decompress);
            var doc = XDocument.Parse(new StreamReader(gzStream).ReadToEnd());
            var ns = doc.Root.Name.Namespace;
            //Try to handle legacy connectors
            if (ns != "http://connectors.example/connector/rest/1.1" && ns.ToString().EndsWith("1.0"))
            {
                return ProjectUpgrader.UpgradeTo1_1(b64String, actualGeneratorServiceOrNull,
                    null);
            }
            //End Legacy handling
            var xmlReader = XmlReader.Create(new StringReader(doc.ToString()));
            var serializer = new DataContractSerializer(typeof(ConnectorProject));
            return serializer.ReadObject(xmlReader) as ConnectorProject;

        }

        /// <returns>All operations in this and all child containers</returns>
        internal List<Operation> GetAllOperations()
        {
            // Root-level operations come first, followed by each top-level container's result in
            // Containers order. The loop needs Operations and Containers to be non-null, which the
            // constructor provides for new projects.
            var result = new List<Operation>();
            result.AddRange(Operations);
            foreach (var container in Containers)
            {
                result.AddRange(container.GetAllOperations());
            }

            return result;

        }
        /// <returns>All containers in this and all child containers</returns>
        internal List<OperationContainer> GetAllContainers()
        {
            // The top-level containers come first, followed by what each of them returns from its
            // own GetAllContainers, in the same order.
            var result = new List<OperationContainer>();
            result.AddRange(Containers);
            foreach (var container in Containers)
            {
                result.AddRange(container.GetAllContainers());
            }

            return result;
        }

        /// <summary>
        /// This is the inverse of FromBase64String for the current format: DataContract XML,
        /// gzip-compressed, then base64-encoded. Serialization triggers OnSerializing, which may
        /// set empty header groups on this instance to null.
        /// </summary>
        public string ToBase64String()
        {
            //Write objects to base64 string
            using var outms = new MemoryStream();
            // The gzip stream must be disposed before ToArray so its final compressed block is
            // flushed into outms. ToArray still works on the closed MemoryStream.
            using (var gzip = new GZipStream(outms, CompressionMode.Compress))
            {
                var serializer = new DataContractSerializer(typeof(ConnectorProject));
                serializer.WriteObject(gzip, this);
            }
            return Convert.ToBase64String(outms.ToArray());
        }

        [DataMember]
        [DisplayName("General headers")]
        [Category("Standard headers")]
        public GeneralHeaders GeneralHeaders
        {
            get
            {
                // An empty group is created on demand, so readers outside serialization never see
                // null. While isSerializing is set, the null that OnSerializing assigned is
                // returned unchanged. After serialization, the next read creates a new empty group
                // in place of the one that was set to null.
                if (generalHeaders == null && !isSerializing)
                {
                    generalHeaders = new GeneralHeaders();
                }

                return generalHeaders;
            }
            set { generalHeaders = value; }
        }

        [DataMember]
        [DisplayName("Request headers")]
        [Category("Standard headers")]
        public RequestHeaders RequestHeaders
        {
            get
            {
                // Same on-demand creation and serialization exception as GeneralHeaders.
                if (requestHeaders == null && !isSerializing)
                {
                    requestHeaders = new RequestHeaders();
                }

                return requestHeaders;
            }
            set { requestHeaders = value; }
        }

        [DataMember]
        [DisplayName("Entity headers")]
        [Category("Standard headers")]
        public EntityHeaders EntityHeaders
        {
            get
            {
                // Same on-demand creation and serialization exception as GeneralHeaders.
                if (entityHeaders == null && !isSerializing)
                {
                    entityHeaders = new EntityHeaders();
                }

                return entityHeaders;
            }
            set { entityHeaders = value; }
        }

        [DataMember]
        [DisplayName("Response headers")]
        [Category("Standard headers")]
        public ResponseHeaders ResponseHeaders
        {
            get
            {
                // Same on-demand creation and serialization exception as GeneralHeaders.
                if (responseHeaders == null && !isSerializing)
                {
                    responseHeaders = new ResponseHeaders();
                }

                return responseHeaders;
            }
            set { responseHeaders = value; }
        }

        /// <summary>
        /// Lists the top-level containers followed by the root-level operations, both as
        /// IHttpHeaders. Union also drops entries that compare equal. A new list is built on every
        /// read, so adding to it does not change the project.
        /// </summary>
        public List<IHttpHeaders> Children => Containers.Union(Operations.OfType<IHttpHeaders>()).ToList();

        [DataMember]
        public List<ModelTransform> ModelTransforms
        {
            // The list is created on first read, which also covers instances the serializer made
            // without running the constructor.
            get => modelsTransforms ?? (modelsTransforms = new List<ModelTransform>());
            set => modelsTransforms = value;
        }

        [DataMember]
        public string TransformUsings
        {
            get
            {
                // A blank value is replaced by the default block of using directives and stored.
                // The getter therefore never returns blank text, and the serializer writes the
                // default too.
                if (string.IsNullOrWhiteSpace(transformUsings))
                    transformUsings =
                        "using System;\r\nusing System.IO;\r\nusing System.Linq;\r\nusing System.Reflection;\r\nusing System.ComponentModel;\r\nusing System.Collections.Generic;\r\nusing System.Text;\r\nusing System.Web;\r\n";
                return transformUsings;
            }
            set => transformUsings = value;
        }

        [DataMember]
        public List<Category> Categories
        {
            // Created on first read, like ModelTransforms, so it is never null when read.
            get => categories ?? (categories = new List<Category>());
            set => categories = value;
        }

        private List<ModelTransform> modelsTransforms;
        private string transformUsings;
        private List<Category> categories;

        [DataMember]
        [DisplayName("Error handling")]
        [Category("Advanced")]
        public ErrorHandlingSettings ErrorHandlingSettings { get; set; }

        /// <summary>
        /// Runs only for projects created in code, because DataContractSerializer skips it. This is
        /// why several getters fill in defaults on demand and OnDeserialized restores XmlOptions.
        /// </summary>
        public ConnectorProject()
        {
            Containers = new List<OperationContainer>();
            Operations = new List<Operation>();
            Models = new List<Model>();
            EnumModels = new List<EnumModel>();
            GeneralHeaders = new GeneralHeaders();
            EntityHeaders = new EntityHeaders();
            RequestHeaders = new RequestHeaders();
            ResponseHeaders = new ResponseHeaders();
            AuthorizationSchemes = new List<IAuthorizationDefinition>();
            Parameters = new Dictionary<string, Parameter>();
            Outputs = new Dictionary<string, OutputParameter>();
            ModelTransforms = new List<ModelTransform>();
            BasePath = string.Empty;
            // New projects default to the DataContract serializer for XML. OnDeserialized applies
            // the same default to loaded projects that have no XmlOptions.
            XmlOptions = new XmlSerializationOptions
            {
                Serializer = XmlSerializer.DataContractSerializer
            };
        }

        [OnSerializing]
        private void OnSerializing(StreamingContext context)
        {
            // The flag is set before the checks below so their getter calls don't recreate groups.
            // The nulls then stay in place while the serializer reads the properties.
            isSerializing = true;
            // A group is set to null only when every collection checked for it is empty. Response
            // headers are checked for output requests and values; general headers are also checked
            // for input requests; entity and request headers are checked for input requests and
            // values. Example: response headers with one value set are kept, but with all three
            // collections empty they are set to null.
            if (ResponseHeaders != null && !ResponseHeaders.RequestedToBeIncludedInOutput.Any() &&
                !ResponseHeaders.HasValue.Any())
            {
                ResponseHeaders = null;
            }

            if (GeneralHeaders != null && !GeneralHeaders.RequestedToBeIncludedInOutput.Any() &&
                !GeneralHeaders.RequestedToBeIncludedInInput.Any() && !GeneralHeaders.HasValue.Any())
            {
                GeneralHeaders = null;
            }

            if (EntityHeaders != null && !EntityHeaders.RequestedToBeIncludedInInput.Any() &&
                !EntityHeaders.HasValue.Any())
            {
                EntityHeaders = null;
            }

            if (RequestHeaders != null && !RequestHeaders.RequestedToBeIncludedInInput.Any() &&
                !RequestHeaders.HasValue.Any())
            {
                RequestHeaders = null;
            }
            
        }

        [OnSerialized]
        internal void OnSerialized(StreamingContext context)
        {
            // Clears the flag so the header getters go back to creating empty groups on demand.
            isSerializing = false;
        }

        [OnDeserialized]
        internal void OnDeserialized(StreamingContext context)
        {
            // A document without an XmlOptions element would otherwise leave it null, since
            // deserialization does not run the constructor.
            if (XmlOptions == null)
                XmlOptions = new XmlSerializationOptions
                {
                    Serializer = XmlSerializer.DataContractSerializer
                };
        }

        /// <summary>
        /// Delegates to the C# CodeDom provider, which rejects text that starts with a digit and C#
        /// keywords such as "class".
        /// </summary>
        internal static bool IsValidIdentifier(string id)
        {
            if (codeDomProvider == null)
                codeDomProvider = System.CodeDom.Compiler.CodeDomProvider.CreateProvider("C#");
            return codeDomProvider.IsValidIdentifier(id);
        }

        /// <summary>
        /// Valid input is returned unchanged. Otherwise each run of characters other than ASCII
        /// letters, digits and underscore becomes a single underscore, and characters outside the
        /// listed Unicode identifier categories are then removed. An underscore is prefixed if the
        /// result is still invalid. Examples: "my-op id" becomes "my_op_id"; "1abc" passes the
        /// replacements unchanged but starts with a digit, so it becomes "_1abc"; "class" becomes
        /// "_class".
        /// </summary>
        internal static string GetValidIdentifier(string id)
        {
            if (!IsValidIdentifier(id))
            {
                id = System.Text.RegularExpressions.Regex.Replace(id, "[^0-9a-zA-Z_]+", "_");
                id = System.Text.RegularExpressions.Regex.Replace(id,
                    @"[^\p{Ll}\p{Lu}\p{Lt}\p{Lo}\p{Nd}\p{Nl}\p{Mn}\p{Mc}\p{Cf}\p{Pc}\p{Lm}]", "");
                if (!IsValidIdentifier(id))
                    id = "_" + id;
            }

            return id;
        }

        /// <summary>
        /// Adds the models resolved from an OpenAPI document. Enumeration schemas become
        /// EnumModels, and every other schema is resolved and appended to Models. currentModelNames
        /// is a snapshot of Models taken before the loop, so clashes are checked only against
        /// models that existed before this call. A replacement name, however, is chosen against
        /// every name now in Models.
        /// </summary>
        internal void ImportModelsFromOpenApi(List<ResolvedModelAndSchema> definedModels, IOperationProgressInfo operationProgressInfo = null)
        {

            var currentModelNames = new List<Model>();
            currentModelNames.AddRange(Models);
            foreach (var definedModel in definedModels)
            {
                if (definedModel.Schema.IsEnumeration)
                {
                    var enumValues = definedModel.Schema.Enumeration.Select(em => em.ToString()).ToList();
                    // A match needs the same members in the same order, compared as ToString text.
                    // ["a","b"] reuses an enum with ["a","b"] but not one with ["b","a"].
                    var enumModel = EnumModels.FirstOrDefault(em => em.EnumMembers.SequenceEqual(enumValues));
                    if (enumModel == null)
                    {
                        // The name starts from the schema id plus "Enum" and goes through
                        // GetNextAnonymousModelName with the existing enum names.
                        enumModel = new EnumModel
                        {
                            EnumMembers = enumValues,
                            Name = Model.GetNextAnonymousModelName(EnumModels.Select(s => s.Name),
                                definedModel.Schema.Id + "Enum")
                        };
                        EnumModels.Add(enumModel);
                    }
                }
                else
                {
                    // ResolveModel gets all defined models and the current EnumModels, including
                    // any enum added earlier in this loop, before Model is read below.
                    definedModel.ResolveModel(definedModels, EnumModels);
                    // When the name clashes with a model that existed before the call, the
                    // incoming model is renamed. A warning is logged only when a progress sink is
                    // given, and the model is still added unless the Contains check below finds
                    // it.
                    if (currentModelNames.Any(m => m.Name == definedModel.Model.Name))
                    {
                        var duplicateModelwarning = $"Project already contained model '{definedModel.Model.Name}', ";

                        definedModel.Model.Name = Model.GetNextAnonymousModelName(Models.Select(m => m.Name), definedModel.Model.Name);
                        if (operationProgressInfo != null)
                        {
                            operationProgressInfo.AddLog(OperationProgressSourceLevels.Warning,
                                $"{duplicateModelwarning} a new model with name {definedModel.Model.Name}was added, very unlikely that any operation references this new model.");
                        }
                    }
                    // Contains uses the list's equality for Model and runs after any rename. A
                    // match is logged and skipped so the same model isn't added twice.
                    if (currentModelNames.Contains(definedModel.Model))
                    {
                        if (operationProgressInfo != null)
                        {
                            operationProgressInfo.AddLog(OperationProgressSourceLevels.LogAlways,
                                $"Project already contained model '{definedModel.Model.Name}', no duplicate model was added");
                        }
                        continue;
                    }
                    Models.Add(definedModel.Model);
                    
                }
            }
        }

        /// <summary>
        /// Builds one Operation per document operation. It copies identity, path, method and
        /// content type, adds parameters and outputs, attaches authorization schemes matched by
        /// name, then files the operation under the container named by its first tag or at project
        /// level. Schemes attach only if ImportSecuritySchemesFromOpenApi has already filled
        /// AuthorizationSchemes, because requirement names with no scheme are skipped.
        /// </summary>
        internal void ImportOperationsFromOpenApi(OpenApiDocument swaggerDocument, List<ResolvedModelAndSchema> definedModels, IOperationProgressInfo operationProgressInfo)
        {
            int operationCount = 0;
            foreach (var apiOperation in swaggerDocument.Operations)
            {
                // The operation is created with this project as owner and no container; Container
                // is set later only when the operation is filed under a tag. The HTTP method is
                // upper-cased, so "post" becomes "POST", and the display name falls back to the
                // operation id when there is no summary.
                var operation = new Operation(this, null)
                {
                    Id = apiOperation.Operation.OperationId,
                    DisplayName = apiOperation.Operation.Summary ?? apiOperation.Operation.OperationId,
                    Resource = apiOperation.Path,
                    Description = apiOperation.Operation.Description,
                    HttpMethod = apiOperation.Method.ToUpper()
                };
                operation.EnsureIdIsValid();
                // The counter advances only for operations still without a display name. The first
                // such operation becomes "Operation 1" and the next "Operation 2", wherever they
                // sit in the document.
                if (string.IsNullOrWhiteSpace(operation.DisplayName))
                    operation.DisplayName = "Operation " + ++operationCount;
                // The content type starts as the first Consumes entry, or empty text if there is
                // none, with Consumes as the allowed values. The first request-body content key
                // then replaces that value when the body lists any. Example: Consumes
                // ["application/xml"] with body keys ["application/json"] gives
                // "application/json".
                operation.EntityHeaders.ContentType.Value = apiOperation.Operation.Consumes?.FirstOrDefault() ??
                                                            string.Empty;
                operation.EntityHeaders.ContentType.ValueRestrictions = apiOperation.Operation.Consumes;
                if (apiOperation.Operation?.RequestBody?.Content?.Keys?.Any() == true)
                {
                    operation.EntityHeaders.ContentType.Value = apiOperation.Operation?.RequestBody?.Content?.Keys?.FirstOrDefault();
                }
                // Referenced parameters are added only when found in Parameters by their document
                // key, so ImportParametersFromOpenApi has to run before this.
                HandleParameters(operation, apiOperation.Operation, swaggerDocument, definedModels);

                operation.RefreshPathParameters();

                if (apiOperation.Operation.ActualResponses.Any())
                {
                    foreach (var response in apiOperation.Operation.ActualResponses)
                    {
                        // Responses are matched to shared document responses by identity: a
                        // response that references a shared one resolves to that same object. A
                        // shared response reuses the output already imported into Outputs under
                        // the same key, so ImportOutputsFromOpenApi must run first.
                        var outputWithResponse =
                            swaggerDocument.Responses.FirstOrDefault(d => d.Value == response.Value);

                        // When a response's shared key is not in Outputs, the response falls
                        // through and a fresh output is built for this operation alone.
                        if (outputWithResponse.Key != null && Outputs.ContainsKey(outputWithResponse.Key))
                        {
                            operation.Output.OutputParameters.Add(Outputs[outputWithResponse.Key]);
                            continue;
                        }

                        // The status comes from the response key: "404" gives 404, while a key
                        // that isn't an integer, such as "default", gives -1.
                        var statusCode = int.TryParse(response.Key, out var r) ? r : -1;
                        var outputParameter = OutputParameter.FromSwaggerResponse(response.Value, statusCode,
                            definedModels, this);
                        operation.Output.OutputParameters.Add(outputParameter);
                    }
                }
                else
                {
                    // An operation without responses still gets one placeholder output: status
                    // 200, type None, named "No output".
                    operation.Output.OutputParameters.Add(new OutputParameter
                    {
                        HttpStatusCode = 200,
                        OutputParameterType = OutputParameterType.None,
                        Name = "No output"
                    });
                }

                // Each security requirement maps scheme names to scope lists. A name with no
                // scheme of that name in AuthorizationSchemes is skipped.
                if (apiOperation.Operation.Security != null)
                {
                    foreach (var configuration in apiOperation.Operation.Security)
                    {
                        foreach (var requirement in configuration)
                        {
                            var securityScheme =
                                operation.RestProject.AuthorizationSchemes.FirstOrDefault(req =>
                                    req.Name == requirement.Key);
                            if (securityScheme != null)
                            {
                                // OAuth2 schemes get only the scopes the requirement names.
                                // Example: scheme scopes read, write and admin with a requirement
                                // listing ["read"] attach just read. Other scheme kinds get a
                                // plain configuration without scopes.
                                if (securityScheme is OAuth2AuthorizationDefinition oauthSecurityScheme)
                                {
                                    var restOperationSecurityConfiguration =
                                        new OAuthOperationSecurityConfiguration
                                        {
                                            OperationSecurityDefinition = securityScheme
                                        };

                                    foreach (var scope in oauthSecurityScheme.Scopes.Where(s =>
                                        requirement.Value.Any(s1 => s1 == s.Name)))
                                    {
                                        restOperationSecurityConfiguration.ApplicableScopes.Add(scope);
                                    }

                                    operation.AuthorizationConfigurations.Add(restOperationSecurityConfiguration);
                                    continue;
                                }

                                operation.AuthorizationConfigurations.Add(new OperationSecurityConfiguration
                                { OperationSecurityDefinition = securityScheme });
                            }
                        }
                    }
                }

                // Only the first tag counts. The operation is filed in the top-level container of
                // that name, which is created if missing, with the tag's document description or
                // empty text. Operations without tags stay at project level.
                if (apiOperation.Operation.Tags != null && apiOperation.Operation.Tags.Any())
                {
                    var operationTag = apiOperation.Operation.Tags.FirstOrDefault();
                    var container = Containers.FirstOrDefault(c => c.Name == operationTag);
                    if (container == null)
                    {
                        var tag = swaggerDocument.Tags.FirstOrDefault(t => t.Name == operationTag);
                        container = new OperationContainer(this, null)
                        { Name = operationTag, Description = tag?.Description ?? string.Empty };
                        Containers.Add(container);
                    }

                    //Import will never reach here since operations will always have different ids
                    if (container.Operations.Contains(operation))
                    {
                        operationProgressInfo.AddLog(OperationProgressSourceLevels.LogAlways,
                            $"Container '{container.Name}' already contains the operation '{operation.DisplayName}'. Not added.");
                    }
                    else
                    {
                        // The Container link is set before the id check. An id clash is checked
                        // only among this container's operations, and on a clash the Guid's 32 hex
                        // digits in "N" format are appended to the id.
                        operation.Container = container;
                        if (operation.Container.Operations.FirstOrDefault(op => op.Id == operation.Id) != null)
                        {
                            operation.Id += Guid.NewGuid().ToString("N");
                        }
                        container.Operations.Add(operation);
                    }
                }
                else
                {
                    //Import will never reach here since operations will always have different ids

                    if (Operations.Contains(operation))
                    {
                        operationProgressInfo.AddLog(OperationProgressSourceLevels.LogAlways,
                            $"Project already contains the operation '{operation.DisplayName}'. Not added.");
                    }
                    else
                    {
                        // An id clash here is checked only among root-level operations, and
                        // resolved the same way by appending a Guid in "N" format.
                        if (Operations.FirstOrDefault(op => op.Id == operation.Id) != null)
                        {
                            operation.Id += Guid.NewGuid().ToString("N");
                        }

                        Operations.Add(operation);
                    }
                }
            }
        }

        /// <summary>
        /// Turns each OpenAPI parameter of one operation into an input parameter, in document
        /// order. References resolve to shared entries in Parameters, headers and bodies get their
        /// own types, and form, query and path parameters share one copy routine.
        /// </summary>
        private void HandleParameters(Operation operation, OpenApiOperation swaggerOperation,
            OpenApiDocument swaggerDocument, List<ResolvedModelAndSchema> definedModels)
        {
            foreach (var parameter in swaggerOperation.Parameters)
            {
                if (parameter.Reference != null)
                {
                    // A reference is matched by identity against the document's shared parameters
                    // and then looked up in Parameters by that document key. If either step finds
                    // nothing, the parameter is left out of the operation.
                    var pathParamReference = swaggerDocument.Parameters.FirstOrDefault(d =>
                        d.Value == parameter.Reference);
                    if (pathParamReference.Key != null && Parameters.ContainsKey(pathParamReference.Key))
                    {
                        operation.Input.AllParameters.Add(Parameters[pathParamReference.Key]);
                    }
                }
                else if (parameter.Kind == OpenApiParameterKind.Header)
                {
                    // A header takes its description as display name when there is one, and the
                    // document default as value, or empty text when there is none. It is marked
                    // AllowOverride and not Inherited.
                    operation.Input.AllParameters.Add(new Header
                    {
                        Name = parameter.Name,
                        DisplayName = parameter.Description ?? parameter.Name,
                        Value = parameter.Default?.ToString() ?? string.Empty,
                        AllowOverride = true,
                        Inherited = false,
                        ParameterType = (ParameterType)parameter.Type,
                        ParameterFormat = parameter.Format,
                        IsMandatory = parameter.IsRequired,
                        IsArray = parameter.IsArray
                    });
                }
                else if (parameter.Kind == OpenApiParameterKind.Body)
                {
                    // Missing length and range limits become 0, enum values are stored as their
                    // ToString text, and the body is given the operation's ContentType header.
                    var bodyParameter = new BodyParameter
                    {
                        Name = parameter.Name,
                        DisplayName = parameter.Name,
                        Description = parameter.Description,
                        ParameterType = (ParameterType)parameter.Type,
                        ParameterFormat = parameter.Format,
                        IsMandatory = parameter.IsRequired,
                        IsArray = parameter.IsArray,
                        CollectionFormat = (ParameterCollectionFormat)parameter.CollectionFormat,
                        MaxLength = parameter.MaxLength ?? 0,
                        MinLength = parameter.MinLength ?? 0,
                        Maximum = parameter.Maximum ?? 0,
                        Minimum = parameter.Minimum ?? 0,
                        IsExclusiveMaximum = parameter.IsExclusiveMaximum,
                        IsExclusiveMinimum = parameter.IsExclusiveMinimum,
                        Pattern = parameter.Pattern,
                        UniqueItems = parameter.UniqueItems,
                        MaxItems = parameter.MaxItems,
                        MinItems = parameter.MinItems,
                        EnumMembers = parameter.Enumeration.Select(s => s.ToString()).ToArray(),
                        ContentType = operation.EntityHeaders.ContentType
                    };
                    // When the parameter itself has type None, the schema decides: a schema typed
                    // None makes it Object, and any other schema type is cast over.
                    if (bodyParameter.ParameterType == ParameterType.None &&
                        parameter.ActualSchema != null)
                        bodyParameter.ParameterType = parameter.ActualSchema.Type == JsonObjectType.None
                            ? ParameterType.Object
                            : (ParameterType)parameter.ActualSchema.Type;
                    // Array bodies get an item chain from the schema's item. Every level of that
                    // chain is marked CanBeModel by following Item links until null, so an array
                    // of arrays of objects marks both item levels.
                    if (parameter.ActualSchema.IsArray)
                    {
                        bodyParameter.Item = ParameterItem.FromJsonSchema(parameter.ActualSchema.Item,
                            definedModels, this);
                        var childItem = bodyParameter.Item;
                        while (childItem != null)
                        {
                            childItem.CanBeModel = true;
                            childItem = childItem.Item;
                        }
                    }
                    else if (parameter.IsBinaryBodyParameter)
                    {
                        bodyParameter.BodyParameterType = BodyParameterType.Stream;
                    }
                    else if (bodyParameter.ParameterType == ParameterType.Object)
                    {
                        // An object body reuses the model resolved for the same schema object.
                        // Otherwise an anonymous model is built from the schema's properties, with
                        // a base model taken from the first referenced allOf schema when that
                        // isn't the schema itself. That base schema must be among definedModels,
                        // because First throws otherwise.
                        var bodyModel = definedModels.FirstOrDefault(dm =>
                            dm.Schema == parameter.ActualSchema);
                        if (bodyModel != null)
                        {
                            bodyParameter.Model = bodyModel.Model;
                        }
                        else
                        {
                            var model = new Model();
                            if (parameter.ActualSchema.AllOf.Any())
                            {

                                JsonSchema baseModelSchema = parameter.ActualSchema.AllOf.FirstOrDefault(s => s.Reference != null);
                                if (baseModelSchema != null && baseModelSchema.ActualSchema != parameter.ActualSchema)
                                {
                                    model.BaseModel = definedModels.First(d => d.Schema == baseModelSchema.ActualSchema)
                                        .Model;
                                }
                            }
                            model.Members = ModelParameter.FromJsonProperties(parameter.ActualSchema.ActualProperties,
                                definedModels, EnumModels);
                            // The name starts from "BodyModel" against the current model names.
                            // SyncModelWithExistingModels may then swap in an equal existing model
                            // or add this one, so the returned model, not the one built here, is
                            // stored.
                            model.Name = Model.GetNextAnonymousModelName(Models.Select(m => m.Name), "BodyModel");

                            model = SyncModelWithExistingModels(model);

                            bodyParameter.Model = model;
                        }
                    }

                    operation.Input.AllParameters.Add(bodyParameter);
                }
                else
                {
                    Parameter param;
                    if (parameter.Kind == OpenApiParameterKind.FormData)
                    {
                        param = new FormParameter();
                    }
                    else if (parameter.Kind == OpenApiParameterKind.Query)
                    {
                        param = new QueryParameter();
                    }
                    else
                    {
                        // A path parameter whose name the operation's input already lists is
                        // skipped so it isn't listed twice.
                        if (operation.Input.PathParameters.Any(p => p.Name == parameter.Name)) continue;
                        param = new PathParameter();
                    }

                    param.Name = parameter.Name;
                    param.DisplayName = parameter.Name;
                    param.Description = parameter.Description;
                    param.ParameterType = (ParameterType)parameter.Type;
                    param.ParameterFormat = parameter.Format;
                    param.IsMandatory = parameter.IsRequired;
                    param.IsArray = parameter.IsArray;
                    param.CollectionFormat = (ParameterCollectionFormat)parameter.CollectionFormat;
                    param.IsEmptyValue = parameter.AllowEmptyValue;

                    param.MaxLength = parameter.MaxLength ?? 0;
                    param.MinLength = parameter.MinLength ?? 0;
                    param.Maximum = parameter.Maximum ?? 0;
                    param.Minimum = parameter.Minimum ?? 0;
                    param.IsExclusiveMaximum = parameter.IsExclusiveMaximum;
                    param.IsExclusiveMinimum = parameter.IsExclusiveMinimum;
                    param.Pattern = parameter.Pattern;
                    param.UniqueItems = parameter.UniqueItems;
                    param.MaxItems = parameter.MaxItems;
                    param.MinItems = parameter.MinItems;
                    param.EnumMembers = parameter.Enumeration.Select(s => s.ToString()).ToArray();
                    param.DefaultValue = parameter.Default?.ToString() ?? string.Empty;

                    // An array parameter gets its item description from the parameter's item
                    // schema.
                    if (parameter.IsArray)
                    {
                        param.Item = ParameterItem.FromJsonSchema(parameter.Item, definedModels, this);
                    }
                    else if (param.EnumMembers.Any() && param.ParameterType == ParameterType.String)
                    {
                        //Should use Csv
                        param.IsArray = true;
                        param.ParameterType = ParameterType.Array;
                        param.DefaultValue = string.Empty;
                        param.CollectionFormat = ParameterCollectionFormat.Csv;
                        param.Item = new ParameterItem
                        {
                            ParameterType = ParameterItemType.String,
                            EnumMembers = parameter.Enumeration.Select(s => s.ToString()).ToArray()
                        };
                    }

                    operation.Input.AllParameters.Add(param);
                }
            }
        }

        /// <summary>
        /// Sync this model with models of same name or same definition
        /// Useful in imports in order to reduce duplicate models
        /// </summary>
        /// <param name="theModel"></param>
        /// <returns></returns>
        public Model SyncModelWithExistingModels(Model theModel)
        {
            // The Undefined placeholder is returned untouched and never added. Otherwise the same
            // instance already in Models wins, then a structurally equal model found by
            // StructureEquals with false. Only when neither exists is the model added, renamed
            // first if its name is taken. Callers must use the return value, which may be a
            // different instance from theModel.
            if (theModel.Name == Model.Undefined.Name) return theModel;
            var existingModel = Models.FirstOrDefault(m => m == theModel) ??
                                Models.FirstOrDefault(m => m.StructureEquals(theModel, false));

            if (existingModel != null)
                return existingModel;
            if (Models.Any(m => m.Name == theModel.Name))
            {
                theModel.Name = Model.GetNextAnonymousModelName(Models.Select(m => m.Name), theModel.Name);
            }
            
            Models.Add(theModel);
            return theModel;
        }

        /// <summary>
        /// Turns each document security definition into an authorization scheme. Basic, API key and
        /// OAuth2 definitions follow one rule: an equal scheme already present is skipped with a
        /// warning, and a different one with a taken name is renamed by appending counters.
        /// </summary>
        internal void ImportSecuritySchemesFromOpenApi(OpenApiDocument swaggerDocument,
            IOperationProgressInfo operationProgressInfo)
        {
            foreach (var swaggerDocumentSecurityDefinition in swaggerDocument.SecurityDefinitions)
            {
                switch (swaggerDocumentSecurityDefinition.Value.Type)
                {
                    case OpenApiSecuritySchemeType.Basic:
                        var basicAuthDefinition = new BasicAuthorizationDefinition
                        {
                            Name = swaggerDocumentSecurityDefinition.Key,
                            Description = swaggerDocumentSecurityDefinition.Value.Description
                        };
                        if (AuthorizationSchemes.Contains(basicAuthDefinition))
                        {
                            operationProgressInfo.AddLog(OperationProgressSourceLevels.Warning,
                                $"Project already contained basic security scheme with name '{swaggerDocumentSecurityDefinition.Key}', not added.");
                        }
                        else
                        {
                            // The counter text is appended to the growing name, not to the
                            // original. With "auth" and "auth2" taken, the loop tries "auth2" and
                            // then "auth23", so the new scheme becomes "auth23".
                            if (AuthorizationSchemes.Any(s => s.Name == swaggerDocumentSecurityDefinition.Key))
                            {
                                var baseName = swaggerDocumentSecurityDefinition.Key;
                                var i = 2;
                                while (AuthorizationSchemes.Any(s => s.Name == baseName))
                                {
                                    baseName += i.ToString();
                                    i++;
                                }

                                operationProgressInfo.AddLog(OperationProgressSourceLevels.LogAlways,
                                    $"Project already contained a security scheme with name '{swaggerDocumentSecurityDefinition.Key}'. '{swaggerDocumentSecurityDefinition.Key}' renamed to '{baseName}' and added instead.");
                                basicAuthDefinition.Name = baseName;
                            }
                            AuthorizationSchemes.Add(basicAuthDefinition);
                        }
                        break;
                    case OpenApiSecuritySchemeType.ApiKey:
                        var apiKeyAuthDefinition = new RestApiKeyAuthorizationDefinition
                        {
                            Name = swaggerDocumentSecurityDefinition.Key,
                            ApiKeyName = swaggerDocumentSecurityDefinition.Value.Name,
                            Description = swaggerDocumentSecurityDefinition.Value.Description,
                            Location = swaggerDocumentSecurityDefinition.Value.In == OpenApiSecurityApiKeyLocation.Header
                                ? ApiKeyLocation.Header
                                : ApiKeyLocation.Query
                        };
                        if (AuthorizationSchemes.Contains(apiKeyAuthDefinition))
                        {
                            operationProgressInfo.AddLog(OperationProgressSourceLevels.Warning,
                                $"Project already contained API Key security scheme with name '{swaggerDocumentSecurityDefinition.Key}', not added.");
                        }
                        else
                        {
                            // Renaming works as for basic schemes: counters from 2 are appended to
                            // the growing name until it is free.
                            if (AuthorizationSchemes.Any(s => s.Name == swaggerDocumentSecurityDefinition.Key))
                            {
                                var baseName = swaggerDocumentSecurityDefinition.Key;
                                var i = 2;
                                while (AuthorizationSchemes.Any(s => s.Name == baseName))
                                {
                                    baseName += i.ToString();
                                    i++;
                                }

                                operationProgressInfo.AddLog(OperationProgressSourceLevels.LogAlways,
                                    $"Project already contained a security scheme with name '{swaggerDocumentSecurityDefinition.Key}'. '{swaggerDocumentSecurityDefinition.Key}' renamed to '{baseName}' and added instead.");
                                apiKeyAuthDefinition.Name = baseName;
                            }
                            AuthorizationSchemes.Add(apiKeyAuthDefinition);
                        }
                        break;
                    case OpenApiSecuritySchemeType.OAuth2:

                        // Which URLs are copied depends on the flow: Implicit takes only
                        // AuthorizationUrl, Password and Application take only TokenUrl, and
                        // AccessCode takes both. Missing scopes become an empty list, and an
                        // Undefined flow adds nothing.
                        OAuth2AuthorizationDefinition OAuthAuthDefinition;
                        switch (swaggerDocumentSecurityDefinition.Value.Flow)
                        {
                            case OpenApiOAuth2Flow.Implicit:
                                OAuthAuthDefinition = new OAuth2AuthorizationDefinition
                                {
                                    Flow = "Implicit",
                                    Name = swaggerDocumentSecurityDefinition.Key,
                                    Description = swaggerDocumentSecurityDefinition.Value.Description,
                                    AuthorizationUrl = swaggerDocumentSecurityDefinition.Value.AuthorizationUrl,
                                    Scopes = swaggerDocumentSecurityDefinition.Value.Scopes?.Select(pair => new OAuth2Scope
                                    {
                                        Name = pair.Key,
                                        Description = pair.Value
                                    }).ToList() ?? new List<OAuth2Scope>()
                                };
                                break;
                            case OpenApiOAuth2Flow.Password:

                                OAuthAuthDefinition = new OAuth2AuthorizationDefinition
                                {
                                    Flow = "Password",
                                    Name = swaggerDocumentSecurityDefinition.Key,
                                    Description = swaggerDocumentSecurityDefinition.Value.Description,
                                    Scopes = swaggerDocumentSecurityDefinition.Value.Scopes?.Select(pair => new OAuth2Scope
                                    {
                                        Name = pair.Key,
                                        Description = pair.Value
                                    }).ToList() ?? new List<OAuth2Scope>(),
                                    TokenUrl = swaggerDocumentSecurityDefinition.Value.TokenUrl
                                };
                                break;
                            case OpenApiOAuth2Flow.Application:
                                OAuthAuthDefinition = new OAuth2AuthorizationDefinition
                                {
                                    Flow = "Application",
                                    Name = swaggerDocumentSecurityDefinition.Key,
                                    Description = swaggerDocumentSecurityDefinition.Value.Description,
                                    Scopes = swaggerDocumentSecurityDefinition.Value.Scopes?.Select(pair => new OAuth2Scope
                                    {
                                        Name = pair.Key,
                                        Description = pair.Value
                                    }).ToList() ?? new List<OAuth2Scope>(),
                                    TokenUrl = swaggerDocumentSecurityDefinition.Value.TokenUrl
                                };
                                break;
                            case OpenApiOAuth2Flow.AccessCode:
                                OAuthAuthDefinition = new OAuth2AuthorizationDefinition
                                {
                                    Flow = "AccessCode",
                                    Name = swaggerDocumentSecurityDefinition.Key,
                                    Description = swaggerDocumentSecurityDefinition.Value.Description,
                                    Scopes = swaggerDocumentSecurityDefinition.Value.Scopes?.Select(pair => new OAuth2Scope
                                    {
                                        Name = pair.Key,
                                        Description = pair.Value
                                    }).ToList() ?? new List<OAuth2Scope>(),
                                    TokenUrl = swaggerDocumentSecurityDefinition.Value.TokenUrl,
                                    AuthorizationUrl = swaggerDocumentSecurityDefinition.Value.AuthorizationUrl
                                };
                                break;
                            case OpenApiOAuth2Flow.Undefined:
                                OAuthAuthDefinition = null;
                                break;
                            default:
                                // An unknown flow value throws instead of being ignored.
                                throw new ArgumentOutOfRangeException();
                        }

                        if (OAuthAuthDefinition == null)
                            break;

                        if (AuthorizationSchemes.Contains(OAuthAuthDefinition))
                        {
                            operationProgressInfo.AddLog(OperationProgressSourceLevels.Warning,
                                $"Project already contained OAuth2 security scheme with name '{swaggerDocumentSecurityDefinition.Key}', not added.");
                        }
                        else
                        {
                            // Renaming works as for basic schemes: counters from 2 are appended to
                            // the growing name until it is free.
                            if (AuthorizationSchemes.Any(s => s.Name == swaggerDocumentSecurityDefinition.Key))
                            {
                                var baseName = swaggerDocumentSecurityDefinition.Key;
                                var i = 2;
                                while (AuthorizationSchemes.Any(s => s.Name == baseName))
                                {
                                    baseName += i.ToString();
                                    i++;
                                }

                                operationProgressInfo.AddLog(OperationProgressSourceLevels.LogAlways,
                                    $"Project already contained a security scheme with name '{swaggerDocumentSecurityDefinition.Key}'. '{swaggerDocumentSecurityDefinition.Key}' renamed to '{baseName}' and added instead.");
                                OAuthAuthDefinition.Name = baseName;
                            }
                            AuthorizationSchemes.Add(OAuthAuthDefinition);
                        }

                        break;
                    // Http, OpenIdConnect and Undefined schemes are not imported.
                    case OpenApiSecuritySchemeType.Undefined:
                    case OpenApiSecuritySchemeType.Http:
                    case OpenApiSecuritySchemeType.OpenIdConnect:
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
            }
        }

        /// <summary>
        /// Copies the document's shared parameters into Parameters under their document keys and
        /// records that key in Reference. The ModelBinding kind becomes a query parameter and
        /// Undefined becomes a path parameter, and a form parameter of type File becomes
        /// FileGallery.
        /// </summary>
        internal void ImportParametersFromOpenApi(OpenApiDocument swaggerDocument, List<ResolvedModelAndSchema> definedModels, IOperationProgressInfo operationProgressInfo)
        {
            foreach (var parameter in swaggerDocument.Parameters)
            {
                Parameter param;
                switch (parameter.Value.Kind)
                {
                    case OpenApiParameterKind.Body:
                        param = new BodyParameter();
                        break;
                    case OpenApiParameterKind.FormData:
                        param = new FormParameter();
                        break;
                    case OpenApiParameterKind.Query:
                    case OpenApiParameterKind.ModelBinding:
                        param = new QueryParameter();
                        break;
                    case OpenApiParameterKind.Header:
                        param = new Header();
                        break;
                    case OpenApiParameterKind.Undefined:
                    case OpenApiParameterKind.Path:
                        param = new PathParameter();
                        break;
                    default:
                        throw new ArgumentOutOfRangeException();
                }
                param.Name = parameter.Value.Name;
                param.DisplayName = parameter.Value.Name;
                param.Description = parameter.Value.Description;
                param.ParameterType = (ParameterType)parameter.Value.Type;
                if (param is FormParameter && param.ParameterType == ParameterType.File)
                    param.ParameterType = ParameterType.FileGallery;
                param.ParameterFormat = parameter.Value.Format;
                param.IsMandatory = parameter.Value.IsRequired;
                param.CollectionFormat = (ParameterCollectionFormat)parameter.Value.CollectionFormat;
                param.IsEmptyValue = parameter.Value.AllowEmptyValue;

                param.MaxLength = parameter.Value.MaxLength ?? 0;
                param.MinLength = parameter.Value.MinLength ?? 0;
                param.Maximum = parameter.Value.Maximum ?? 0;
                param.Minimum = parameter.Value.Minimum ?? 0;
                param.IsExclusiveMaximum = parameter.Value.IsExclusiveMaximum;
                param.IsExclusiveMinimum = parameter.Value.IsExclusiveMinimum;
                param.Pattern = parameter.Value.Pattern;
                param.UniqueItems = parameter.Value.UniqueItems;
                param.MaxItems = parameter.Value.MaxItems;
                param.MinItems = parameter.Value.MinItems;
                param.EnumMembers = parameter.Value.Enumeration.Select(s => s.ToString()).ToArray();
                if (parameter.Value.IsArray)
                {
                    param.Item = ParameterItem.FromJsonSchema(parameter.Value.Item, definedModels, this);
                    // For body arrays, every level of the item chain is marked CanBeModel, as
                    // HandleParameters does for inline bodies.
                    if (param.ParameterKind == ParameterKind.Body)
                    {
                        var childItem = param.Item;
                        while (childItem != null)
                        {
                            childItem.CanBeModel = true;
                            childItem = childItem.Item;
                        }
                    }
                }

                param.Reference = parameter.Key;

                // An equal parameter already stored under any key is not added again;
                // ContainsValue uses the parameter's equality, and this case is logged as an
                // error. A different parameter gets an alternate key built by appending a counter,
                // starting at 0, to the growing key. Example: with "limit" taken it gets "limit0",
                // and if that is taken too, "limit01".
                if (Parameters.ContainsKey(parameter.Key))
                {
                    if (!Parameters.ContainsValue(param))
                    {
                        var altKey = parameter.Key;
                        var appendingNo = 0;
                        while (Parameters.ContainsKey(altKey))
                        {
                            altKey += appendingNo.ToString();
                            appendingNo++;
                        }
                        Parameters.Add(altKey, param);
                        operationProgressInfo.AddLog(OperationProgressSourceLevels.LogAlways,
                            $"Project already contained parameter with name '{parameter.Key}'. Parameter with name '{altKey}' added");
                    }
                    else
                    {
                        operationProgressInfo.AddLog(OperationProgressSourceLevels.Error,
                            $"Project already contained parameter with name '{parameter.Key}', no duplicate parameter was added");
                    }
                }
                else
                {
                    Parameters.Add(parameter.Key, param);
                }
            }
        }
        /// <summary>
        /// Builds one output per shared document response, keyed by the response key, which
        /// ImportOperationsFromOpenApi later uses to share outputs across operations. The status
        /// code is parsed as in the per-operation import: "200" gives 200 and "default" gives -1.
        /// </summary>
        internal void ImportOutputsFromOpenApi(OpenApiDocument swaggerDocument, List<ResolvedModelAndSchema> definedModels, IOperationProgressInfo operationProgressInfo)
        {
            foreach (var response in swaggerDocument.Responses)
            {
                var statusCode = int.TryParse(response.Key, out var r) ? r : -1;
                var outputParameter =
                    OutputParameter.FromSwaggerResponse(response.Value, statusCode, definedModels, this);
                outputParameter.Reference = response.Key;
                // As for parameters: an equal output is not added again, and a different output
                // with the same key gets an alternate key.
                if (Outputs.ContainsKey(response.Key))
                {
                    if (!Outputs.ContainsValue(outputParameter))
                    {
                        // Example: with "NotFound" taken, the output is stored as "NotFound0", and
                        // if that is taken too, as "NotFound01".
                        var altKey = response.Key;
                        var appendingNo = 0;
                        while (Outputs.ContainsKey(altKey))
                        {
                            altKey += appendingNo.ToString();
                            appendingNo++;
                        }
                        Outputs.Add(altKey, outputParameter);
                        operationProgressInfo.AddLog(OperationProgressSourceLevels.LogAlways,
                            $"Project already contained output with name '{response.Key}'. Output with name '{altKey}' added");
                    }
                    else
                    {
                        operationProgressInfo.AddLog(OperationProgressSourceLevels.LogAlways,
                            $"Project already contained output with name '{response.Key}', no duplicate output was added");
                    }
                }
                else
                {
                    Outputs.Add(response.Key, outputParameter);
                }
            }

        }

        /// <summary>
        /// Holds XML elements this class doesn't map, so DataContractSerializer can write them back
        /// on the next save.
        /// </summary>
        public ExtensionDataObject ExtensionData { get; set; }
    }
}
