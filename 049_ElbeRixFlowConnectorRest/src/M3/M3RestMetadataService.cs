/*
 * Exposes an M3 REST system as a browsable metadata tree for a flow designer. The tree has one
 * fixed root, the programs under it, each program's transactions as operations, and the input and
 * output fields of a transaction as parameters. Each lookup reads the connector configuration,
 * builds a RestApi from the design-time basic credentials, and sends a GET to a list program under
 * the MRS001MI path. The request goes through GetResponse, which retries once when the server
 * answers 401. The body is parsed as V2 or older JSON depending on the configured API level, and
 * any failure while mapping is turned into an exception built from the server's error record.
 */
using ElbeRix.Flow.ApiConnector;
using ElbeRix.Flow.ApiConnector.AssemblyApi;
using ElbeRix.Flow.ApiConnector.Contracts;
using ElbeRix.Flow.ApiConnector.Contracts.MetadataService;
using ElbeRix.Flow.Connector.Rest.Configuration;
using ElbeRix.Flow.Connector.Rest.M3.Configuration;
using ElbeRix.Flow.Connector.Rest.M3.Model;
using ElbeRix.Flow.Engine.Model.Variables;
using ElbeRix.Flow.Connector.TaskAuthorization;
using ElbeRix.Framework.Serialization;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.Http;

namespace ElbeRix.Flow.Connector.Rest.M3
{
    /// <summary>
    /// The designer calls these methods in tree order. GetOperations needs a program node returned
    /// by GetChildNodes. GetParameters needs an operation that is an M3RestTransactionDescription
    /// built by GetOperations, because its MINM is read back from it.
    /// </summary>
    public class M3RestMetadataService : IApiConnectorMetadataService
    {
        /// <summary>
        /// Shared by every RestApi created here and used to parse each response body.
        /// </summary>
        private readonly ISerializer _serializer;

        public M3RestMetadataService(ISerializer serializer)
        {
            _serializer = serializer;
        }
        /// <summary>
        /// Needs no configuration or network call. The identifier "root" is the only one for which
        /// GetChildNodes returns anything.
        /// </summary>
        public GetRootNodesResponse GetRootNodes(GetRootNodesRequest request)
        {
            return new GetRootNodesResponse
            {
                ApiTreeNodes = new List<ApiTreeNode>
                {
                    new ApiTreeNode("root", "M3 Rest API")
                    {
                        Operations = new List<OperationDescription>(),
                        ChildNodes = null
                    }
                }
            };
        }
        /// <summary>
        /// Copies only the base URL and the design-time basic username and password. Every metadata
        /// call therefore authenticates with design-time credentials, never runtime ones. This
        /// assumes Auth, AuthSettings and BasicSettings are all set in the configuration.
        /// </summary>
        private RestConnectorConfiguration GetRestConnectorConfig(M3RestConnectorConfiguration m3RestConnectorConfiguration)
        {
            var restConnectorConfiguration = new RestConnectorConfiguration
            {
                AuthenticationConfiguration = new RestConnectorAuthenticationConfiguration
                {
                    Username = m3RestConnectorConfiguration.Auth.AuthSettings.BasicSettings.DesignTimeUsername,
                    Password = m3RestConnectorConfiguration.Auth.AuthSettings.BasicSettings.DesignTimePassword
                },
                BaseUrl = m3RestConnectorConfiguration.BaseUrl
            };
            return restConnectorConfiguration;
        }


        /// <summary>
        /// Only the root node has children, and they are the M3 programs. For any other node,
        /// including a program node, the result is an empty list; a program's contents come from
        /// GetOperations instead.
        /// </summary>
        public GetChildNodesResponse GetChildNodes(GetChildNodesRequest request)
        {
            // The check is an exact, case-sensitive string comparison against the identifier
            // handed out by GetRootNodes.
            if (request.ApiTreeNode.Identifier != "root")
            {
                return new GetChildNodesResponse
                {
                    ApiTreeNodes = new List<ApiTreeNode>()
                };
            }
            
            var m3RestConfig = ConnectorConfiguration.FromDictionary<M3RestConnectorConfiguration>(request.Configuration);
            
            var restApi = new RestApi(GetRestConnectorConfig(m3RestConfig), _serializer);
            // For example, a V2 configuration with AdditionalPath "/m3/" gives
            // "m3/m3api-rest/v2/execute/MRS001MI", to which the list program name is appended.
            string apiVersionBasePath = GetApiVersionBasePath(m3RestConfig);
            var restRequest = new RestRequest
            {
                Url = apiVersionBasePath + "/LstPrograms;returncols=MINM,OBNM,MIDS;metadata=false;maxrecs=0",
                OperationSecurityConfigurations = new List<OperationSecurityConfiguration>()
            };
            
            // The GET runs outside the try block, so transport failures are not rewrapped by the
            // catch below.
            var response = GetResponse(restRequest, restApi, m3RestConfig, request);
            
            try
            {
                // V2 wraps records in a list of result sets and only the first is read. Older
                // levels return the records directly in MIRecords. Both shapes are indexed by
                // column name.
                if (m3RestConfig.ApiVersionType == M3RestApiLevel.V2)
                {
                    // FirstOrDefault gives null when there is no result set, and the exception
                    // that follows then lands in the catch below.
                    var v2Response = restApi.ParseResponse<MIV2JsonResponse>(restRequest, response).MIV2Results.FirstOrDefault();
                    return new GetChildNodesResponse
                    {
                        ApiTreeNodes = v2Response.Records.Select(mi =>
                        {
                            var identifier = mi["MINM"];
                            var description = mi["MIDS"];
                            // For example, a record with MINM "P1" and MIDS "Items" produces
                            // identifier "P1" and display name "P1 - Items".
                            var displayName = identifier + " - " + description;
                            var programTreeNode = new ApiTreeNode(identifier, displayName)
                            {
                                Description = description,
                                ParentNodes = new[]
                                {
                                    new ParentNode
                                    {
                                        // Each program node gets exactly one parent, the root node
                                        // that was requested, copied by display name and
                                        // identifier.
                                        DisplayName = request.ApiTreeNode.DisplayName,
                                        Identifier = request.ApiTreeNode.Identifier
                                    }
                                }
                            };
                            return programTreeNode;
                        }).ToList()
                    };
                }
                
                // This is reached only when the API level is not V2. It mirrors the V2 branch
                // field for field.
                var taskResponse = restApi.ParseResponse<MIResponse>(restRequest, response);
                return new GetChildNodesResponse
                {
                    ApiTreeNodes = taskResponse.MIRecords.Select(mi =>
                    {
                        var identifier = mi["MINM"];
                        var description = mi["MIDS"];
                        var displayName = identifier + " - " + description;
                        var programTreeNode = new ApiTreeNode(identifier, displayName)
                        {
                            Description = description,
                            ParentNodes = new[]
                            {
                                new ParentNode
                                {
                                    DisplayName = request.ApiTreeNode.DisplayName,
                                    Identifier = request.ApiTreeNode.Identifier
                                }
                            }
                        };
                        return programTreeNode;
                    }).ToList()
                };
            }
            catch
            {
                // Any exception from parsing or mapping ends up here, and the same response is
                // read a second time as an error record. If that parse also fails, its exception
                // propagates in place of this one.
                var error = restApi.ParseResponse<ErrorMessage>(restRequest, response);
                throw new System.Exception("Metadata call to M3 failed with code:" + error.Code + "\r\nMessage:" + error.Message);
            }
        }
        /// <summary>
        /// This is the single send path for all four lookups. Auth is applied with the flag false
        /// and the GET is sent. On a 401 only, auth is applied again with the flag true and the GET
        /// is repeated once. The second response is returned whatever its status. Any other status,
        /// such as 500, is returned at once for the caller to parse.
        /// </summary>
        private static HttpResponseMessage GetResponse(RestRequest restRequest, IRestApi api, M3RestConnectorConfiguration m3RestConfig, GetMetadataRequest request)
        {
            // ConnectorName is taken from the incoming request so the auth helper can tell which
            // connector is asking.
            M3RestConnector.ApplyDesignTimeAuth(restRequest, m3RestConfig, api, request.ConnectorName, false);
            var response = api.Get(restRequest);
            if (response.StatusCode == HttpStatusCode.Unauthorized)
            {
                M3RestConnector.ApplyDesignTimeAuth(restRequest, m3RestConfig, api, request.ConnectorName, true);
                response = api.Get(restRequest);
            }

            return response;
        }
        /// <summary>
        /// Lists the transactions of one program. The program identifier from the tree node is
        /// appended as the MINM query value.
        /// </summary>
        public GetOperationsResponse GetOperations(GetOperationsRequest request)
        {
            var m3RestConfig = ConnectorConfiguration.FromDictionary<M3RestConnectorConfiguration>(request.Configuration);
            
            var restApi = new RestApi(GetRestConnectorConfig(m3RestConfig), _serializer);
            string apiVersionBasePath = GetApiVersionBasePath(m3RestConfig);
            // Unlike the list-programs URL, this one adds a query string, so the node identifier
            // is concatenated into the URL without escaping.
            var restRequest = new RestRequest
            {
                Url = apiVersionBasePath + "/LstTransactions;returncols=MINM,TRNM,TRDS,SIMU;metadata=false;maxrecs=0?MINM=" + request.ApiTreeNode.Identifier,
                OperationSecurityConfigurations = new List<OperationSecurityConfiguration>()
            };
            
            var response = GetResponse(restRequest, restApi, m3RestConfig, request);
            
            try
            {
                if (m3RestConfig.ApiVersionType == M3RestApiLevel.V2)
                {
                    var v2Response = restApi.ParseResponse<MIV2JsonResponse>(restRequest, response).MIV2Results.FirstOrDefault();
                    return new GetOperationsResponse
                    {
                        Operations = new List<OperationDescription>(v2Response.Records.Select(mi =>
                        {
                            var identifier = mi["TRNM"];
                            var description = mi["TRDS"];
                            // The separator is added only when TRDS has non-whitespace text. For
                            // example, TRNM "T1" with TRDS "" gives "T1", and with TRDS "Add"
                            // gives "T1 - Add".
                            var displayName = identifier + (string.IsNullOrWhiteSpace(description) ? "" : " - ") + description;
                            // The third argument is true unless the SIMU column equals "M"
                            // exactly. The fourth argument keeps the record's own MINM so that
                            // GetParameters can query the fields later.
                            var task = new M3RestTransactionDescription(identifier, displayName, mi["SIMU"] != "M", mi["MINM"])
                            {
                                Description = description,
                                ParentNodes = request.ApiTreeNode.ParentNodes.Union(
                                    new[]
                                    {
                                        new ParentNode
                                        {
                                            // The parent path is the program node's own parents
                                            // followed by the program node itself. For a program
                                            // under root this gives root, then the program. Union
                                            // drops entries that compare equal.
                                            DisplayName = request.ApiTreeNode.DisplayName,
                                            Identifier = request.ApiTreeNode.Identifier
                                        }
                                    }).ToArray(),
                                AuthorizationRequirements = new AuthorizationRequirements(
                                    new List<IAuthorizationDefinition> { new BasicAuthorizationDefinition() })
                            };
                            return task;
                        }))
                    };
                }
                
                // This is the older-format counterpart of the V2 branch above and maps the same
                // columns.
                var taskResponse = restApi.ParseResponse<MIResponse>(restRequest, response);
                return new GetOperationsResponse
                {
                    Operations = new List<OperationDescription>(taskResponse.MIRecords.Select(mi =>
                        {
                            var identifier = mi["TRNM"];
                            var description = mi["TRDS"];
                            var displayName = identifier + (string.IsNullOrWhiteSpace(description) ? "" : " - ") + description;
                            var task = new M3RestTransactionDescription(identifier, displayName, mi["SIMU"] != "M", mi["MINM"])
                            {
                                Description = description,
                                ParentNodes = request.ApiTreeNode.ParentNodes.Union(
                                    new[]
                                    {
                                        new ParentNode
                                        {
                                            DisplayName = request.ApiTreeNode.DisplayName,
                                            Identifier = request.ApiTreeNode.Identifier
                                        }
                                    }).ToArray(),
                                AuthorizationRequirements = new AuthorizationRequirements(
                                    new List<IAuthorizationDefinition> { new BasicAuthorizationDefinition() })
                            };
                            return task;
                        }))
                };
            }
            catch
            {
                var error = restApi.ParseResponse<ErrorMessage>(restRequest, response);
                throw new System.Exception("Metadata call to M3 failed with code:" + error.Code + "\r\nMessage:" + error.Message);
            }
        }

        /// <summary>
        /// The parameters are assembled in a fixed order: input fields first, then the matrix
        /// parameters, then one output tree. Input and output fields come from two separate GETs,
        /// so each call costs at least two round trips, and up to four if both hit a 401.
        /// </summary>
        public GetParametersResponse GetParameters(GetParametersRequest request)
        {
            var parameters = new List<MethodParameterDescription>(GetInputParameters(request));
            parameters.AddRange(GetDefaultMatrixParameters());
            parameters.Add(GetOutputParameter(request));
            return new GetParametersResponse { Parameters = parameters };
        }
        private List<M3RestInputFieldDescription> GetInputParameters(GetParametersRequest request)
        {
            var m3RestConfig = ConnectorConfiguration.FromDictionary<M3RestConnectorConfiguration>(request.Configuration);
            var restApi = new RestApi(GetRestConnectorConfig(m3RestConfig), _serializer);
            string apiVersionBasePath = GetApiVersionBasePath(m3RestConfig);
            var restRequest = new RestRequest
            {
                Url = apiVersionBasePath + "/LstFields;returncols=FLNM,FLDS,MAND,TYPE;metadata=false;maxrecs=0?MINM=" + (request.Operation as M3RestTransactionDescription).MINM + "&TRNM=" + request.Operation.Identifier + "&TRTP=I",
                OperationSecurityConfigurations = new List<OperationSecurityConfiguration>()
            };
            
            var response = GetResponse(restRequest, restApi, m3RestConfig, request);
            
            try
            {
                if (m3RestConfig.ApiVersionType == M3RestApiLevel.V2)
                {
                    var v2Response = restApi.ParseResponse<MIV2JsonResponse>(restRequest, response)
                        .MIV2Results.FirstOrDefault();
                    // The list is built from the sorted sequence and then sorted descending on
                    // IsMandatory, which puts mandatory fields first. OrderByDescending is stable,
                    // so the server's order is kept within the mandatory group and within the
                    // optional group.
                    return new List<M3RestInputFieldDescription>(v2Response
                        .Records.Select(mi =>
                        {
                            var name = mi["FLNM"];
                            var description = mi["FLDS"];
                            var ret = new M3RestInputFieldDescription(
                                name,
                                name + " - " + description,
                                mi["MAND"] == "1")
                            {
                                Description = description
                            };
                            // For example, TYPE "N" gives System.Decimal, while "A" or an empty
                            // value gives System.String.
                            ret.DotNetTypeName = mi["TYPE"] == "N" ? typeof(decimal).FullName : typeof(string).FullName;
                            return ret;
                        })
                        .OrderByDescending(description => description.IsMandatory));
                }
                
                var taskResponse = restApi.ParseResponse<MIResponse>(restRequest, response);
                return new List<M3RestInputFieldDescription>(taskResponse
                    .MIRecords.Select(mi =>
                    {
                        var name = mi["FLNM"];
                        var description = mi["FLDS"];
                        var ret = new M3RestInputFieldDescription(
                            name,
                            name + " - " + description,
                            mi["MAND"] == "1")
                        {
                            Description = description
                        };
                        ret.DotNetTypeName = mi["TYPE"] == "N" ? typeof(decimal).FullName : typeof(string).FullName;
                        return ret;
                    })
                    .OrderByDescending(description => description.IsMandatory));
            }
            catch
            {
                var error = restApi.ParseResponse<ErrorMessage>(restRequest, response);
                // Only this error code is tolerated. It yields no input fields, while every other
                // code still throws.
                if (error.Code == "CR43303")
                {
                    //This is a special case where the M3 API doesn't have a parameter registered for a particular transaction.
                    //Just treat it as non query, but we'll give one record of output.  This was found for DistCalc/GetRow
                    return new List<M3RestInputFieldDescription>();
                }
                throw new System.Exception("Metadata call to M3 failed with code:" + error.Code + "\r\nMessage:" + error.Message);
            }
        }

        /// <summary>
        /// Adds one optional integer parameter, readtimeoutmillis, that every transaction gets. Its
        /// default is 120000 milliseconds, which is 120 seconds.
        /// </summary>
        private List<M3RestMatrixParameter> GetDefaultMatrixParameters()
        {
            var readTimeoutParameter = new M3RestMatrixParameter("readtimeoutmillis", "readtimeoutmillis", false)
            {
                DefaultValue = "120000",
                Description = "Amount of time to wait for response from job"
            };
            readTimeoutParameter.DotNetTypeName = typeof(int).FullName;
            return new List<M3RestMatrixParameter>
            {
                readTimeoutParameter
            };
        }
        
        /// <summary>
        /// The output tree is built before the response is parsed, so that it is complete even in
        /// the tolerated error case. The shape is Output, holding HttpStatusCode, ReasonPhrase,
        /// AllHeaders, OK and Error. OK holds Program, Transaction and a Records table limited to
        /// 100 rows.
        /// </summary>
        private OutputParamterDescription GetOutputParameter(GetParametersRequest request)
        {
            var m3RestConfig = ConnectorConfiguration.FromDictionary<M3RestConnectorConfiguration>(request.Configuration);
            var restApi = new RestApi(GetRestConnectorConfig(m3RestConfig), _serializer);
            string apiVersionBasePath = GetApiVersionBasePath(m3RestConfig);
            var restRequest = new RestRequest
            {
                Url = apiVersionBasePath + "/LstFields;returncols=FLNM,FLDS,TYPE;metadata=false;maxrecs=0?MINM=" + (request.Operation as M3RestTransactionDescription).MINM + "&TRNM=" + request.Operation.Identifier + "&TRTP=O",
                OperationSecurityConfigurations = new List<OperationSecurityConfiguration>()
            };
            
            var response = GetResponse(restRequest, restApi, m3RestConfig, request);
            // RowIndex is always the first column of the Records table. The fields the server
            // returns are appended after it.
            var rowParameters = new List<MethodParameterDescription>
            {
                new OutputParamterDescription("RowIndex", "RowIndex", WorkflowVariable.VariableType.Simple)
            };
            var recordsParam = new OutputParamterDescription("Records", "Records", WorkflowVariable.VariableType.Table, rowParameters)
            {
                RowLimit = 100
            };
            var recordParameters = new List<MethodParameterDescription>
            {
                new OutputParamterDescription("Program", "Program", WorkflowVariable.VariableType.Simple),
                new OutputParamterDescription("Transaction", "Transaction", WorkflowVariable.VariableType.Simple),
                recordsParam
            };
            var okParam = new OutputParamterDescription("OK", "OK", WorkflowVariable.VariableType.Simple, recordParameters);

            var outputParameters = new List<MethodParameterDescription>
            {
                new OutputParamterDescription("HttpStatusCode", "HttpStatusCode", WorkflowVariable.VariableType.Simple),
                new OutputParamterDescription("ReasonPhrase", "ReasonPhrase", WorkflowVariable.VariableType.Simple),
                new OutputParamterDescription("AllHeaders", "AllHeaders", WorkflowVariable.VariableType.Simple),
                okParam,
                DLLConverter.GetOutputParamterDescription("Error", "Error", typeof(ErrorMessage))
            };
            
            try
            {
                if (m3RestConfig.ApiVersionType == M3RestApiLevel.V2)
                {
                    var v2Response = restApi.ParseResponse<MIV2JsonResponse>(restRequest, response).MIV2Results.FirstOrDefault();
                    // The output fields are added to rowParameters, the list already handed to the
                    // Records table. The final order is RowIndex followed by the fields in the
                    // order the server lists them.
                    rowParameters.AddRange(v2Response.Records.Select(mi =>
                    {
                        var identifier = mi["FLNM"];
                        var description = mi["FLDS"];
                        var outputField = new M3RestOutputFieldDescription(identifier, identifier + " - " + description)
                        {
                            Description = description
                        };
                        // Output fields use the same TYPE rule as inputs: "N" maps to decimal and
                        // anything else maps to string.
                        outputField.DotNetTypeName = mi["TYPE"] == "N" ? typeof(decimal).FullName : typeof(string).FullName;
                        return outputField;
                    }));
                    return new OutputParamterDescription("Output", "Output", WorkflowVariable.VariableType.Simple, outputParameters);
                }
                
                var taskResponse = restApi.ParseResponse<MIResponse>(restRequest, response);
                rowParameters.AddRange(taskResponse.MIRecords.Select(mi =>
                {
                    var identifier = mi["FLNM"];
                    var description = mi["FLDS"];
                    var outputField = new M3RestOutputFieldDescription(identifier, identifier + " - " + description)
                    {
                        Description = description
                    };
                    outputField.DotNetTypeName = mi["TYPE"] == "N" ? typeof(decimal).FullName : typeof(string).FullName;
                    return outputField;
                }));
                // The same Output tree is returned on both API levels. Only the row columns
                // differ.
                return new OutputParamterDescription("Output", "Output", WorkflowVariable.VariableType.Simple, outputParameters);
            }
            catch
            {
                var error = restApi.ParseResponse<ErrorMessage>(restRequest, response);
                // With this code the tree is returned with RowIndex as its only row column.
                if (error.Code == "CR43303")
                {
                    //This is a special case where the M3 API doesn't have a parameter registered for a particular transaction.
                    //Just treat it as non query, but we'll give one record of output.  This was found for DistCalc/GetRow
                    return new OutputParamterDescription("Output", "Output", WorkflowVariable.VariableType.Simple, outputParameters);
                }
                throw new System.Exception("Metadata call to M3 failed with code:" + error.Code + "\r\nMessage:" + error.Message);
            }
        }

        /// <summary>
        /// Lists the three description types this service creates, yielded lazily in a fixed order.
        /// </summary>
        public IEnumerable<System.Type> ContractTypes
        {
            get
            {
                yield return typeof(M3RestTransactionDescription);
                yield return typeof(M3RestInputFieldDescription);
                yield return typeof(M3RestOutputFieldDescription);
            }
        }
        
        /// <summary>
        /// Builds the path relative to the base URL. AdditionalPath is trimmed of slashes at both
        /// ends and a null value becomes empty. "/v2" is inserted only for the V2 level. For
        /// example, a null AdditionalPath on an older level gives "/m3api-rest/execute/MRS001MI".
        /// </summary>
        private string GetApiVersionBasePath(M3RestConnectorConfiguration m3RestConfig)
        {
            string additionalPath = m3RestConfig.AdditionalPath?.Trim('/') ?? string.Empty;
            string apiVersionStr = m3RestConfig.ApiVersionType == M3RestApiLevel.V2 ? "/v2" : string.Empty;
            return $"{additionalPath}/m3api-rest{apiVersionStr}/execute/MRS001MI";
        }
    }
}
