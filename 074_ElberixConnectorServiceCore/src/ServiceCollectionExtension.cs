/*
 * Registers the connector's services in a dependency-injection container. The partner,
 * configuration, relay, miscellaneous and execution areas each get a queue service, worker
 * managers and health checks, and logging gets its providers and a list of live categories. Most
 * registrations follow one pattern: the concrete type is registered once under a broad interface
 * (IWorkerManager, IQueueService or ICanCacheData), and factories map its own interface and
 * IHostedService to that same instance, so the host runs the object that other services call.
 * Queue interfaces are then wrapped in a monitoring decorator through Decorate. StartupOptions can
 * drop single worker managers, and enableHttpPoll set to false swaps each poll request worker for
 * a Null service.
 */
using System;
using System.Linq;
using System.Reflection;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.DependencyInjection.Extensions;
using Microsoft.Extensions.Diagnostics.HealthChecks;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Elberix.Connector.Service.Core.Areas.Configuration.HealthCheck;
using Elberix.Connector.Service.Core.Areas.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Configuration.Services;
using Elberix.Connector.Service.Core.Areas.Execution.HealthCheck;
using Elberix.Connector.Service.Core.Areas.Execution.Services;
using Elberix.Connector.Service.Core.Areas.HealthCheck;
using Elberix.Connector.Service.Core.Areas.Logging;
using Elberix.Connector.Service.Core.Areas.Management;
using Elberix.Connector.Service.Core.Areas.Miscellaneous.HealthCheck;
using Elberix.Connector.Service.Core.Areas.Miscellaneous.Services;
using Elberix.Connector.Service.Core.Areas.Partner.HealthCheck;
using Elberix.Connector.Service.Core.Areas.Partner.Repositories;
using Elberix.Connector.Service.Core.Areas.Partner.Services;
using Elberix.Connector.Service.Core.Areas.Queue.Services;
using Elberix.Connector.Service.Core.Areas.Relay.HealthCheck;
using Elberix.Connector.Service.Core.Areas.Relay.Services;
using Elberix.Connector.Service.Core.Areas.Runtime.Services;
using Elberix.Connector.Service.Core.DbContext;
using Elberix.Connector.Service.Core.Startup;

namespace Elberix.Connector.Service.Core
{
    public static class ServiceCollectionExtension
    {
        /// <summary>
        /// TDb only closes the repository's generic type, and TConfig closes the execution
        /// service's. This area has no HTTP poll switch, so its registrations are fixed apart from
        /// what startupOptions drops.
        /// </summary>
        public static IServiceCollection AddPartnerServices<TConfig, TDb>(this IServiceCollection services, StartupOptions startupOptions)
            where TConfig : CoreConnectorConfigurationBase
            where TDb : ConnectorDbContextBase
        {
            // The repository resolves as IPartnerRepository and also appears among the
            // ICanCacheData services, and both give the same singleton.
            AddSingletonWithCache<IPartnerRepository, PartnerRepository<TDb>>(services);

            // When startupOptions says this worker manager should not start,
            // IPartnerManagementExecutionService and its health check are both left unregistered.
            services.AddWorkerManager<IPartnerManagementExecutionService, PartnerManagementExecutionService<TConfig>, PartnerManagementExecutionServiceCheck>(startupOptions);
            services.AddQueueService<IPartnerManagementQueueService, PartnerManagementQueueService, PartnerManagementQueueServiceMonitoringDecorator, PartnerQueueServiceHealthCheck>();
            return services;
        }

        public static IServiceCollection AddConfigurationServices<T>(this IServiceCollection services, bool enableHttpPoll, StartupOptions startupOptions)
            where T : CoreConnectorConfigurationBase, new()
        {
            services.AddQueueService<IConfigurationQueueService, ConfigurationQueueService, ConfigurationQueueServiceMonitoringDecorator, ConfigurationQueueServiceHealthCheck>();
            // The cast in the next registration depends on IConfigurationPushService resolving to
            // ConfigurationPushService<T>. With any other implementation type here, that cast
            // throws InvalidCastException when the host resolves its hosted services.
            services.AddSingleton<IConfigurationPushService, ConfigurationPushService<T>>();
            // The push service is also a hosted service: the host starts it as it starts the others, on the same instance.
            services.AddSingleton<IHostedService>(provider => (ConfigurationPushService<T>)provider.GetRequiredService<IConfigurationPushService>());
            services.AddSingleton<IBasicConfigurationSupportService, BasicConfigurationSupportService<T>>();

            services.AddWorkerManager<IConfigurationExecutionService, ConfigurationExecutionService<T>, ConfigurationExecutionServiceCheck>(startupOptions);
            // When polling is on, request and response are both worker managers with health
            // checks. When it is off, only a Null request service is registered, as a plain
            // singleton: it is not hosted, has no health check, and IConfigurationResponseService
            // is not registered at all.
            if (enableHttpPoll)
            {
                services.AddWorkerManager<IConfigurationRequestService, ConfigurationHttpPollService, ConfigurationRequestServiceCheck>(startupOptions);
                services.AddWorkerManager<IConfigurationResponseService, ConfigurationResponseService, ConfigurationResponseServiceCheck>(startupOptions);
            }
            else
            {
                services.AddSingleton<IConfigurationRequestService, NullConfigurationRequestService>();
            }

            return services;
        }

        public static IServiceCollection AddRelayServices(this IServiceCollection services, bool enableHttpPoll, StartupOptions startupOptions)
        {
            services.AddQueueService<IRelayQueueService, RelayQueueService, RelayQueueServiceMonitoringDecorator, RelayQueueServiceHealthCheck>();

            services.AddWorkerManager<IRelayExecutionService, RelayExecutionService, RelayExecutionServiceCheck>(startupOptions);
            // Same switch as in the configuration area: the Null relay request service replaces
            // both poll workers when enableHttpPoll is false.
            if (enableHttpPoll)
            {
                services.AddWorkerManager<IRelayRequestService, RelayHttpPollService, RelayRequestServiceCheck>(startupOptions);
                services.AddWorkerManager<IRelayResponseService, RelayResponseService, RelayResponseServiceCheck>(startupOptions);
            }
            else
            {
                services.AddSingleton<IRelayRequestService, NullRelayRequestService>();
            }

            return services;
        }

        public static IServiceCollection AddMiscServices<T>(this IServiceCollection services, bool enableHttpPoll, StartupOptions startupOptions)
            where T : CoreConnectorConfigurationBase, new()
        {
            services.AddQueueService<IMiscQueueService, MiscQueueService, MiscQueueServiceMonitoringDecorator, MiscQueueServiceHealthCheck>();
            // T closes the generic MiscExecutionService, which is the same closed type that
            // AddLogging names in its default categories when called with the same T.
            services.AddWorkerManager<IMiscExecutionService, MiscExecutionService<T>, MiscExecutionServiceCheck>(startupOptions);
            if (enableHttpPoll)
            {
                services.AddWorkerManager<IMiscRequestService, MiscHttpPollService, MiscRequestServiceCheck>(startupOptions);
                services.AddWorkerManager<IMiscResponseService, MiscResponseService, MiscResponseServiceCheck>(startupOptions);
            }
            else
            {
                services.AddSingleton<IMiscRequestService, NullMiscRequestService>();
            }

            return services;
        }

        public static IServiceCollection AddExecutionService(this IServiceCollection services, bool enableHttpPoll, StartupOptions startupOptions)
        {
            services.AddQueueService<IExecutionQueueService, ExecutionQueueService, ExecutionQueueServiceMonitoringDecorator, ExecutionQueueServiceHealthCheck>();
            // The execution area registers no execution worker manager of its own, only its queue
            // plus, when polling is on, the request and response workers.
            if (enableHttpPoll)
            {
                services.AddWorkerManager<IExecutionRequestService, ExecutionHttpPollService, ExecutionRequestServiceCheck>(startupOptions);
                services.AddWorkerManager<IExecutionResponseService, ExecutionResponseService, ExecutionResponseServiceCheck>(startupOptions);
            }
            else
            {
                services.AddSingleton<IExecutionRequestService, NullExecutionRequestService>();
            }

            return services;
        }

        /// <summary>
        /// T is only used to name the generic execution services in the default live-logging
        /// categories.
        /// </summary>
        public static IServiceCollection AddLogging<T>(this IServiceCollection services, IConfiguration configuration, EnabledCategory[] enabledLiveLoggingCategories) 
            where T : CoreConnectorConfigurationBase, new()
        {
            // The factory delays SetupLoggingService until ILogCategoryService is first resolved.
            // Configuration is read at that moment, and a type lacking LoggingCategoryAttribute
            // fails then, not at registration.
            services.AddSingleton<ILogCategoryService>(provider => SetupLoggingService());
            services.AddSingleton<ILiveLogger, LiveLogger>();

            // Each ILoggerProvider registration adds another sink, and the logging factory writes
            // to every registered provider. LiveLoggerProvider and NotepadLoggerProvider are
            // always added.
            services.AddSingleton<ILoggerProvider, LiveLoggerProvider>();
            // A missing key gives false, so the Log4Net provider is only added when the setting is
            // explicitly true.
            var enableLog4Net = configuration.GetValue<bool>("Logging:Log4Net:Enabled");
            if (enableLog4Net)
            {
                services.AddSingleton<ILoggerProvider, Log4NetProvider>();
            }
            var enableRemote = configuration.GetValue<bool>("Logging:Remote:Enabled");
            services.AddSingleton<ILoggerProvider, NotepadLoggerProvider>();

            return services;

            ILogCategoryService SetupLoggingService()
            {
                // When the Logging:Live section binds to nothing, Get returns null and default
                // settings are built from the caller's enabledLiveLoggingCategories followed by
                // the built-in list, with Union dropping items that compare equal. When the
                // section does bind, both of those lists are ignored. A null
                // enabledLiveLoggingCategories makes Union throw ArgumentNullException, but only
                // on the default path.
                var logSettings = configuration.GetSection("Logging:Live")?.Get<LiveLoggingSettings>() ?? new LiveLoggingSettings
                {
                    EnabledCategories = enabledLiveLoggingCategories.Union(new[]
                    {
                        new EnabledCategory
                        {
                            // Category is the type's full name and ShortName comes from its
                            // LoggingCategoryAttribute. GetCustomAttribute returns null when the
                            // attribute is absent, so the following property access then throws.
                            // The generic entries below strip the backtick suffix:
                            // "...MiscExecutionService`1[[...]]" split at '`' keeps
                            // "...MiscExecutionService". Some entries use literal strings in place
                            // of typeof.
                            Category = typeof(ExecutionHttpPollService).FullName,
                            ShortName = typeof(ExecutionHttpPollService).GetCustomAttribute<LoggingCategoryAttribute>().LoggingCategory
                        },
                        new EnabledCategory
                        {
                            Category = typeof(ExecutionResponseService).FullName,
                            ShortName = typeof(ExecutionResponseService).GetCustomAttribute<LoggingCategoryAttribute>().LoggingCategory
                        },
                        new EnabledCategory
                        {
                            Category = typeof(Elberix.Connector.Service.Core.Areas.Metadata.Services.MetadataHttpPollService).FullName,
                            ShortName = typeof(Elberix.Connector.Service.Core.Areas.Metadata.Services.MetadataHttpPollService).GetCustomAttribute<LoggingCategoryAttribute>().LoggingCategory
                        },
                        new EnabledCategory
                        {
                            Category = typeof(Elberix.Connector.Service.Core.Areas.Metadata.Services.MetadataResponseService).FullName,
                            ShortName = typeof(Elberix.Connector.Service.Core.Areas.Metadata.Services.MetadataResponseService).GetCustomAttribute<LoggingCategoryAttribute>().LoggingCategory
                        },
                        new EnabledCategory
                        {
                            Category = "Elberix.Connector.Assembly.Areas.Metadata.Services",
                            ShortName = "MetadataExecutionService"
                        },
                        new EnabledCategory
                        {
                            Category = typeof(MiscHttpPollService).FullName,
                            ShortName = typeof(MiscHttpPollService).GetCustomAttribute<LoggingCategoryAttribute>().LoggingCategory
                        },
                        new EnabledCategory
                        {
                            Category = typeof(MiscExecutionService<T>).FullName?.Split('`')[0],
                            ShortName = typeof(MiscExecutionService<T>).GetCustomAttribute<LoggingCategoryAttribute>().LoggingCategory
                        },
                        new EnabledCategory
                        {
                            Category = typeof(MiscResponseService).FullName,
                            ShortName = typeof(MiscResponseService).GetCustomAttribute<LoggingCategoryAttribute>().LoggingCategory
                        },
                        new EnabledCategory
                        {
                            Category = typeof(ConfigurationHttpPollService).FullName,
                            ShortName = typeof(ConfigurationHttpPollService).GetCustomAttribute<LoggingCategoryAttribute>().LoggingCategory
                        },
                        new EnabledCategory
                        {
                            Category = typeof(ConfigurationExecutionService<T>).FullName?.Split('`')[0],
                            ShortName = typeof(ConfigurationExecutionService<T>).GetCustomAttribute<LoggingCategoryAttribute>().LoggingCategory
                        },
                        new EnabledCategory
                        {
                            Category = typeof(ConfigurationResponseService).FullName,
                            ShortName = typeof(ConfigurationResponseService).GetCustomAttribute<LoggingCategoryAttribute>().LoggingCategory
                        },
                        new EnabledCategory
                        {
                            Category = typeof(ExecutionQueueService).FullName,
                            ShortName = "ExecutionQueueService"
                        },
                        new EnabledCategory
                        {
                            Category = typeof(ConfigurationQueueService).FullName,
                            ShortName = "ConfigurationQueueService"
                        },
                        new EnabledCategory
                        {
                            Category = typeof(MiscQueueService).FullName,
                            ShortName = "MiscQueueService"
                        },
                        new EnabledCategory
                        {
                            Category = "Elberix.Connector.ApiConnector.Service.Areas.Metadata.Services.MetadataQueueService",
                            ShortName = "MetadataQueueService"
                        }
                    }).ToArray()
                };
                // Built once, because the registration above is a singleton.
                return new LogCategoryService(logSettings);
            };
        }

        /// <summary>
        /// Wraps the existing registration of TInterface in TDecorator and keeps its lifetime. Only
        /// the first descriptor for TInterface is wrapped; Replace removes that same first one. It
        /// must run after TInterface is registered, otherwise it throws InvalidOperationException.
        /// </summary>
        public static void Decorate<TInterface, TDecorator>(this IServiceCollection services) 
            where TInterface : class
            where TDecorator : class, TInterface
        {
            var wrappedDescriptor = services.FirstOrDefault(s => s.ServiceType == typeof(TInterface));
            if (wrappedDescriptor == null)
                throw new InvalidOperationException(typeof(TInterface).Name + " is not registered");

            // TInterface is declared as an explicit argument type, so the wrapped instance fills
            // the decorator's TInterface constructor parameter, and its other parameters come from
            // the provider.
            var objectFactory = ActivatorUtilities.CreateFactory(typeof(TDecorator),new []{typeof(TInterface)});
            // The old descriptor survives only inside this closure. The decorator therefore gets
            // the original implementation, not a fresh resolve of TInterface, which would return
            // the decorator itself.
            services.Replace(ServiceDescriptor.Describe(typeof(TInterface), s => (TInterface)objectFactory(s, new[] { s.CreateInstance(wrappedDescriptor) }),wrappedDescriptor.Lifetime));
        }

        /// <summary>
        /// Rebuilds a service from a descriptor that is no longer in the collection. The three
        /// branches cover the three kinds of descriptor: fixed instance, factory and implementation
        /// type.
        /// </summary>
        private static object CreateInstance(this IServiceProvider services, ServiceDescriptor descriptor)
        {
            if (descriptor.ImplementationInstance != null)
                return descriptor.ImplementationInstance;
            if (descriptor.ImplementationFactory != null)
                return descriptor.ImplementationFactory(services);
            // ActivatorUtilities returns the container's registration of ImplementationType if
            // there is one; otherwise it constructs a new object, filling constructor parameters
            // from the provider.
            return ActivatorUtilities.GetServiceOrCreateInstance(services, descriptor.ImplementationType);
        }

        /// <summary>
        /// Makes one TU instance serve as IWorkerManager, as T and as IHostedService. A null
        /// startupOptions registers unconditionally.
        /// </summary>
        public static IServiceCollection AddWorkerManager<T, TU>(this IServiceCollection services, StartupOptions startupOptions)
            where T : class
            where TU : class, IWorkerManager, T, IHostedService
        {
            if(startupOptions != null && !startupOptions.ShouldStartWorkerManager<T>())
                return services;

            // This is the only registration that constructs TU. The two factories below only look
            // the instance up, so the worker the host starts is the one that callers of T receive.
            services.AddSingleton<IWorkerManager, TU>();
            // Resolving any T here first resolves every IWorkerManager singleton, then picks the
            // one that is a TU. For example, resolving IRelayExecutionService instantiates all
            // registered worker managers and returns the RelayExecutionService among them.
            services.AddSingleton<T, TU>(provider => provider.GetServices<IWorkerManager>().FirstOrDefault(service => service is TU) as TU);
            services.AddSingleton<IHostedService, TU>(provider => provider.GetServices<T>().FirstOrDefault(service => service is TU) as TU);
            return services;
        }

        /// <summary>
        /// Same single-instance pattern for cache-capable services: TU is constructed once as
        /// ICanCacheData and T is a lookup into that list.
        /// </summary>
        public static IServiceCollection AddSingletonWithCache<T, TU>(this IServiceCollection services)
            where T : class
            where TU : class, ICanCacheData, T
        {
            services.AddSingleton<ICanCacheData, TU>();
            services.AddSingleton<T, TU>(provider => provider.GetServices<ICanCacheData>().FirstOrDefault(service => service is TU) as TU);

            return services;
        }

        /// <summary>
        /// The skip check here also prevents the health check from being added when the worker
        /// manager is left out. Without nameOfHealthCheck, the check is named after its type, for
        /// example "RelayExecutionServiceCheck".
        /// </summary>
        public static IServiceCollection AddWorkerManager<T, TU, THealthCheck>(this IServiceCollection services, StartupOptions startupOptions = null, string nameOfHealthCheck = null)
            where T : class, IWorkerManager
            where TU : class, T, IHostedService
            where THealthCheck : WorkerManagerHealthCheckBase<T>
        {
            if(startupOptions != null && !startupOptions.ShouldStartWorkerManager<T>())
                return services;

            services.AddWorkerManager<T, TU>(startupOptions);
            // The "WorkerManager" tag lets health endpoints filter these checks apart from the
            // queue checks tagged "QueueService".
            services.AddHealthChecks().AddCheck<THealthCheck>(nameOfHealthCheck ?? typeof(THealthCheck).Name, tags: new []{"WorkerManager"});
            return services;
        }

        /// <summary>
        /// After this runs, T resolves to TDecorator wrapping TU, while IQueueService and
        /// IHostedService still resolve to the bare TU. Only callers of T go through the monitoring
        /// decorator.
        /// </summary>
        public static IServiceCollection AddQueueService<T, TU, TDecorator>(this IServiceCollection services)
            where T : class, IQueueService
            where TU : class, T, IHostedService
            where TDecorator: class, T
        {
            // This is the single construction point of TU. The hosted and T registrations below
            // look it up by type among all IQueueService singletons.
            services.AddSingleton<IQueueService, TU>();
            services.AddSingleton<IHostedService, TU>(provider => provider.GetServices<IQueueService>().FirstOrDefault(service => service is TU) as TU);
            // Decorate below replaces this descriptor. Its factory then becomes the wrapped one
            // that CreateInstance calls, so the decorator receives the shared TU rather than a
            // second copy.
            services.AddSingleton<T, TU>(provider => provider.GetServices<IQueueService>().FirstOrDefault(service => service is TU) as TU);

            // This must follow the T registration above; run earlier, it would find no descriptor
            // for T and throw.
            services.Decorate<T, TDecorator>();

            return services;
        }

        public static IServiceCollection AddQueueService<T, TU, TDecorator, THealthCheck>(this IServiceCollection services, string nameOfHealthCheck = null)
            where T : class, IQueueService
            where TU : class, T, IHostedService
            where TDecorator : class, T
            where THealthCheck : QueueServiceHealthCheckBase<T>
        {
            services.AddQueueService<T, TU, TDecorator>();
            // The default name is the health check's type name, as for worker managers.
            services.AddHealthChecks().AddCheck<THealthCheck>(nameOfHealthCheck ?? typeof(THealthCheck).Name, tags: new []{"QueueService"});
            return services;
        }

        /// <summary>
        /// A lighter variant with no decorator and no hosted service. Only TU must implement
        /// IQueueService, and T is any interface it exposes. Resolving T returns the TU singleton
        /// from the IQueueService list.
        /// </summary>
        public static IServiceCollection AddQueueService<T, TU>(this IServiceCollection services) 
            where T : class 
            where TU : class, IQueueService, T
        {
            services.AddSingleton<IQueueService, TU>();
            services.AddSingleton<T, TU>(provider => provider.GetServices<IQueueService>().FirstOrDefault(service => service is TU) as TU);

            return services;
        }
    }
}
