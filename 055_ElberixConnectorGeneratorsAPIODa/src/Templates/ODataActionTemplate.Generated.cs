/*
 * Produces, as a single C# source string, an ASP.NET Core OData controller that exposes one
 * connector operation as a POST action, plus the OData model registration for that action. Callers
 * first hand an ODataActionInitParameters to Initialize, then call TransformText, which reads that
 * stored object throughout and appends text in emission order. The emitted controller validates
 * input, checks queue capacity, resolves the partner and connector configuration, and builds an
 * OperationRuntimeConfiguration from the operation's parameters. It then sends a synchronous
 * request through the execution queue and deserializes the "Message" node of the reply.
 */
namespace Elberix.Connector.Generators.API.OData.Templates
{
    #line 1 "ODataActionTemplate.t4"
    using System;
    using System.Linq;
    using Elberix.Connector.Generators.API.OData.Templates;


    #line default
    #line hidden
    using System.Collections.Generic;
    /// <summary>
    /// Template class whose TransformText output depends entirely on the values passed to
    /// Initialize; writing goes through the Write and GenerationEnvironment members of
    /// ODataActionTemplateBase.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Microsoft.VisualStudio.TextTemplating", "17.0.0.0")]
    public class ODataActionTemplate : ODataActionTemplateBase
    {
        #line 11 "ODataActionTemplate.t4"
        /// <summary>
        /// Set only by Initialize; TransformText dereferences it on its first substitution, so
        /// calling TransformText before Initialize fails with a null reference.
        /// </summary>
        private ODataActionInitParameters initParameters;

        #line default
        #line hidden

        #line 13 "ODataActionTemplate.t4"
        /// <summary>
        /// Builds the controller text by a fixed sequence of Write calls, mixing literal fragments
        /// with values from initParameters, and returns the whole accumulated GenerationEnvironment
        /// text.
        /// </summary>
        public virtual string TransformText() {
            // Emits the fixed using directives the generated controller needs, then opens the
            // namespace declaration.
            this.Write("using System;\r\nusing System.Collections.Generic;\r\nusing System.Linq;\r\nusing System.T" +
                    "ext.Json;\r\nusing System.Text.Json.Nodes;\r\nusing System.Threading;\r\nusing System." +
                    "Threading.Tasks;\r\nusing Microsoft.AspNetCore.Authorization;\r\nusing Microsoft.Asp" +
                    "NetCore.Mvc;\r\nusing Microsoft.AspNetCore.OData.Formatter;\r\nusing Microsoft.Extens" +
                    "ions.Primitives;\r\nusing Microsoft.OData.ModelBuilder;\r\nusing Elberix.Connector.A" +
                    "piConnector.Shared.DesignTime;\r\nusing Elberix.Connector.Service.Core.Areas.Confi" +
                    "guration.Repositories;\r\nusing Elberix.Connector.Service.Core;\r\nusing Elberix.Co" +
                    "nnector.Service.Core.Areas.Execution.Model;\r\nusing Elberix.Connector.Service.Cor" +
                    "e.Areas.Execution.Services;\r\nusing Elberix.Connector.Service.Core.Areas.Identity;" +
                    "\r\nusing Elberix.Connector.Service.Core.Areas.Partner.Services;\r\nusing Elberix.Con" +
                    "nector.Service.Core.Areas.Runtime;\r\nusing Elberix.Connector.ApiConnector.Shared.M" +
                    "etadata.Model;\r\nusing Elberix.Connector.Shared.DesignTime.Model;\r\nusing Elberix." +
                    "Connector.Shared.Execution;\r\nusing Elberix.Connector.Service.Core.Areas.Metadata." +
                    "Services;\r\nusing Microsoft.OData;\r\n\r\nnamespace ");
            // The namespace is Namespace followed by ".Areas.Execution.API.OData." and
            // ContainerName; for example "Root" and "Orders" give
            // "Root.Areas.Execution.API.OData.Orders".
            this.Write(this.ToStringHelper.ToStringWithCulture(initParameters.Namespace));
            this.Write(".Areas.Execution.API.OData.");
            this.Write(this.ToStringHelper.ToStringWithCulture(initParameters.ContainerName));
            this.Write("\r\n{\r\n    [Authorize(AuthenticationSchemes = nameof(PartnerApiKeyAuthenticationHan" +
                    "dler))]\r\n    [Authorize(AuthenticationSchemes = nameof(BasicAuthenticationHandle" +
                    "r))]\r\n    public partial class ");
            // MethodName becomes the controller class name; the class uses a primary constructor,
            // so the listed services are injected directly and are visible in the action body.
            this.Write(this.ToStringHelper.ToStringWithCulture(initParameters.MethodName));
            this.Write("(\r\n            IExecutionQueueService executionQueueService,\r\n            IPartner" +
                    "ManagementQueueService partnerManagementQueueService,\r\n            IKnownTypeRepos" +
                    "itory knownTypeRepository,\r\n            IRequestContextFactory requestContextFacto" +
                    "ry,\r\n            IMetadataAvailabilityService<");
            // ConnectorConfigurationTypeName is the type argument for both the metadata
            // availability service and the configuration repository, and it is reused as the
            // declared type of the local config variable.
            this.Write(this.ToStringHelper.ToStringWithCulture(initParameters.ConnectorConfigurationTypeName));
            this.Write("> metadataAvailabilityService,\r\n            IConfigurationRepository<");
            this.Write(this.ToStringHelper.ToStringWithCulture(initParameters.ConnectorConfigurationTypeName));
            this.Write("> configurationRepository)\r\n        : Microsoft.AspNetCore.OData.Routing.Controllers.ODataController\r\n    {\r\n\r\n        [HttpPost(template: ODataEndpointHostingStartup");
            // The route combines a BaseApiUrl member of a class named ODataEndpointHostingStartup
            // followed by ContainerName, with the method name; the generated code compiles only if
            // that class exists in the output project.
            this.Write(this.ToStringHelper.ToStringWithCulture(initParameters.ContainerName));
            this.Write(".BaseApiUrl + nameof(");
            this.Write(this.ToStringHelper.ToStringWithCulture(initParameters.MethodName));
            // Emitted action flow: invalid model state gives 400 with one detail per model error;
            // a queue that does not accept messages gives 503 with Retry-After "5"; then it reads
            // connectorConfiguration from the parameters and the Partner claim as a Guid before
            // loading the partner and creating a request context.
            this.Write("))]\r\n        public async Task<IActionResult> Action(ODataActionParameters action" +
                    "Parameters, CancellationToken cancellationToken)\r\n        {\r\n            try\r\n  " +
                    "          {\r\n                if (!ModelState.IsValid)\r\n                {\r\n       " +
                    "             var errors = new List<ODataErrorDetail>();\r\n                    foreac" +
                    "h (var (_, value) in ModelState)\r\n                    {\r\n                       " +
                    "errors.AddRange(value.Errors.Select(er =>\r\n                            new ODataEr" +
                    "rorDetail()\r\n                            {\r\n                                Error" +
                    "Code = \"\",\r\n                                Message = er.Exception?.Message ?? er" +
                    ".ErrorMessage\r\n                            }));\r\n                    }\r\n\r\n              " +
                    "      return BadRequest(new ODataError()\r\n                    {\r\n                  " +
                    "      Message = \"Invalid input\",\r\n                        ErrorCode = \"CS-Invalid" +
                    "Input\",\r\n                        Details = errors \r\n                    });\r\n      " +
                    "          }\r\n\r\n                var queueStatus = executionQueueService.GetQueueSt" +
                    "atus();\r\n                if (!queueStatus.AcceptsMessages)\r\n                {\r\n   " +
                    "                 Response.Headers.RetryAfter = new StringValues(\"5\");\r\n              " +
                    "      return StatusCode(503, new ODataError() { ErrorCode = \"CS-Busy\", Message = qu" +
                    "eueStatus.StatusMessage});\r\n                }\r\n\r\n                var connectorCo" +
                    "nfiguration = (string)actionParameters[\"connectorConfiguration\"];\r\n                " +
                    "var partnerId = Guid.Parse(User.Claims.First(c => c.Type == \"Partner\").Value);\r\n\r\n    " +
                    "            var partner = await partnerManagementQueueService.GetPartnerById(par" +
                    "tnerId, cancellationToken);\r\n                var context = requestContextFactory.Cr" +
                    "eateContext(Guid.NewGuid(), partner, cancellationToken);\r\n\r\n                ");
            // Emitted lookup: a connectorConfiguration value that parses as a Guid is loaded by
            // id; any other value is matched by Name, taking the first match. No match throws, and
            // the outer catch turns that into 400 "CS-Generic".
            this.Write(this.ToStringHelper.ToStringWithCulture(initParameters.ConnectorConfigurationTypeName));
            this.Write(" config = null;\r\n\r\n                if (Guid.TryParse(connectorConfiguration, out" +
                    " var connectorId))\r\n                {\r\n                   config = await configur" +
                    "ationRepository.GetConfigurationByIdAsync(connectorId, context, cancellationToken" +
                    ");\r\n                }\r\n                else\r\n                {\r\n                   var" +
                    " allConfigs = await configurationRepository.GetAllConfigurationsAsync(cancellatio" +
                    "nToken);\r\n                   config = allConfigs.FirstOrDefault(c => c.Name == connec" +
                    "torConfiguration);\r\n                }\r\n\r\n                if (config is null)\r\n        " +
                    "           throw new Exception(\"Connector configuration with name \'\" + connectorCo" +
                    "nfiguration + \"\' does not exist\");\r\n\r\n                if (!metadataAvailabilityServi" +
                    "ce.IsAvailable(\"");
            // The operation identifier is written inside a string literal, so the emitted
            // availability check tests that exact identifier against the chosen configuration and
            // returns 403 "CS-Operation-Not-Available" when it is missing.
            this.Write(this.ToStringHelper.ToStringWithCulture(initParameters.OperationIdentifier));
            this.Write("\", config))\r\n                {\r\n                    return StatusCode(403, new " +
                    "ODataError()\r\n                    {\r\n                        ErrorCode = \"CS-Opera" +
                    "tion-Not-Available\",\r\n                        Message = \"Operation \'");
            this.Write(this.ToStringHelper.ToStringWithCulture(initParameters.MethodName));
            this.Write("\' is not available on configuration \'\" + config.Name + \"\'\"\r\n                 " +
                    "   });\r\n                }\r\n\r\n                var operation = new AssemblyMethodM" +
                    "etadata()\r\n                {\r\n                    Name = \"");
            // Name, Identifier and DeclaringType are baked into the emitted AssemblyMethodMetadata
            // as literals, so the generated controller always describes the same operation.
            this.Write(this.ToStringHelper.ToStringWithCulture(initParameters.MethodName));
            this.Write("\",\r\n                    Identifier = \"");
            this.Write(this.ToStringHelper.ToStringWithCulture(initParameters.OperationIdentifier));
            this.Write("\",\r\n                    DeclaringType = \"");
            this.Write(this.ToStringHelper.ToStringWithCulture(initParameters.DeclaringType));
            this.Write("\",\r\n                };\r\n\r\n                var runtimeConfiguration = new Operati" +
                    "onRuntimeConfiguration();\r\n                runtimeConfiguration.Operation = opera" +
                    "tion;\r\n                runtimeConfiguration.InputRuntimeValues = new List<InputPa" +
                    "rameterRuntimeValue>()\r\n                {\r\n");

#line 122 "ODataActionTemplate.t4"
 	// Each required parameter becomes an unconditional entry in the emitted list initializer,
 	// mapped by variable name to itself; every entry ends with a comma, which C# collection
 	// initializers accept.
 	foreach (var param in initParameters.OperationParameters.Where(p => !p.Optional))	
    	{

#line default
#line hidden
            this.Write("                    new InputParameterRuntimeValue()\r\n                    {\r\n  " +
                    "                      Name =  \"");
            this.Write(this.ToStringHelper.ToStringWithCulture(param.Name));
            this.Write("\",\r\n                        Mode = RuntimeMode.VariableMapping,\r\n               " +
                    "         MappingExpression = \"");
            this.Write(this.ToStringHelper.ToStringWithCulture(param.Name));
            this.Write("\",\r\n                    },\r\n");

#line 131 "ODataActionTemplate.t4"
    	}

#line default
#line hidden
            // Closes the list initializer; optional parameters cannot go inside it because each
            // one depends on a runtime check.
            this.Write("                };\r\n\r\n");

#line 135 "ODataActionTemplate.t4"
 	// Each optional parameter is added to InputRuntimeValues only when the caller actually sent
 	// it, so an omitted optional parameter gets no runtime value at all.
 	foreach (var param in initParameters.OperationParameters.Where(p => p.Optional))	
    	{

#line default
#line hidden
            this.Write("                if (actionParameters.ContainsKey(\"");
            this.Write(this.ToStringHelper.ToStringWithCulture(param.Name));
            this.Write("\"))\r\n                {\r\n                    runtimeConfiguration.InputRuntimeVa" +
                    "lues.Add(\r\n                        new InputParameterRuntimeValue()\r\n                 " +
                    "       {\r\n                            Name = \"");
            this.Write(this.ToStringHelper.ToStringWithCulture(param.Name));
            this.Write("\",\r\n                            Mode = RuntimeMode.VariableMapping,\r\n             " +
                    "               MappingExpression = \"");
            this.Write(this.ToStringHelper.ToStringWithCulture(param.Name));
            this.Write("\",\r\n                        });\r\n                }\r\n");

#line 144 "ODataActionTemplate.t4"
    	}

#line default
#line hidden
            // Emitted call: the runtime configuration is Base64-encoded with the known types, the
            // raw action parameters are JSON-serialized, and the request waits synchronously for a
            // reply; a failed queue response returns 400 with the queue's error message.
            this.Write("                var queueResponse = await executionQueueService.AddSynchronousReq" +
                    "uestAndWaitForResponse(new ExecutionRequestMessage()\r\n                {\r\n        " +
                    "            OperationInformation = runtimeConfiguration.ToBase64(knownTypeReposit" +
                    "ory.KnownTypes),\r\n                    Parameters = JsonSerializer.Serialize(action" +
                    "Parameters),\r\n                    CorrelationId = context.CorrelationId,\r\n        " +
                    "            ConnectorId = config.Id,\r\n                    FlowUser = \"OData API\"," +
                    "\r\n                    TargetName = \"Message\",\r\n                    CreationTime = D" +
                    "ateTime.UtcNow\r\n                }, context, cancellationToken);\r\n\r\n                i" +
                    "f (queueResponse.HasFailed)\r\n                {\r\n                    return BadReq" +
                    "uest(new ODataError()\r\n                    {\r\n                        Message = q" +
                    "ueueResponse.ErrorMessage,\r\n                        ErrorCode = \"CS-Generic\",\r\n   " +
                    "                 });\r\n                }\r\n\r\n                var messageNode = JsonNode." +
                    "Parse(queueResponse.Response)[\"Message\"];\r\n");

#line 166 "ODataActionTemplate.t4"
 // Chooses the deserialization target for the "Message" node: with no ReturnTypeGenericArgument
 // the ReturnType is used directly; otherwise the nested MethodName + "Output" class emitted
 // further down is used.
 if (string.IsNullOrWhiteSpace(initParameters.ReturnTypeGenericArgument))
                {

#line default
#line hidden
            this.Write("                var results = messageNode.Deserialize<");
            this.Write(this.ToStringHelper.ToStringWithCulture(initParameters.ReturnType));
            this.Write(">();");

#line 168 "ODataActionTemplate.t4"
                }
                else
                {

#line default
#line hidden
            this.Write("                var results = messageNode.Deserialize<");
            this.Write(this.ToStringHelper.ToStringWithCulture(initParameters.MethodName));
            this.Write("Output>();\r\n");

#line 172 "ODataActionTemplate.t4"
                }

#line default
#line hidden
            // Both possible targets must expose HasFailed, ErrorCode and ErrorMessage, because the
            // emitted code reads them to return 400; success returns 200 with the deserialized
            // object. Any exception in the action is caught and reported as 400 "CS-Generic".
            this.Write("                \r\n                if (results.HasFailed)\r\n                {\r\n   " +
                    "                 return BadRequest(new ODataError()\r\n                    {\r\n       " +
                    "                 ErrorCode = results.ErrorCode.ToString(),\r\n                      " +
                    "  Message = results.ErrorMessage\r\n                    });\r\n                }\r\n\r\n  " +
                    "              return Ok(results);\r\n            }\r\n            catch (Exception ex)" +
                    "\r\n            {\r\n                return BadRequest(new ODataError()\r\n            " +
                    "    {\r\n                    Message = ex.Message,\r\n                    ErrorCode = " +
                    "\"CS-Generic\",\r\n                });\r\n            }\r\n        }\r\n\r\n        interna" +
                    "l static void AddToModelBuilder(ODataConventionModelBuilder odataBuilder)\r\n      " +
                    "  {\r\n            var action = odataBuilder.Action(nameof(");
            // The emitted AddToModelBuilder registers an unbound OData action named after the
            // method, which matches the nameof used in the route.
            this.Write(this.ToStringHelper.ToStringWithCulture(initParameters.MethodName));
            this.Write("));\r\n");

#line 218 "ODataActionTemplate.t4"
 // Every operation parameter, required or optional, is declared with its TypeName; optional ones
 // get ".Optional()" appended. For example, an optional "count" of type "int" emits
 // action.Parameter<int>("count").Optional();
 foreach (var input in initParameters.OperationParameters)        
       {

#line default
#line hidden
            this.Write("            action.Parameter<");
            this.Write(this.ToStringHelper.ToStringWithCulture(input.TypeName));
            this.Write(">(\"");
            this.Write(this.ToStringHelper.ToStringWithCulture(input.Name));
            this.Write("\")");
            this.Write(this.ToStringHelper.ToStringWithCulture(input.Optional ? ".Optional()" : ""));
            this.Write(";\r\n");

#line 220 "ODataActionTemplate.t4"
       }

#line default
#line hidden
            // connectorConfiguration is declared on every action, because the controller body
            // always reads and casts this parameter.
            this.Write("            action.Parameter<string>(\"connectorConfiguration\"); //always\r\n");

#line 221 "ODataActionTemplate.t4"
    // Uses the same branch as the deserialization choice above, so the declared OData return type
    // and the type the controller actually returns stay aligned.
    if (string.IsNullOrWhiteSpace(initParameters.ReturnTypeGenericArgument))
            {

#line default
#line hidden
            this.Write("            action.Returns<");
            this.Write(this.ToStringHelper.ToStringWithCulture(initParameters.ReturnType));
            this.Write(">();");

#line 223 "ODataActionTemplate.t4"
            }
            else
            {

#line default
#line hidden
            this.Write("            action.Returns<");
            this.Write(this.ToStringHelper.ToStringWithCulture(initParameters.MethodName));
            this.Write("Output>();\r\n");

#line 227 "ODataActionTemplate.t4"
            }

#line default
#line hidden
            this.Write("\r\n        }\r\n\r\n");

#line 231 "ODataActionTemplate.t4"
 // The Output wrapper is emitted only when a generic argument exists, which is exactly the case in
 // which both the controller and the model builder refer to it.
 if (!string.IsNullOrWhiteSpace(initParameters.ReturnTypeGenericArgument)) 
        {

#line default
#line hidden
            this.Write("        private class ");
            this.Write(this.ToStringHelper.ToStringWithCulture(initParameters.MethodName));
            this.Write("Output\r\n        {\r\n            public bool HasFailed { get; set; }\r\n\r\n            " +
                    "public string ErrorMessage { get; set; } = string.Empty;\r\n\r\n            public strin" +
                    "g ErrorCode { get; set; }\r\n");

#line 238 "ODataActionTemplate.t4"
  // For arrays of primitives, Results is typed as InnerValue[], so each element is wrapped in an
  // object with a "value" property; otherwise Results uses the generic argument type directly.
  if (initParameters.IsArrayOfPrimitiveType) {

#line default
#line hidden
            this.Write("            public InnerValue[] Results { get; set; } \r\n");

#line 240 "ODataActionTemplate.t4"
     }
     else {

#line default
#line hidden
            this.Write("            public ");
            this.Write(this.ToStringHelper.ToStringWithCulture(initParameters.ReturnTypeGenericArgument));
            this.Write(" Results { get; set; }\r\n");

#line 243 "ODataActionTemplate.t4"
     }

#line default
#line hidden
            this.Write("        }\r\n\r\n\r\n");

#line 247 "ODataActionTemplate.t4"
  // InnerValue is emitted under the same condition that makes Results refer to it, so the
  // reference never points to a missing type.
  if (initParameters.IsArrayOfPrimitiveType) {

#line default
#line hidden
            this.Write("        private class InnerValue\r\n        {\r\n            public ");
            this.Write(this.ToStringHelper.ToStringWithCulture(initParameters.ReturnTypeGenericArgument));
            this.Write(" value { get; set; }\r\n        }\r\n");

#line 251 "ODataActionTemplate.t4"
     }

#line default
#line hidden
            this.Write("\r\n");

#line 253 "ODataActionTemplate.t4"
 }

#line default
#line hidden
            // Closes the controller class and the namespace, then returns everything written so
            // far.
            this.Write("\r\n    }\r\n}");
            return this.GenerationEnvironment.ToString();
        }
        
        #line 1 "ODataActionTemplate.t4"
 /// <summary>
 /// Stores the parameters used by TransformText; it must run before generation, and a later call
 /// replaces the stored reference for the next generation.
 /// </summary>
 public void Initialize(ODataActionInitParameters initParameters)
{
  this.initParameters = initParameters;
}

#line default
#line hidden
    }
}
