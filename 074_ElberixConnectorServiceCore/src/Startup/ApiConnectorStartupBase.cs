/*
 * Extends the base startup's service registration with a metadata queue service and, depending on
 * configuration, either the HTTP-poll metadata request and response workers or a null request
 * service. The base registrations always run first. Then the queue service is added together with
 * its monitoring decorator and health check. Last comes the polling choice.
 */
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Identity;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Elberix.Connector.Service.Core.Areas.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Logging;
using Elberix.Connector.Service.Core.Areas.Metadata.HealthCheck;
using Elberix.Connector.Service.Core.Areas.Metadata.Services;
using Elberix.Connector.Service.Core.DbContext;

using Microsoft.Extensions.Hosting;
using ElbeRix.Flow.Engine;
using Elberix.Connector.Service.Core.Areas.Configuration.Util;

namespace Elberix.Connector.Service.Core.Startup;

public abstract class ApiConnectorStartupBase<TConfig> : StartupBase<TConfig>
    where TConfig : CoreConnectorConfigurationBase, new()
{
    protected ApiConnectorStartupBase(IWebHostEnvironment env, IConfiguration configuration) : base(env, configuration)
    {
    }

    protected override void ConfigureServicesBase<TDb>(IServiceCollection services, IConfiguration configuration, StartupOptions startupOptions = null)
    {
        base.ConfigureServicesBase<TDb>(services, configuration, startupOptions);

        services.AddQueueService<IMetadataQueueService, MetadataQueueService, MetadataQueueServiceMonitoringDecorator, MetadataQueueServiceHealthCheck>();

        // Polling defaults to on. A missing key gives null and enables it. Any present value is
        // read as a bool, so only a value such as "false" turns polling off.
        bool enableHttpPoll = configuration.GetValue<string>("ServiceInformation:EnableHttpPoll") == null ||
            configuration.GetValue<bool>("ServiceInformation:EnableHttpPoll");

        if (enableHttpPoll)
        {
            services.AddWorkerManager<IMetadataRequestService, MetadataHttpPollService, MetadataRequestServiceCheck>(startupOptions);
            services.AddWorkerManager<IMetadataResponseService, MetadataResponseService, MetadataResponseServiceCheck>(startupOptions);
        }
        else
        {
            // With polling off, only the request role is filled, so that consumers of
            // IMetadataRequestService still resolve. No response service is registered in this
            // branch.
            services.AddSingleton<IMetadataRequestService, NullMetadataRequestService>();
        }
    }
}
