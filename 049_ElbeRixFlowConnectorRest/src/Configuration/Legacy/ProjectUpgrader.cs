/*
 * Converts a saved 1.0 REST connector project into the current ConnectorProject model.
 * UpgradeTo1_1 decodes the 1.0 graph, then walks containers recursively and operations, building
 * new objects that all share the one new project passed down as v11Proj. Body and response models
 * come from C# source that the generator service compiles; the assembly is loaded and turned into
 * Models that are shared by type name across the project. An operation whose compiled source has
 * no recognised root type is dropped, and the upgrade continues. Header names found in a standard
 * header list are written onto that list by SetHeaders; at operation level, all other names become
 * custom header parameters.
 */
using System;
using System.Linq;
using ElbeRix.Flow.ApiConnector.Contracts.GeneratorService;
using ElbeRix.Flow.ApiConnector.WebServiceApi.WcfRuntime;
using ElbeRix.Flow.Connector.Rest.CodeGen.Template;
using ElbeRix.Flow.Connector.Rest.Configuration;
using ElbeRix.Flow.Connector.Rest.Configuration.Headers;
using ElbeRix.Flow.Connector.Rest.Configuration.Legacy.v1._0;
using ElbeRix.Framework.Diagnostic;
using BodyParameter =
    ElbeRix.Flow.Connector.Rest.Configuration.BodyParameter;
using BodyParameterType = ElbeRix.Flow.Connector.Rest.Configuration.BodyParameterType;
using Header = ElbeRix.Flow.Connector.Rest.Configuration.Header;
using HeaderParameterType = ElbeRix.Flow.Connector.Rest.Configuration.HeaderParameterType;
using Model = ElbeRix.Flow.Connector.Rest.Configuration.Model;
using Operation = ElbeRix.Flow.Connector.Rest.Configuration.Operation;
using OperationContainer = ElbeRix.Flow.Connector.Rest.Configuration.OperationContainer;
using OutputParameter = ElbeRix.Flow.Connector.Rest.Configuration.OutputParameter;
using OutputParameterType = ElbeRix.Flow.Connector.Rest.Configuration.OutputParameterType;
using PathParameter = ElbeRix.Flow.Connector.Rest.Configuration.PathParameter;
using QueryParameter = ElbeRix.Flow.Connector.Rest.Configuration.QueryParameter;
using QueryParameterType = ElbeRix.Flow.Connector.Rest.Configuration.QueryParameterType;

namespace ElbeRix.Flow.Connector.Rest.Configuration.Legacy
{
    /// <summary>
    /// Stateless: every member is static, and all upgrade state lives in the ConnectorProject being
    /// built.
    /// </summary>
    internal class ProjectUpgrader
    {
        /// <summary>
        /// Throws if the string is not valid Base64 or gzip data. Containers are upgraded before
        /// top-level operations. Model resolution and project-level headers run only after both, so
        /// every model generated anywhere is already in v11Proj.Models.
        /// </summary>
        internal static ConnectorProject UpgradeTo1_1(string b64StringOf1_0,
            IWcfClient<IConnectorGeneratorService> generatorService,
            IOperationProgressInfo operationProgressInfoOrNull = null)
        {
            var v1Connector = ConnectorProjectV1.FromBase64String(b64StringOf1_0);
            // Only identity fields are copied here; containers, operations, models and headers are
            // filled in by the steps below.
            var v11Proj = new ConnectorProject
            {
                ConnectorId = v1Connector.ConnectorId,
                ConnectorDescription = v1Connector.ConnectorDescription,
                ConnectorName = v1Connector.ConnectorName
            };

            foreach (var containerV1 in v1Connector.Containers)
            {
                // Each call recurses through the container's own sub-containers and operations and
                // adds any generated models to v11Proj as a side effect.
                var newContainer = UpgradeContainer(v11Proj, containerV1, generatorService, operationProgressInfoOrNull);
                v11Proj.Containers.Add(newContainer);
            }

            foreach (var operationV1 in v1Connector.Operations)
            {
                var newOperation = UpgradeOperation(v11Proj, operationV1, generatorService, operationProgressInfoOrNull);
                // Null means the operation's C# input or output produced no root type; it is left
                // out of the project.
                if (newOperation == null)
                {
                    continue;
                }

                v11Proj.Operations.Add(newOperation);
            }

            // Find unresolved models after upgrade
            foreach (var model in v11Proj.Models)
            {
                foreach (var modelParameter in model.Members)
                {
                    // A member may point to a placeholder marked IsUnresolved; it is swapped for
                    // the project model of the same name. First throws InvalidOperationException
                    // if no such model was generated, which aborts the whole upgrade.
                    if (modelParameter.Model != null && modelParameter.Model.IsUnresolved)
                    {
                        modelParameter.Model = v11Proj.Models.First(m => m.Name == modelParameter.Model.Name);
                    }
                }
            }

            // The project has no 1.0 content headers, so an empty list is passed and only matching
            // request, general and response headers are updated.
            SetHeaders(
                v11Proj,
                new System.Collections.Generic.List<HeaderV1>(),
                v1Connector.InputHeaders,
                v1Connector.OutputHeaders);

            return v11Proj;
        }

        /// <summary>
        /// Builds one container and its subtree depth-first. Children are created with no parent,
        /// and their Container property is set afterwards so that it points to this new container.
        /// </summary>
        private static OperationContainer UpgradeContainer(ConnectorProject v11Proj,
            OperationContainerV1 operationContainerV1,
            IWcfClient<IConnectorGeneratorService> generatorService,
            IOperationProgressInfo operationProgressInfoOrNull)
        {
            operationProgressInfoOrNull?.AddLog(
                OperationProgressSourceLevels.Information,
                "Upgrading container " + operationContainerV1.Name);

            var newContainer = new OperationContainer(v11Proj, null)
            {
                Name = operationContainerV1.Name,
                Description = operationContainerV1.Description,
                Id = operationContainerV1.Id
            };

            foreach (var containerV1 in operationContainerV1.Containers)
            {
                var container = UpgradeContainer(v11Proj, containerV1, generatorService, operationProgressInfoOrNull);
                container.Container = newContainer;
                newContainer.Containers.Add(container);
            }

            foreach (var operationV1 in operationContainerV1.Operations)
            {
                var newOperation = UpgradeOperation(v11Proj, operationV1, generatorService, operationProgressInfoOrNull);
                if (newOperation == null)
                {
                    continue;
                }

                newOperation.Container = newContainer;
                newContainer.Operations.Add(newOperation);
            }

            // Like the project, a container has no content headers in the 1.0 form, so an empty
            // list stands in for them.
            SetHeaders(
                newContainer,
                new System.Collections.Generic.List<HeaderV1>(),
                operationContainerV1.InputHeaders,
                operationContainerV1.OutputHeaders);

            return newContainer;
        }

        /// <summary>
        /// Maps one 1.0 operation onto the new model in this order: path, query, body and header
        /// inputs, then output. Returns null, discarding any parameters already built, when
        /// compiled input or output source has no root type. Otherwise the result has exactly one
        /// output parameter, named ResponseBody, with status 200.
        /// </summary>
        private static Operation UpgradeOperation(ConnectorProject v11Proj,
            OperationV1 operationV1,
            IWcfClient<IConnectorGeneratorService> generatorService,
            IOperationProgressInfo operationProgressInfoOrNull)
        {
            operationProgressInfoOrNull?.AddLog(
                OperationProgressSourceLevels.Information,
                "Upgrading operation " + operationV1.DisplayName);

            // The operation's own standard headers are applied at the end by SetHeaders, after the
            // parameter lists exist.
            var newOperation = new Operation(v11Proj, null)
            {
                Description = operationV1.Description,
                HttpMethod = operationV1.HttpMethod,
                DisplayName = operationV1.DisplayName,
                Id = operationV1.Id,
                ContentType = operationV1.ContentType,
                Resource = operationV1.Resource,
                ContentEncodingCodepage = operationV1.ContentEncodingCodepage
            };

            foreach (var urlParameterV1 in operationV1.Input.UrlParameters)
            {
                // URL parameters keep their name and display name and become path parameters with
                // default settings.
                newOperation.Input.AllParameters.Add(new PathParameter
                {
                    DisplayName = urlParameterV1.DisplayName,
                    Name = urlParameterV1.Name
                });
            }

            foreach (QueryParameterV1 queryParameterV1 in operationV1.Input.QueryParameters)
            {
                var newQueryParameter = new QueryParameter
                {
                    DisplayName = queryParameterV1.DisplayName,
                    Name = queryParameterV1.Name
                };

                // A repeatable query value becomes a string array sent in Multi format;
                // single-valued parameters keep the QueryParameter defaults.
                if (queryParameterV1.AllowMultiple)
                {
                    newQueryParameter.QueryParameterType = QueryParameterType.Array;
                    newQueryParameter.Item = new ParameterItem
                    {
                        ParameterType = ParameterItemType.String
                    };
                    newQueryParameter.CollectionFormat = ParameterCollectionFormat.Multi;
                }

                newOperation.Input.AllParameters.Add(newQueryParameter);
            }

            // The flags are checked in order: StringBody wins over EmptyBody, and both win over C#
            // input. If none applies, no body parameter is added.
            if (operationV1.Input.StringBody)
            {
                newOperation.Input.AllParameters.Add(new BodyParameter
                {
                    BodyParameterType = BodyParameterType.String,
                    Name = operationV1.Input.SingleParamName
                });
            }
            else if (operationV1.Input.EmptyBody)
            {
                newOperation.Input.AllParameters.Add(new BodyParameter
                {
                    BodyParameterType = BodyParameterType.None,
                    Name = operationV1.Input.SingleParamName
                });
            }
            else if (!string.IsNullOrWhiteSpace(operationV1.Input.CSharpInput))
            {
                // The C# input is compiled by the remote generator service against the same
                // assembly references the REST template uses, and the compiled image is requested
                // back.
                var compilationRequest = new ProjectCompilationRequest();
                compilationRequest.Project = new ElbeRix.Flow.ApiConnector.Contracts.GeneratorService.ConnectorProject();
                compilationRequest.Project.AddSourceFile(
                    operationV1.Id + ".cs",
                    operationV1.Input.CSharpInput);
                compilationRequest.Project.References = RestConnectorTemplate.ReferencedAssemblies
                    .Select(AssemblyReference.FromAssemblyName)
                    .ToList();
                compilationRequest.RequestCompiledAssembly = true;

                // The returned bytes are loaded into the current process so the root type can be
                // inspected by reflection.
                var v11InputAssembly = System.Reflection.Assembly.Load(
                    generatorService.Call(service => service.CompileProject(compilationRequest))
                        .CompiledAssembly.BinaryImage);

                // Only the first type whose name ends with RootObject is used; a name ending in
                // RootObjectOut does not match this suffix.
                var rootType = v11InputAssembly.GetTypes().FirstOrDefault(t => t.Name.EndsWith("RootObject"));
                if (rootType == null)
                {
                    return null;
                }

                // Models are keyed by type name, so two operations whose sources declare the same
                // root type name share one Model: the first one generated.
                var generatedModel = v11Proj.Models.FirstOrDefault(m => m.Name == rootType.Name);
                if (generatedModel == null)
                {
                    generatedModel = Model.FromType(rootType, v11Proj, new System.Collections.Generic.List<string>());
                    // Registering the model here lets later operations and the unresolved-model
                    // pass find it by name.
                    v11Proj.Models.Add(generatedModel);
                }

                newOperation.Input.AllParameters.Add(new BodyParameter
                {
                    BodyParameterType = BodyParameterType.Object,
                    Model = generatedModel,
                    Name = operationV1.Input.SingleParamName
                });
            }

            // Custom inputs are content headers missing from the standard entity list, plus
            // request headers missing from both the request and general lists. Union removes
            // repeats by default equality, which for HeaderV1 is reference equality, so two
            // distinct headers with the same name both stay.
            foreach (var inputHeaderV1 in
                GetCustomHeadersFromContentHeaders(operationV1.Input.ContentHeaders)
                    .Union(GetCustomHeadersFromRequestOrGeneralHeaders(operationV1.Input.Headers)))
            {
                // A header with a blank 1.0 value becomes mandatory; one with a value keeps it as
                // the default and is optional.
                newOperation.Input.AllParameters.Add(new Header
                {
                    Id = inputHeaderV1.Id,
                    Name = inputHeaderV1.DisplayName,
                    DisplayName = inputHeaderV1.DisplayName,
                    HeaderParameterType = HeaderParameterType.String,
                    IsMandatory = string.IsNullOrWhiteSpace(inputHeaderV1.Value),
                    DefaultValue = inputHeaderV1.Value
                });
            }

            // Copied whichever output branch runs below.
            newOperation.Output.OverrideContentType = operationV1.Output.OverrideContentType;

            // A response model exists only when C# output source is present; otherwise the else
            // branch records an empty ResponseBody.
            if (!string.IsNullOrWhiteSpace(operationV1.Output.CSharpOutput))
            {
                var compilationRequest = new ProjectCompilationRequest();
                compilationRequest.Project = new ElbeRix.Flow.ApiConnector.Contracts.GeneratorService.ConnectorProject();
                compilationRequest.Project.AddSourceFile(
                    operationV1.Id + ".cs",
                    operationV1.Output.CSharpOutput);
                compilationRequest.Project.References = RestConnectorTemplate.ReferencedAssemblies
                    .Select(AssemblyReference.FromAssemblyName)
                    .ToList();
                compilationRequest.RequestCompiledAssembly = true;

                var v11OutputAssembly = System.Reflection.Assembly.Load(
                    generatorService.Call(service => service.CompileProject(compilationRequest))
                        .CompiledAssembly.BinaryImage);

                // The output root type must end with RootObjectOut; with none, the whole operation
                // is discarded even though its input side was upgraded.
                var rootType = v11OutputAssembly.GetTypes().FirstOrDefault(t => t.Name.EndsWith("RootObjectOut"));
                if (rootType == null)
                {
                    return null;
                }

                var generatedModel = v11Proj.Models.FirstOrDefault(m => m.Name == rootType.Name);
                if (generatedModel == null)
                {
                    generatedModel = Model.FromType(rootType, v11Proj, new System.Collections.Generic.List<string>());
                    v11Proj.Models.Add(generatedModel);
                }

                // The response body is always recorded against status 200.
                var outputParameter = new OutputParameter
                {
                    Name = "ResponseBody",
                    Model = generatedModel,
                    OutputParameterType = OutputParameterType.Object,
                    HttpStatusCode = 200
                };

                // Response headers outside the standard response and general lists attach to this
                // output parameter; unlike input headers, they are never marked mandatory.
                foreach (var headerToReturnV1 in GetCustomHeadersFromResponseOrGeneralHeaders(
                             operationV1.Output.HeadersToReturn))
                {
                    outputParameter.CustomHeaders.Add(new Header
                    {
                        Id = headerToReturnV1.Id,
                        Name = headerToReturnV1.DisplayName,
                        DisplayName = headerToReturnV1.DisplayName,
                        HeaderParameterType = HeaderParameterType.String,
                        DefaultValue = headerToReturnV1.Value
                    });
                }

                newOperation.Output.OutputParameters.Add(outputParameter);
            }
            else
            {
                // There is no body model, so the type is None, but custom response headers are
                // still carried over.
                var outputParameter = new OutputParameter
                {
                    Name = "ResponseBody",
                    OutputParameterType = OutputParameterType.None,
                    HttpStatusCode = 200
                };

                foreach (var headerToReturnV1 in GetCustomHeadersFromResponseOrGeneralHeaders(
                             operationV1.Output.HeadersToReturn))
                {
                    outputParameter.CustomHeaders.Add(new Header
                    {
                        Id = headerToReturnV1.Id,
                        Name = headerToReturnV1.DisplayName,
                        DisplayName = headerToReturnV1.DisplayName,
                        HeaderParameterType = HeaderParameterType.String,
                        DefaultValue = headerToReturnV1.Value
                    });
                }

                newOperation.Output.OutputParameters.Add(outputParameter);
            }

            // Standard headers named in the operation's 1.0 lists are written onto the operation's
            // own header collections; SetHeaders skips the custom names handled above.
            SetHeaders(
                newOperation,
                operationV1.Input.ContentHeaders,
                operationV1.Input.Headers,
                operationV1.Output.HeadersToReturn);

            return newOperation;
        }

        /// <summary>
        /// Lazy iterator: filtering happens only when the result is enumerated. Yields each content
        /// header whose DisplayName matches no name in a new EntityHeaders list; a null list yields
        /// nothing. The match uses ==, so it is case-sensitive.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<HeaderV1> GetCustomHeadersFromContentHeaders(
            System.Collections.Generic.List<HeaderV1> headersV1)
        {
            if (headersV1 != null)
            {
                var entityHeaders = new EntityHeaders();

                foreach (var inputHeader in headersV1)
                {
                    if (entityHeaders.AllHeaders.FirstOrDefault(h => h.Name == inputHeader.DisplayName) == null)
                    {
                        yield return inputHeader;
                    }
                }
            }
        }

        /// <summary>
        /// A header is custom only if neither the request list nor the general list has its name;
        /// for example, a name such as X-Trace-Id that appears in neither list is yielded.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<HeaderV1> GetCustomHeadersFromRequestOrGeneralHeaders(
            System.Collections.Generic.List<HeaderV1> headersV1)
        {
            if (headersV1 != null)
            {
                var requestHeaders = new RequestHeaders();
                var generalHeaders = new GeneralHeaders();

                foreach (var header in headersV1)
                {
                    var requestHeader = requestHeaders.AllHeaders.FirstOrDefault(h => h.Name == header.DisplayName);
                    var generalHeader = generalHeaders.AllHeaders.FirstOrDefault(h => h.Name == header.DisplayName);

                    if (requestHeader == null && generalHeader == null)
                    {
                        yield return header;
                    }
                }
            }
        }

        /// <summary>
        /// Response counterpart: a header is custom only when neither the response list nor the
        /// general list has its name.
        /// </summary>
        private static System.Collections.Generic.IEnumerable<HeaderV1> GetCustomHeadersFromResponseOrGeneralHeaders(
            System.Collections.Generic.List<HeaderV1> headersV1)
        {
            if (headersV1 != null)
            {
                var responseHeaders = new ResponseHeaders();
                var generalHeaders = new GeneralHeaders();

                foreach (var header in headersV1)
                {
                    var responseHeader = responseHeaders.AllHeaders.FirstOrDefault(h => h.Name == header.DisplayName);
                    var generalHeader = generalHeaders.AllHeaders.FirstOrDefault(h => h.Name == header.DisplayName);

                    if (responseHeader == null && generalHeader == null)
                    {
                        yield return header;
                    }
                }
            }
        }

        /// <summary>
        /// Writes 1.0 settings onto the standard header lists the owner already holds, matching
        /// names exactly. contentHeaders may be null, but inputHeaders and outputHeaders are
        /// enumerated directly and must not be null. Names with no match are skipped.
        /// </summary>
        private static void SetHeaders(
            IHttpHeaders headersOwner,
            System.Collections.Generic.List<HeaderV1> contentHeaders,
            System.Collections.Generic.List<HeaderV1> inputHeaders,
            System.Collections.Generic.List<HeaderV1> outputHeaders)
        {
            if (contentHeaders != null)
            {
                foreach (var inputHeader in contentHeaders)
                {
                    var entityHeader =
                        headersOwner.EntityHeaders.AllHeaders.FirstOrDefault(h => h.Name == inputHeader.DisplayName);
                    if (entityHeader != null)
                    {
                        entityHeader.Value = inputHeader.Value;
                        // As with custom headers, a blank value makes the header mandatory.
                        entityHeader.IsMandatory = string.IsNullOrWhiteSpace(inputHeader.Value);
                        entityHeader.AllowOverride = inputHeader.AllowOverride;
                    }
                }
            }

            foreach (var inputHeader in inputHeaders)
            {
                var requestHeader =
                    headersOwner.RequestHeaders.AllHeaders.FirstOrDefault(h => h.Name == inputHeader.DisplayName);
                var generalHeader =
                    headersOwner.GeneralHeaders.AllHeaders.FirstOrDefault(h => h.Name == inputHeader.DisplayName);

                // When a name is in both lists, the request header gets the settings and the
                // general header is left unchanged.
                if (requestHeader != null)
                {
                    requestHeader.Value = inputHeader.Value;
                    requestHeader.IsMandatory = string.IsNullOrWhiteSpace(inputHeader.Value);
                    requestHeader.AllowOverride = inputHeader.AllowOverride;
                }
                else if (generalHeader != null)
                {
                    generalHeader.Value = inputHeader.Value;
                    generalHeader.IsMandatory = string.IsNullOrWhiteSpace(inputHeader.Value);
                    generalHeader.AllowOverride = inputHeader.AllowOverride;
                }
            }

            foreach (var outputHeader in outputHeaders)
            {
                var responseHeader =
                    headersOwner.ResponseHeaders.AllHeaders.FirstOrDefault(h => h.Name == outputHeader.DisplayName);
                var generalHeader =
                    headersOwner.GeneralHeaders.AllHeaders.FirstOrDefault(h => h.Name == outputHeader.DisplayName);

                // Output headers get only the value and the include-in-output flag; the response
                // list is checked before the general list.
                if (responseHeader != null)
                {
                    responseHeader.Value = outputHeader.Value;
                    responseHeader.RequestedToBeIncludedInOutput = true;
                }
                else if (generalHeader != null)
                {
                    generalHeader.Value = outputHeader.Value;
                    generalHeader.RequestedToBeIncludedInOutput = true;
                }
            }
        }
    }
}
