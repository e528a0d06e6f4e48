/*
 * Builds the shared ASP.NET Core startup for a connector service: a subclass supplies the
 * configuration type T, the XML known types and a database context TDb, then calls
 * ConfigureServicesBase to register services and ConfigureBase to build the request pipeline.
 * ConfigureServicesBase settles UIEnabled from the "UI:ServiceUIEnabled" setting, and
 * ConfigureBase reads it again to decide whether static files, Razor Pages and the Blazor hub are
 * wired up, so the services step must run first. The database kind is read lazily from
 * configuration and cached; it decides which background services are added. Data protection keys
 * and Identity stores both live in TDb.
 */
using Microsoft.AspNetCore.Authentication;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.DataProtection;
using Microsoft.AspNetCore.Diagnostics.HealthChecks;
using Microsoft.AspNetCore.Hosting;
using Microsoft.AspNetCore.Identity;
using Microsoft.AspNetCore.Mvc.Formatters;
using Microsoft.EntityFrameworkCore;
using Microsoft.Extensions.Configuration;
using Microsoft.Extensions.DependencyInjection;
using Microsoft.Extensions.FileProviders;
using Microsoft.Extensions.Hosting;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Primitives;
using Elberix.Connector.Runtime;
using Elberix.Connector.Runtime.Services;
using Elberix.Connector.Service.Core.Areas.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Configuration.Repositories;
using Elberix.Connector.Service.Core.Areas.Configuration.Services;
using Elberix.Connector.Service.Core.Areas.FeatureControl.Services;
using Elberix.Connector.Service.Core.Areas.FlowServer.Services;
using Elberix.Connector.Service.Core.Areas.HealthCheck;
using Elberix.Connector.Service.Core.Areas.Identity;
using Elberix.Connector.Service.Core.Areas.Logging;
using Elberix.Connector.Service.Core.Areas.Management;
using Elberix.Connector.Service.Core.Areas.Management.Database.Model;
using Elberix.Connector.Service.Core.Areas.Management.Database.Services;
using Elberix.Connector.Service.Core.Areas.Management.Services;
using Elberix.Connector.Service.Core.Areas.Monitor.Repositories;
using Elberix.Connector.Service.Core.Areas.Monitor.Services;
using Elberix.Connector.Service.Core.Areas.Queue.Repositories;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Service.Core.Areas.Runtime.Repositories;
using Elberix.Connector.Service.Core.Areas.Workflows;
using Elberix.Connector.Service.Core.DbContext;
using Elberix.Connector.Service.Core.Shared;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Serialization;
using Syncfusion.Blazor;
using Syncfusion.Licensing;

namespace Elberix.Connector.Service.Core.Startup
{
    /// <summary>
    /// T is the connector's configuration type and is passed on to the logging, configuration,
    /// partner and overview registrations; the new() constraint lets those helpers create an
    /// instance.
    /// </summary>
    public abstract class StartupBase<T> where T : CoreConnectorConfigurationBase, new()
    {
        protected IWebHostEnvironment HostingEnvironment;
        /// <summary>
        /// Backing field for CurrentDatabaseType; null until first read.
        /// </summary>
        private DatabaseType? currentDatabaseType;

        /// <summary>
        /// Supplies the extra types that the XML DataContract formatters may meet when reading and
        /// writing request and response bodies; each formatter calls it once.
        /// </summary>
        protected abstract IEnumerable<Type> GetKnownTypes();

        /// <summary>
        /// UIEnabled stays null here and is settled in ConfigureServicesBase unless a subclass sets
        /// it first.
        /// </summary>
        protected StartupBase(IWebHostEnvironment env, IConfiguration configuration)
        {
            HostingEnvironment = env;
            Configuration = configuration;
        }

        public IConfiguration Configuration { get; }

        public virtual bool? UIEnabled { get; set; }

        protected DatabaseType CurrentDatabaseType
        {
            get
            {
                // Resolved once, on first access, and cached in the field, so later changes to the
                // "DbKind" setting have no effect on this instance.
                currentDatabaseType ??= Infrastructure.GetDatabaseType(Configuration, "DbKind", "DbKind");

                return currentDatabaseType.Value;
            }
        }

        /// <summary>
        /// Registration order matters where noted: several lookups below resolve services
        /// registered earlier, and for a repeated interface the last registration is the one a
        /// single GetService call returns.
        /// </summary>
        protected virtual void ConfigureServicesBase<TDb>(IServiceCollection services, IConfiguration configuration, StartupOptions startupOptions = null) where TDb : ConnectorDbContextBase
        {
            services.AddDbContextFactory<TDb>();
            // Keys are stored in the same TDb database, and the application name comes from
            // "ServiceInformation:Id", so keys are kept apart by that id within the store.
            services.AddDataProtection()
                .SetApplicationName(configuration.GetValue<string>("ServiceInformation:Id"))
                .PersistKeysToDbContext<TDb>();

            services.AddLogging<T>(configuration, GetEnabledLiveLoggingCategories());
            services.AddHttpClient();

            // The ??= keeps a value preset by a subclass; otherwise a missing "UI" section or
            // missing key gives true, and a null configuration also gives true.
            UIEnabled ??= configuration?.GetSection("UI").GetValue("ServiceUIEnabled", true) ?? true;

            if (UIEnabled.Value)
            {
                // https://www.telerik.com/support/code-library/implement-custom-navigation-in-a-blazor-server-radzen-app
                // for injecting navigation items into menu
                services.AddSingleton<INavigationItemService, NavigationItemService>();
                services.AddRazorPages();
                // DetailedErrors sends full exception details for circuit failures to the browser.
                services.AddServerSideBlazor().AddCircuitOptions(options => { options.DetailedErrors = true; });

                services.AddSingleton<Areas.Workflows.UI.Pages.LayoutData>();
                // In Blazor Server, scoped services live once per circuit, so each connected
                // browser tab gets its own dialog, notification, tooltip and time zone instances.
                services.AddScoped<IClipboardService, ClipboardService>();
                services.AddScoped<TimeZoneService>();
                services.AddScoped<Radzen.DialogService>();
                services.AddScoped<Radzen.ContextMenuService>();
                services.AddScoped<Radzen.NotificationService>();
                services.AddScoped<Radzen.TooltipService>();
                services.AddScoped<Syncfusion.Blazor.Popups.SfDialogService>();
                services.AddSyncfusionBlazor();

               
                SyncfusionLicenseProvider.RegisterLicense("YOUR_SYNCFUSION_LICENSE_KEY");

                // Default start page provider; because the last registration wins for a single
                // resolve, a later registration of IStartPageComponentProvider replaces this one.
                services.AddSingleton<IStartPageComponentProvider, EmptyStartPageComponentProvider>();
            }
            else
            {
                services.AddMemoryCache();
            }

            services.AddControllers(options =>
            {
                // Adds XML support next to the default JSON formatters, so clients can send and
                // receive XML chosen by content type and Accept header.
                options.InputFormatters.Add(new XmlDataContractSerializerInputFormatter(options)
                {
                    SerializerSettings = new System.Runtime.Serialization.DataContractSerializerSettings
                    {
                        KnownTypes = GetKnownTypes()
                    }
                });
                options.OutputFormatters.Add(new XmlDataContractSerializerOutputFormatter
                {
                    SerializerSettings = new System.Runtime.Serialization.DataContractSerializerSettings
                    {
                        KnownTypes = GetKnownTypes()
                    }
                });
            });

            // Polling is on when the key is absent or set to true: missing gives true, "true"
            // gives true, "false" gives false.
            var enableHttpPoll = configuration.GetValue<string>("ServiceInformation:EnableHttpPoll") == null || configuration.GetValue<bool>("ServiceInformation:EnableHttpPoll");

            // The poll flag and the optional startup options are handed to every one of these
            // registration helpers, so they all agree on whether HTTP polling is active.
            services.AddExecutionService(enableHttpPoll, startupOptions);
            services.AddMiscServices<T>(enableHttpPoll, startupOptions);
            services.AddConfigurationServices<T>(enableHttpPoll, startupOptions);
            services.AddRelayServices(enableHttpPoll, startupOptions);

            // The "explicit" startupservice, responsible for the startup of most other services and parts of the system
            services.AddHostedService<StartupService>();

            services.AddSignalR(options => 
            { 
                // The server sends a keep-alive ping to connected clients every five minutes.
                options.KeepAliveInterval = TimeSpan.FromMinutes(5);
            });

            services.AddPartnerServices<T, TDb>(startupOptions);
            AddIdentity<TDb>(services);

            // Binds the "ServiceInformation" section to a single instance; ConfigureBase later
            // writes HasDatabaseManagement onto the IConnectorServiceInformation it receives.
            services.AddSingleton<IConnectorServiceInformation>(Configuration.GetSection("ServiceInformation").Get<ConnectorServiceInformation>());
            services.AddSingleton<IDateTimeService, DateTimeService>();
            services.AddSingleton<IGuidService, GuidService>();
            services.AddSingleton<IEnvironmentService, EnvironmentService>();
            services.AddSingleton<Areas.Miscellaneous.Repositories.IUIRepository, Areas.Miscellaneous.Repositories.UIRepository>();
            services.AddSingleton<IRequestContextFactory, RequestContextFactory>();
            services.AddSingleton<IQueueServiceManager, QueueServiceManager>();
            services.AddSingleton<IQueueMonitoringSettingsRepository, QueueMonitoringSettingsRepository<TDb>>();
            services.AddSingleton<IQueueRuntimeSettingsRepository, QueueRuntimeSettingsRepository<TDb>>();
            services.AddSingletonWithCache<IScalingSettingsRepository, ScalingSettingsRepository<TDb>>();
            // The factory runs when the list is first resolved and hands back the initial list;
            // that list object is not changed afterwards.
            services.AddSingleton<List<Areas.Miscellaneous.Model.UITaskConfiguration>>(provider =>
            {
                // Use UITaskConfigurations if available or use an empty list
                var initialConfiguration = configuration.GetSection("UI:TaskConfigurations")?.Get<List<Areas.Miscellaneous.Model.UITaskConfiguration>>() ?? new();

                // Register callback to update configuration on change
                ChangeToken.OnChange(
                    () => configuration.GetReloadToken(),
                    () =>
                    {
                        // On every configuration reload the section is read again, and the new
                        // list is pushed into IUIRepository rather than into the registered list;
                        // ChangeToken.OnChange takes a fresh reload token each time, so the
                        // callback keeps firing.
                        var newTaskConfigs = configuration.GetSection("UI:TaskConfigurations")?.Get<List<Areas.Miscellaneous.Model.UITaskConfiguration>>() ?? new();
                        var uiRepository = provider.GetRequiredService<Areas.Miscellaneous.Repositories.IUIRepository>();

                        uiRepository.UpdateConfiguration(newTaskConfigs);
                    }
                );

                return initialConfiguration;
            });
            services.AddSingleton<IConfigurationOverviewService, ConfigurationOverview<T>>(); // AFTER IConfigurationHandler services has been added     
            services.AddSingleton<IAdditionalUIAssembliesProvider, AdditionalUiAssembliesProvider>();
            services.AddSingleton<IFeatureFlagService, FeatureFlagService>();
            services.AddSingleton<IFeatureFlagRepository, FeatureFlagRepository<TDb>>();
            services.AddSingleton<IFeatureFlagProvider, CoreFeatureFlagProvider>();

            // EventAggregator
            services.AddSingleton<Elberix.EventAggregator.IEventAggregator, Areas.Events.EventAggregator>();
            services.AddSingleton<IPartnerSpecificSettingRepository, PartnerSpecificSettingRepository<TDb>>();
            services.AddSingleton<IWorkflowRepository, WorkflowRepository<TDb>>();

            // SQL Server and Postgres get the cleanup, queue monitor and cache refresh background
            // services; Sqlite runs without them; any other value stops startup with
            // NotSupportedException.
            switch (CurrentDatabaseType)
            {
                case DatabaseType.SqlServer:
                case DatabaseType.Postgres:
                    AddNonSqliteServices<TDb>(services);
                    break;
                case DatabaseType.Sqlite:
                    break;
                default:
                    throw new NotSupportedException("Database type not supported");
            }

            // The statistics service is built for the runtime type of the resolved context rather
            // than for TDb, so a registration that returns a more derived context gets a matching
            // service.
            services.AddScoped<IDatabaseStatisticsService>(sp =>
            {
                var dbContext = sp.GetRequiredService<TDb>();
                var serviceType = typeof(DatabaseStatisticsService<>).MakeGenericType(dbContext.GetType());

                return (IDatabaseStatisticsService)ActivatorUtilities.CreateInstance(sp, serviceType);
            }
);
            // When IMigrationDbFactoryProvider is not registered, the IDatabaseManagementService
            // factory below returns null; ConfigureBase checks for that null to set
            // HasDatabaseManagement.
            services.AddSingleton<IDatabaseManagementConfiguration, DatabaseManagementConfiguration<TDb>>();
            services.AddScoped<IAppSettingsUtilityService, AppSettingsUtilityService>();
            // Only a connector that names its contexts for each engine (a migration factory provider) has database management.
            services.AddScoped<IDatabaseManagementService>(sp => sp.GetService<Areas.Management.Database.DbContext.IMigrationDbFactoryProvider>() == null
                ? null : ActivatorUtilities.CreateInstance<DatabaseManagementService<TDb>>(sp));
            services.AddSingleton<WorkflowMetadataService>();
            services.AddSingleton<IManagementService, ManagementService>();
            // Runs ManagementService as a hosted service by reusing the singleton already
            // registered under IManagementService, so one instance serves both roles; the cast
            // yields null if no ManagementService is among those registrations.
            services.AddSingleton<IHostedService, ManagementService>(provider =>
            {
                return provider
                    .GetServices<IManagementService>()
                    .ToList()
                    .FirstOrDefault(service => service is ManagementService) as ManagementService;
            });
        }

        /// <summary>
        /// Background services registered only for server databases; each hosted service starts
        /// with the host.
        /// </summary>
        private static void AddNonSqliteServices<TDb>(IServiceCollection services)
            where TDb : ConnectorDbContextBase
        {
            services.AddHostedService<Areas.Monitor.Services.CleanUpService<TDb>>();
            services.AddHostedService<QueueMonitorBackgroundService<TDb>>();
            services.AddSingleton<IQueueEventLogRepository, QueueEventLogRepository<TDb>>();
            services.AddHostedService<Areas.Management.Services.CleanUpService<TDb>>();
            services.AddHostedService<CacheRefreshManagementService<TDb>>();
        }

        private void AddIdentity<TDb>(IServiceCollection services) where TDb : ConnectorDbContextBase
        {
            // Users and roles are stored through Entity Framework in TDb, the same context that
            // holds the data protection keys.
            services.AddIdentity<IdentityUser, IdentityRole>()
                .AddEntityFrameworkStores<TDb>()
                .AddDefaultTokenProviders();

            services.ConfigureApplicationCookie(options =>
            {
                // Unauthenticated or forbidden cookie requests are redirected to these Identity
                // area pages.
                options.LoginPath = $"/Identity/Account/Login";
                options.LogoutPath = $"/Identity/Account/Logout";
                options.AccessDeniedPath = $"/Identity/Account/AccessDenied";
            });

            services.Configure<IdentityOptions>(options =>
            {
                // Password settings.
                options.Password.RequireDigit = false;
                options.Password.RequireLowercase = false;
                options.Password.RequireNonAlphanumeric = false;
                options.Password.RequireUppercase = false;
                options.Password.RequiredLength = 1;
                options.Password.RequiredUniqueChars = 1;

                // Lockout settings.
                options.Lockout.DefaultLockoutTimeSpan = TimeSpan.FromMinutes(5);
                // After five failed sign-ins an account is locked for five minutes, and this
                // applies to newly created users as well.
                options.Lockout.MaxFailedAccessAttempts = 5;
                options.Lockout.AllowedForNewUsers = true;

                // User settings
                options.User.AllowedUserNameCharacters =
                    "abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789-._@+";
                // Several users may share one email address; user names are limited to the
                // characters listed above.
                options.User.RequireUniqueEmail = false;
            });

            services.AddAuthorization(options =>
            {
                // The IsAdmin policy only checks that an "IsAdmin" claim is present, whatever its
                // value.
                options.AddPolicy("IsAdmin", policyBuilder => { policyBuilder.RequireClaim("IsAdmin"); });
            });

            // Each call adds a named scheme to the same authentication setup; none of the four is
            // made the default here, so endpoints pick them by name.
            services
                .AddAuthentication()
                .AddScheme<AuthenticationSchemeOptions, PartnerAuthenticationHandler>(
                    "PartnerAuthenticationHandler", null);
            services
                .AddAuthentication()
                .AddScheme<AuthenticationSchemeOptions, Flow6ServerAuthenticationHandler>(
                    "Flow6ServerAuthenticationHandler", null);

            services
                .AddAuthentication()
                .AddScheme<AuthenticationSchemeOptions, BasicAuthenticationHandler>(
                    "BasicAuthenticationHandler", null);

            services
                .AddAuthentication()
                .AddScheme<AuthenticationSchemeOptions, PartnerApiKeyAuthenticationHandler>(
                    "PartnerApiKeyAuthenticationHandler", null);
        }

        /// <summary>
        /// Default list of live logging categories is empty; a subclass overrides it to turn
        /// categories on, and ConfigureServicesBase passes the result to AddLogging.
        /// </summary>
        protected virtual EnabledCategory[] GetEnabledLiveLoggingCategories()
        {
            return Array.Empty<EnabledCategory>();
        }

        /// <summary>
        /// Expects ConfigureServicesBase to have run, since both UIEnabled and the
        /// IDatabaseManagementService registration come from it.
        /// </summary>
        protected virtual void ConfigureBase(IApplicationBuilder app, IWebHostEnvironment env,
            UserManager<IdentityUser> userManager, IConnectorServiceInformation connectorServiceInformation)
        {
            var serviceScopeFactory = app.ApplicationServices.GetService<IServiceScopeFactory>();
            // IDatabaseManagementService is scoped, so a scope is created to resolve it; the
            // result only records whether the factory returned an instance.
            connectorServiceInformation.HasDatabaseManagement = serviceScopeFactory.CreateScope().ServiceProvider
                .GetService<IDatabaseManagementService>() != null;

            // Development shows the full exception page; other environments send errors to
            // "/Error" and add the HSTS header.
            if (env.IsDevelopment())
            {
                app.UseDeveloperExceptionPage();
            }
            else
            {
                app.UseExceptionHandler("/Error");
                app.UseHsts();

            }
            // A null UIEnabled counts as disabled, so no UI is served if ConfigureServicesBase
            // never set it.
            if (UIEnabled != null && UIEnabled.Value == true)
            {
                app.UseStaticFiles();

                try
                {
                    // Load UI Resources
                    var assembly = Assembly.GetExecutingAssembly();
                    // Serves the embedded DefaultUI resources as a second static file source after
                    // the normal web root; a failure here is logged and startup goes on without
                    // the default UI.
                    var fileProvider = new EmbeddedFileProvider(assembly, "Elberix.Connector.Service.Core.DefaultUI");
                    app.UseStaticFiles(new StaticFileOptions
                    {
                        FileProvider = fileProvider
                    });
                }
                catch (Exception e)
                {
                    var logger = app.ApplicationServices.GetService<ILogger<StartupBase>>();
                    logger?.LogError(e, "Failed to load default UI");
                }
            }
            

            // Routing must come before authentication and authorization, and both before the
            // endpoints, so that the chosen endpoint's policies are checked against the signed-in
            // user.
            app.UseRouting();
            app.UseAuthentication();
            app.UseAuthorization();

            app.UseEndpoints(endpoints =>
            {
                // API controllers are mapped unless EnableApiControllers is explicitly false; null
                // counts as enabled.
                if (connectorServiceInformation.EnableApiControllers == null || connectorServiceInformation.EnableApiControllers.Value == true)
                {
                    endpoints.MapControllers();
                }

                if (UIEnabled != null && UIEnabled.Value == true)
                {
                    endpoints.MapRazorPages();
                    endpoints.MapBlazorHub();
                    // Unmatched paths fall back to the _Host page, so client-side Blazor routes
                    // still load the app on a direct request.
                    endpoints.MapFallbackToPage("/_Host");
                }

                // Both endpoints run every registered check; "/hc" writes only the overall status,
                // while "/hc-detailed" uses DetailedResponseWriter for a per-check report.
                endpoints.MapHealthChecks("/hc", new HealthCheckOptions());

                endpoints.MapHealthChecks("/hc-detailed", new HealthCheckOptions()
                {
                    Predicate = _ => true,
                    ResponseWriter = DetailedResponseWriter.WriteHealthCheckDetailedResponse
                });
            });
        }
    }
}
