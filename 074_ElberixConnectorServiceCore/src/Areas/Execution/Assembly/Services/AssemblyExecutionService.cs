/*
 * Runs connector operations that are methods in a loaded .NET assembly, taking execution requests
 * from a queue and processing them in workers. The outer service registers logging categories,
 * sets scaling defaults and passes its dependencies to each worker it builds in CreateNewWorker. A
 * worker checks that the connector configuration exists, decodes the base64 operation description
 * and finds the target method by reflection. It then builds input and output parameter lists,
 * creates an instance of the declaring type and calls the method either once or once for each
 * element of an iterated input. Results go into a JSON object keyed by the request's target name,
 * and binary payloads are collected in a separate dictionary.
 */
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.Logging;
using Newtonsoft.Json.Linq;
using Elberix.Connector.ApiConnector.Shared.DesignTime;
using Elberix.Connector.ApiConnector.Shared.Metadata.Model;
using Elberix.Connector.Runtime.Services;
using Elberix.Connector.Service.Core.Areas.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Configuration.Repositories;
using Elberix.Connector.Service.Core.Areas.Execution.Assembly.Model;
using Elberix.Connector.Service.Core.Areas.Execution.Exceptions;
using Elberix.Connector.Service.Core.Areas.Execution.Model;
using Elberix.Connector.Service.Core.Areas.Execution.Services;
using Elberix.Connector.Service.Core.Areas.Logging;
using Elberix.Connector.Service.Core.Areas.Metadata.Attributes;
using Elberix.Connector.Service.Core.Areas.Metadata.Exceptions;
using Elberix.Connector.Service.Core.Areas.Metadata.Services;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Service.Core.Areas.Runtime.Model;
using Elberix.Connector.Service.Core.Areas.Runtime.Repositories;
using Elberix.Connector.Service.Core.Areas.Runtime.Services;
using Elberix.Connector.Service.Core.Startup;
using Elberix.Connector.Shared;
using Elberix.Connector.Shared.Execution;
using Elberix.EventAggregator;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using System.Transactions;

namespace Elberix.Connector.Service.Core.Areas.Execution.Assembly.Services
{
    /// <summary>
    /// The attribute, the LoggingCategory override and both AddCategory calls in the constructor
    /// all use the same key constant, so every log entry from this service falls under one
    /// category.
    /// </summary>
    [LoggingCategory(LoggingCategoryKey)]
    public sealed class AssemblyExecutionService<TConfig> : ExecutionServiceBase, IExecutionService, IWorkerManager where TConfig : CoreConnectorConfigurationBase
    {
        public const string LoggingCategoryKey = "AssemblyExecutionService";

        /// <summary>
        /// These dependencies are captured once and handed unchanged to every worker that
        /// CreateNewWorker builds.
        /// </summary>
        private readonly System.Reflection.Assembly assembly;
        private readonly IServiceProvider serviceProvider;
        private readonly ILoggerFactory loggerFactory;
        private readonly IExecutionQueueService executionQueueService;
        private readonly IConfigurationRepository<TConfig> configurationRepository;
        private readonly IAssemblyOperationMetadataService<TConfig, AssemblyContainer, AssemblyMethodMetadata> metadataService;
        private readonly IKnownTypeRepository knownTypeRepository;
        private readonly ILogCategoryService categoryService;

        public AssemblyExecutionService(
            IServiceProvider serviceProvider,
            IScalingSettingsRepository scalingSettingsRepository,
            ILoggerFactory loggerFactory,
            IExecutionQueueService executionQueueService,
            IAssemblyBasedConnector assemblyBasedConnector,
            IConfigurationRepository<TConfig> configurationRepository,
            IAssemblyOperationMetadataService<TConfig,AssemblyContainer,AssemblyMethodMetadata> metadataService,
            IKnownTypeRepository knownTypeRepository,
            IEnvironmentService environmentService,
            IEventAggregator eventAggregator,
            ILogCategoryService categoryService,
            ILogger<AssemblyExecutionService<TConfig>> logger) : base(executionQueueService, logger, eventAggregator, environmentService, scalingSettingsRepository)
        {
            // The connector supplies the assembly, and every later reflection lookup (type,
            // method, declaring type) searches only this assembly.
            this.assembly = assemblyBasedConnector.Assembly;
            this.serviceProvider = serviceProvider;
            this.loggerFactory = loggerFactory;
            this.executionQueueService = executionQueueService;
            this.configurationRepository = configurationRepository;
            this.metadataService = metadataService;
            this.knownTypeRepository = knownTypeRepository;
            this.categoryService = categoryService;
            // The category is registered under the generic type and also under a fixed string
            // name. Both map to the same key, so loggers created with either name share the
            // category.
            this.categoryService.AddCategory<AssemblyExecutionService<TConfig>>(LoggingCategoryKey);
            this.categoryService.AddCategory("Elberix.Connector.Assembly.AssemblyExecutionService", LoggingCategoryKey);
        }

        public override string Name => "Assembly Execution";

        public override string? LoggingCategory => LoggingCategoryKey;

        /// <summary>
        /// Starts from the base defaults and replaces only the worker bounds: at least 10 and at
        /// most 100 workers. All other settings keep their base values.
        /// </summary>
        public override ServiceScalingSettings GetDefaultSettings()
        {
            var defaults = base.GetDefaultSettings();
            defaults.MinWorkers = 10;
            defaults.MaxWorkers = 100;
            return defaults;
        }

        /// <summary>
        /// Each worker gets the service itself as its IWorkerManager, the service's cancellation
        /// token and logger, and the shared assembly, so all workers look up methods in the same
        /// assembly.
        /// </summary>
        protected override IWorker CreateNewWorker()
        {
            return new ExecutionWorker(this.serviceProvider, this.loggerFactory, 
                this.executionQueueService, this.metadataService, this.knownTypeRepository, 
                this.configurationRepository, 
                this.categoryService, 
                this.Logger, this.EnvironmentService, assembly, this.CancellationToken, this, this.EventAggregator);
        }

        /// <summary>
        /// The nested worker uses the outer TConfig, so configurations it loads and passes to
        /// called methods have the connector's own configuration type.
        /// </summary>
        private sealed class ExecutionWorker : QueueWorkerBase<ExecutionRequestQueueItem, ExecutionResponseQueueItem, ExecutionRequestMessage, ExecutionResponseMessage>
        {
            private readonly IServiceProvider serviceProvider;
            private readonly ILoggerFactory loggerFactory;
            private readonly IAssemblyOperationMetadataService<TConfig, AssemblyContainer, AssemblyMethodMetadata> metadataService;
            private readonly IKnownTypeRepository knownTypeRepository;
            private readonly IConfigurationRepository<TConfig> configurationRepository;
            private readonly ILogCategoryService categoryService;
            private readonly System.Reflection.Assembly assembly;

            public ExecutionWorker(IServiceProvider serviceProvider, 
                ILoggerFactory loggerFactory, IExecutionQueueService queueService, 
                IAssemblyOperationMetadataService<TConfig,AssemblyContainer, AssemblyMethodMetadata> metadataService,
                IKnownTypeRepository knownTypeRepository,
                IConfigurationRepository<TConfig> configurationRepository,
                ILogCategoryService categoryService,
                Microsoft.Extensions.Logging.ILogger logger, IEnvironmentService environmentService, System.Reflection.Assembly assembly, CancellationToken cancellationToken, IWorkerManager workerManager, IEventAggregator eventAggregator) :
                base(queueService, workerManager, environmentService, logger, eventAggregator, cancellationToken)
            {
                this.serviceProvider = serviceProvider;
                this.loggerFactory = loggerFactory;
                this.metadataService = metadataService;
                this.knownTypeRepository = knownTypeRepository;
                this.configurationRepository = configurationRepository;
                this.categoryService = categoryService;
                this.assembly = assembly;
            }

            /// <summary>
            /// Keeps the base validation results and only appends an error when no configuration
            /// exists for the ConnectorId. A missing connector is therefore reported through
            /// validation and no exception is thrown.
            /// </summary>
            protected override async Task<MessageValidationResults> ValidateInput(ExecutionRequestQueueItem request, CancellationToken cancellationToken)
            {
                MessageValidationResults r = await base.ValidateInput(request, cancellationToken);
                TConfig configuration = await this.configurationRepository.GetConfigurationByIdAsync(request.Message.ConnectorId, request.RequestContext, cancellationToken);

                if (configuration == null)
                {
                    r.ErrorMessages.Add($"Service does not recognize connector with id '{request.Message.ConnectorId}'");
                }

                return r;
            }

            /// <summary>
            /// Resolves the target method in three steps, each tried only when the previous one
            /// finds nothing: by OperationAttribute Id, then by a unique name, then by name plus
            /// input types. It throws GenericMetadataException when the type or the final lookup is
            /// missing.
            /// </summary>
            private static MethodInfo? FindMethod(System.Reflection.Assembly assembly, AssemblyMethodMetadata operation)
            {
                Type? type = assembly.GetType(operation.DeclaringType);
                if (type == null)
                {
                    throw new GenericMetadataException($"Could not find type '{operation.DeclaringType}' in assembly '{assembly.FullName}'");
                }

                // first, look for the specific method we want to call
                MethodInfo? result = type.GetMethods().FirstOrDefault(m => m.GetCustomAttribute<OperationAttribute>()?.Id == operation.Identifier);

                // A match on the attribute Id wins even when other methods share the same name.
                if (result != null)
                {
                    return result;
                }

                // second, look for the method by name (assume no overloads)
                var methods = type.GetMethods().Where(m => m.Name == operation.Name).ToList();
                // Only an exact count of one is accepted. Zero matches or several overloads, for
                // example two methods named "Send", fall through to the type-based lookup.
                if (methods?.Count == 1)
                {
                    return methods.First();
                }

                // third, look for the method by name and argument types
                var argTypes = operation.Inputs.Select(d => Type.GetType(d.DotNetTypeName));
                // Argument types come from each input's DotNetTypeName in declaration order, so
                // the order of the metadata inputs must match the method's parameter order.
                var method = type.GetMethod(operation.Name, argTypes.ToArray());
                if (method == null)
                {
                    throw new GenericMetadataException($"Could not find method '{operation.Name}' in type '{operation.DeclaringType}' in assembly '{assembly.FullName}'");
                }

                return method;
            }

            /// <summary>
            /// Decodes the command, loads the configuration, resolves the method, builds the
            /// Operation, creates the instance and invokes it, then packs the results. Errors
            /// raised while invoking become a failed response, but errors in the earlier setup
            /// steps propagate to the caller.
            /// </summary>
            protected override async Task<ExecutionResponseMessage?> InternalDoJob(ExecutionRequestMessage request, IRequestContext requestContext, CancellationToken cancellationToken)
            {
                // The operation description arrives base64 encoded and is deserialized using the
                // known types. A null result means the payload was not a task configuration.
                var command = OperationRuntimeConfigurationUtils.FromBase64(request.OperationInformation, this.knownTypeRepository.KnownTypes);

                if (command == null)
                {
                    throw new GenericExecutionException("Unexpected input, expected TaskConfiguration, got something else");
                }

                // Get the configurattion where we get some context we need
                var config = await this.configurationRepository.GetConfigurationByIdAsync(request.ConnectorId, requestContext, cancellationToken);

                // Each connector gets its own logging category named after the configuration,
                // matching the logger created for the execution context below. The context is
                // disposed when the method returns.
                this.categoryService.AddCategory(config.Name, $"Connector '{config.Name}'");

                using ExecutionContext<TConfig> context = new()
                {
                    Partner = requestContext.Partner,
                    Logger = this.loggerFactory.CreateLogger(config.Name),
                    CorrelationId = request.CorrelationId,
                    Configuration = config,
                    CancellationToken = cancellationToken,
                    OutputParameters = command.OutputRuntimeValues
                };
                
                MethodInfo methodInfo;
                Operation operation;
                object? instance;
                JToken input;
                JObject jResults;
                Dictionary<Guid,byte[]> binaryData;

                // Find the operation 
                AssemblyMethodMetadata fromCommand = command.ConvertOperation<AssemblyMethodMetadata>(this.knownTypeRepository.KnownTypes);
                // Lookup failures throw GenericMetadataException here, outside any try block, so
                // they do not become a failed ExecutionResponseMessage.
                methodInfo = AssemblyExecutionService<TConfig>.ExecutionWorker.FindMethod(this.assembly, fromCommand);

                // The parameter definitions come from the resolved method's metadata, and the
                // command only supplies runtime values, which are matched onto those definitions.
                var inputs = metadataService.ListInputParameters(methodInfo).Select(s => InputParameter.FromMetadata(s)).ToList();
                Utils.PopulateRuntimeValuesOnInputParameters(inputs, command.InputRuntimeValues);

                var outputs = metadataService.ListOutputParameters(methodInfo).Select(s => OutputParameter.FromShared(s)).ToList();
                Utils.PopulateRuntimeValuesOnOutputParameters(outputs, command.OutputRuntimeValues);

                // Only Task and Task<T> return types count as awaitable. Any other return type,
                // such as ValueTask, is treated as synchronous and goes through
                // AssemblyCaller.Call.
                operation = new Operation()
                {
                    DeclaringType = fromCommand.DeclaringType,
                    DisplayName = fromCommand.DisplayName,
                    Name = fromCommand.Name,
                    Id = fromCommand.Identifier,
                    Inputs = inputs,
                    Outputs = outputs,
                    IsAwaitable = methodInfo.ReturnType == typeof(System.Threading.Tasks.Task) || (methodInfo.ReturnType.IsGenericType && methodInfo.ReturnType.GetGenericTypeDefinition() == typeof(Task<>)),
                    Version = fromCommand.Version
                };


                Logger.LogInformation(request.CorrelationId, requestContext.Partner, $"Executing '{operation.DisplayName}' [{operation.Name}]");

                // The operation's parameter types must be loadable before the instance is created
                // and the call converts JSON arguments.
                AssemblyCaller.MakeSureDotNetTypesLoaded(operation, this.assembly);

                // When the request carries a username, the credentials change the configuration
                // before the instance is built, so the constructor sees the overridden values.
                instance = CreateInstance(this.serviceProvider, request.Username, request.Password, methodInfo, context);
                // Parameters must be valid JSON. A parse error here is outside the try blocks and
                // propagates.
                input = JToken.Parse(request.Parameters);
                jResults = new ();
                binaryData = new ();

                // This is the case when we have no iterator
                if (string.IsNullOrWhiteSpace(command.Iterator))
                {
                    // Any exception from the call or from result conversion is turned into a
                    // response with HasFailed set and only the exception message kept.
                    try
                    {
                        // Assume operation works on inputs and returns one (or none) outputs
                        object? result;
                        if (operation.IsAwaitable)
                        {
                            // The iterator item argument is null because the whole input is used
                            // once.
                            result = await AssemblyCaller.CallAsync(methodInfo, operation, input, request.BinaryData, null, instance, config, cancellationToken);
                        }
                        else
                        {
                            result = AssemblyCaller.Call(methodInfo, operation, input, request.BinaryData, null, instance, config);
                        }

                        // The result is stored when the operation declares no outputs, or when its
                        // first output is not marked Omitted. A null result is never added.
                        if (!operation.Outputs.Any() || !(operation.Outputs.First().Omitted))
                        {
                            if (result != null)
                            {
                                // A result that is itself a Task is not written into the response.
                                if (result is not Task)
                                {
                                    // ConvertToTrinket may add binary payloads to binaryData,
                                    // which the final response returns next to the JSON.
                                    jResults.Add(request.TargetName, ConvertToFlow.ConvertToTrinket(result.GetType(), result, operation.Outputs.FirstOrDefault(), binaryData));
                                }
                            }
                        }
                    }
                    catch (Exception e)
                    {
                        return new ExecutionResponseMessage()
                        {
                            HasFailed = true,
                            ErrorMessage = e.Message
                        };
                    }
                }
                else
                {
                    // Build for an iterator to work on

                    try
                    {
                        // Assume that the iterator is on a typical input with a non-null json value (looping array)
                        var fContinueOnError = command.IteratorOptions.HasFlag(IteratorOptions.ContinueOnError);

                        // This works on scalar and typical arrays
                        var jInput = input[command.Iterator];
                        // Each iteration adds an object of the form {"result": value} to this
                        // array, in input order.
                        JArray jArray = new JArray();
                        
                        // Each element of the iterated input property is passed as the item
                        // argument, together with the full input. If the property is missing, the
                        // enumeration fails and the outer catch returns a failed response.
                        foreach (var itInput in jInput)
                        {
                            try
                            {
                                object? result;
                                if (operation.IsAwaitable)
                                {
                                    result = await AssemblyCaller.CallAsync(methodInfo, operation, input, request.BinaryData, itInput, instance, config, cancellationToken);
                                }
                                else
                                {
                                    result = AssemblyCaller.Call(methodInfo, operation, input, request.BinaryData, itInput, instance, config);
                                }

                                // Null results are skipped, so the array can be shorter than the
                                // input. For example, with three items where the second returns
                                // null, the array has two entries. If the second item throws and
                                // ContinueOnError is set, the array has three entries with a null
                                // in the middle.
                                if (result != null)
                                {
                                    JObject jResult = new JObject()
                                    {
                                        { "result",  ConvertToFlow.ConvertToTrinket(result.GetType(), result, operation.Outputs.FirstOrDefault(), binaryData) }
                                    };

                                    jArray.Add(jResult);
                                }
                            }
                            catch when (fContinueOnError)
                            {
                                // Add an empty result for the failed item
                                JObject jResult = new JObject()
                                {
                                    { "result",  null }
                                };

                                // Without ContinueOnError the exception reaches the outer catch
                                // and the whole request fails, which discards any results already
                                // collected.
                                jArray.Add(jResult);
                            }
                        }

                        // With a blank target name the array is stored under a placeholder key, so
                        // the response JSON always has exactly one property in the iterator case.
                        if (!string.IsNullOrWhiteSpace(request.TargetName))
                        {
                            jResults.Add(request.TargetName, jArray);
                        }
                        else
                        {
                            jResults.Add("not_important", jArray);
                        }
                    }
                    catch (Exception e)
                    {
                        return new ExecutionResponseMessage()
                        {
                            HasFailed = true,
                            ErrorMessage = e.Message
                        };
                    }
                }

                // A successful response carries the serialized result object and any binary data
                // gathered during conversion.
                return new ExecutionResponseMessage()
                {
                    Response = jResults.ToString(),
                    BinaryData = binaryData
                };
            }

            /// <summary>
            /// Looks up a method by the declaring type's full name and by OperationAttribute Id.
            /// Unlike FindMethod, it has no fallbacks and returns null instead of throwing when
            /// nothing matches.
            /// </summary>
            private MethodInfo? GetMethodInfo(Operation operation)
            {
                var foundType = assembly.GetTypes().FirstOrDefault(t => t.FullName == operation.DeclaringType);
                return foundType?.GetMethods().FirstOrDefault(m => m.GetCustomAttribute<OperationAttribute>() != null && m.GetCustomAttribute<OperationAttribute>().Id == operation.Id);
            }

            /// <summary>
            /// Types with a public parameterless constructor are created directly, without the
            /// context. Other types are built by ActivatorUtilities, which passes the execution
            /// context as an explicit argument and resolves the remaining constructor parameters
            /// from the service provider.
            /// </summary>
            private static object? CreateInstance(IServiceProvider serviceProvider, string? username, string? password, MethodInfo mInfo, ExecutionContext<TConfig> context)
            {
                object? instance = null;

                // A null, empty or whitespace username leaves the stored credentials unchanged.
                // When a username is present, the password is applied even if it is null.
                if (!string.IsNullOrWhiteSpace(username))
                {
                    ApplyCredentialsToCtorArgument(username, password, context);
                }

                var type = mInfo.DeclaringType;
                if (type != null)
                {
                    if (type.GetConstructor(Type.EmptyTypes) != null)
                    {
                        instance = Activator.CreateInstance(type);
                    }
                    else
                    {
                        instance = ActivatorUtilities.CreateInstance(serviceProvider, type, context);
                    }
                }

                return instance;
            }

            /// <summary>
            /// Changes the configuration object held by the context, which is the same object later
            /// passed to AssemblyCaller for the call.
            /// </summary>
            private static void ApplyCredentialsToCtorArgument(string username, string? password, ExecutionContext<TConfig> context)
            {
                context.Configuration.OverrideUsername(username);
                context.Configuration.OverridePassword(password);
            }
        }
    }
}
