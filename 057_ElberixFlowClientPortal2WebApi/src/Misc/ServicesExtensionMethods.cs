/*
 * Registers the web API's services with the ASP.NET Core container through extension methods on
 * IServiceCollection, one per concern: SignalR, MVC controllers and their JSON settings, Swagger,
 * Windows authentication, CORS, application services, database migrations and plugin packages.
 * Each method only adds registrations and returns the same collection, so the calls can be chained
 * at startup. Lifetimes are chosen per type: most domain services are scoped to one request, while
 * caches, factories, settings and stateless builders are singletons shared across requests. Where
 * several implementations share one interface, such as migrations and plugin packages, they are
 * consumed as a collection in registration order.
 */
using System.Text.Json.Serialization;
using AutoMapper;
using IisWindowsAuthentication;
using Microsoft.AspNetCore.Builder;
using Microsoft.AspNetCore.Cors.Infrastructure;
using Microsoft.AspNetCore.Mvc;
using Microsoft.AspNetCore.SignalR;
using Microsoft.Extensions.DependencyInjection;
using Newtonsoft.Json.Serialization;
using Elberix.Flow.Client.Portal2.DAL.NHibernateConfiguration;
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Dto;
using Elberix.Flow.Client.Portal2.Dto.ImportExport;
using Elberix.Flow.Client.Portal2.MigrationEngine;
using Elberix.Flow.Client.Portal2.Misc;
using Elberix.Flow.Client.Portal2.Misc.NcJsonConverter;
using Elberix.Flow.Client.Portal2.Misc.NcRestClient.Implementations;
using Elberix.Flow.Client.Portal2.Plugins.Common;
using Elberix.Flow.Client.Portal2.Plugins.Common.Translations;
using Elberix.Flow.Client.Portal2.Plugins.Common.Workflows;
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.DataSource;
using Elberix.Flow.Client.Portal2.Plugins.PluginConfiguration.Filter;
using Elberix.Flow.Client.Portal2.Plugins.RecordView;
using Elberix.Flow.Client.Portal2.Services;
using Elberix.Flow.Client.Portal2.Services.Access;
using Elberix.Flow.Client.Portal2.Services.ApiMessage;
using Elberix.Flow.Client.Portal2.Services.Authentication;
using Elberix.Flow.Client.Portal2.Services.Authentication.OpenId;
using Elberix.Flow.Client.Portal2.Services.Connectors;
using Elberix.Flow.Client.Portal2.Services.Datasource;
using Elberix.Flow.Client.Portal2.Services.Excel;
using Elberix.Flow.Client.Portal2.Services.Execution;
using Elberix.Flow.Client.Portal2.Services.Execution.DataSourceFactories;
using Elberix.Flow.Client.Portal2.Services.Execution.DataSourceFactories.Portlets.Gantt;
using Elberix.Flow.Client.Portal2.Services.Execution.DataSourceFactories.Portlets.Map;
using Elberix.Flow.Client.Portal2.Services.Execution.DataSourceFactories.Portlets.Scheduler;
using Elberix.Flow.Client.Portal2.Services.Execution.DataSourceFactories.Strategies;
using Elberix.Flow.Client.Portal2.Services.ImportExport;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.ListOfValue;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.MigrationLogger;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Migration.Portlets.Helpers;
using Elberix.Flow.Client.Portal2.Services.ImportExport.Mappers;
using Elberix.Flow.Client.Portal2.Services.InputDataFeed;
using Elberix.Flow.Client.Portal2.Services.InstallationInfo;
using Elberix.Flow.Client.Portal2.Services.ListOfValues;
using Elberix.Flow.Client.Portal2.Services.Listeners;
using Elberix.Flow.Client.Portal2.Services.Onboarding;
using Elberix.Flow.Client.Portal2.Services.Plugins.GenericDocumentViewer;
using Elberix.Flow.Client.Portal2.Services.Plugins.Gantt;
using Elberix.Flow.Client.Portal2.Services.Plugins.Inbox;
using Elberix.Flow.Client.Portal2.Services.Plugins.Scheduler;
using Elberix.Flow.Client.Portal2.Services.Receivers;
using Elberix.Flow.Client.Portal2.Services.Themes;
using Elberix.Flow.Client.Portal2.Services.Translations;
using Elberix.Flow.Client.Portal2.Web.Api.ErrorHandling;
using Elberix.Flow.Client.Portal2.Web.Api.Filters;
using Elberix.Flow.Client.Portal2.Web.Api.Misc.Converters;
using RestSharp;
using Swashbuckle.AspNetCore.SwaggerGen;
using ILog = Elberix.Flow.Client.Portal2.Misc.ILog;

namespace Elberix.Flow.Client.Portal2.Web.Api.Misc
{
    /// <summary>
    /// Holds only static extension methods, so nothing here keeps state between calls; everything
    /// lives in the IServiceCollection passed in.
    /// </summary>
    public static class ServicesExtensionMethods
    {
        /// <summary>
        /// Registers the SignalR core services only; hub endpoints still have to be mapped on the
        /// application pipeline before clients can connect.
        /// </summary>
        public static IServiceCollection AddPortalSingalR(this IServiceCollection services)
        {
            services.AddSignalR();

            return services;
        }

        /// <summary>
        /// Adds controllers with two global filters and sets up JSON for both the System.Text.Json
        /// and Newtonsoft serializers, so request and response formats match whichever serializer
        /// handles a given payload.
        /// </summary>
        public static IServiceCollection AddPortalControllers(this IServiceCollection services)
        {
            services.AddControllers(options =>
            {
                // Filters added by type are not taken from the container as registered services;
                // they are built for each request, with their constructor dependencies taken from
                // the request's services. Filters of the same kind and order run in the order
                // added, so SittingKeyFilter is entered before UnitOfWorkFilter.
                options.Filters.Add(typeof(SittingKeyFilter));
                options.Filters.Add(typeof(UnitOfWorkFilter));
            }).AddJsonOptions(opts =>
            {
                // Enums are written and read as their names instead of numbers, e.g. a value named
                // Active is sent as "Active" rather than 1.
                opts.JsonSerializerOptions.Converters.Add(new JsonStringEnumConverter());
                // Converters are consulted in list order and the first that can handle a type
                // wins, so these custom converters take part in every System.Text.Json call the
                // controllers make for DateTime values and Gantt task DTOs.
                opts.JsonSerializerOptions.Converters.Add(new DateTimeConverter());
                opts.JsonSerializerOptions.Converters.Add(new GanttTasksDtoConverter());
            });

            // Settings for the Newtonsoft.Json path, kept in line with the System.Text.Json
            // options above: enum names as strings and the project's own date handling. They take
            // effect only where MVC's Newtonsoft formatter is in use.
            services.Configure<MvcNewtonsoftJsonOptions>(o =>
            {
                // Property names go out in camelCase, so a C# property PortletId is serialized as
                // portletId; clients depending on that casing break if this resolver changes.
                o.SerializerSettings.ContractResolver = new DefaultContractResolver() { NamingStrategy = new CamelCaseNamingStrategy() };
                o.SerializerSettings.Converters.Add(new Newtonsoft.Json.Converters.StringEnumConverter());
                o.SerializerSettings.Converters.Add(new NewtonsonDateTimeConverter());
            });

            return services;
        }

        /// <summary>
        /// Sets up Swagger generation with one document whose name and version both come from the
        /// Version configuration key, so the Swagger UI endpoint must use that same value to find
        /// the document.
        /// </summary>
        public static IServiceCollection AddPortalSwagger(this IServiceCollection services, WebApplicationBuilder builder)
        {
            services.AddSwaggerGen(x =>
            {
                // The operation filter runs for every documented action and can change each
                // operation, here to describe header parameters the API expects.
                x.OperationFilter<AddHeaderParameterFilter>();
                // The configuration value is read twice, once as the document name and once as the
                // displayed version; with Version set to 2.0 the document is named 2.0 and shows
                // version 2.0.
                x.SwaggerDoc(builder.Configuration["Version"],
                    new Microsoft.OpenApi.Models.OpenApiInfo { Title = "Elberix Portal 2 Api", Version = builder.Configuration["Version"] });
            });

            return services;
        }

        /// <summary>
        /// Registers authentication; the chained call adds the Windows handler used when the app
        /// runs outside IIS.
        /// </summary>
        public static IServiceCollection AddPortalAuthentication(this IServiceCollection services)
        {
            // The name given here becomes the default authentication scheme, so endpoints without
            // an explicit scheme are authenticated under "Windows". IIS provides that scheme; outside
            // IIS the stand-in in stubs/IisWindowsAuthentication does.
            services.AddAuthentication("Windows").AddWindowsOutsideIis();

            return services;
        }

        /// <summary>
        /// Builds one named CORS policy from the semicolon-separated CorsUrl configuration value;
        /// middleware must refer to the policy as MyPolicy for it to apply.
        /// </summary>
        public static IServiceCollection AddPortalCorsPolicy(this IServiceCollection services, WebApplicationBuilder builder)
        {
            var corsString = builder.Configuration["CorsUrl"];

            var corsArray = corsString.Split(';');

            services.AddCors(o => o.AddPolicy("MyPolicy", opt =>
            {
                // ASP.NET Core rejects AllowCredentials combined with AllowAnyOrigin, so
                // credentials such as Windows authentication cookies only work because the origins
                // are an explicit list here; methods and headers stay unrestricted.
                opt.WithOrigins(corsArray)
                    .AllowAnyMethod()
                    .AllowAnyHeader()
                    .AllowCredentials();
            }));

            return services;
        }

        /// <summary>
        /// Registers the application services. Scoped types get one instance per HTTP request,
        /// shared by everything that request resolves; singletons live for the whole process. A
        /// singleton must not take a scoped service in its constructor, because it would hold that
        /// request's instance forever, and scope validation rejects it when enabled.
        /// </summary>
        public static IServiceCollection AddPortalServices(this IServiceCollection services)
        {
            // AutoMapper scans only the AutoMapping profile here, so any new mapping has to be
            // added to that profile to be found.
            services.AddAutoMapper(c => { c.AddProfile<AutoMapping>(); });
            // The unit of work and the session are both scoped, so every service in one request
            // sees the same session and the same transaction boundary that the unit-of-work filter
            // manages.
            services.AddScoped<IPortalUnitOfWork, PortalUnitOfWork>();
            services.AddScoped<IPortalSession, PortalSession>();
            // The session factory and the NHibernate configurator are single per process; they are
            // shared by all requests while each request gets its own session.
            services.AddSingleton<PortalSessionFactory>();
            services.AddSingleton<NHibernateConfigurator>();
            services.AddScoped<IConnectorService, ConnectorService>();
            services.AddScoped<Portal2.Services.Workflows.IWorkflowService, Portal2.Services.Workflows.WorkflowService>();
            services.AddScoped<IDataSourceService, DataSourceService>();
            services.AddScoped<IInputDataFeed, InputDataFeed>();
            services.AddScoped<IInputDataFileManager, InputDataFileManager>();
            services.AddScoped<IPredicateMappingService, PredicateMappingService>();
            services.AddScoped<IExecuteRawSqlService, ExecuteRawSqlService>();
            // Settings, headers and Flow server parameters are singletons, so any per-request
            // value they hold would be visible to every concurrent request.
            services.AddSingleton<ISettings, Settings>();
            services.AddSingleton<IHeaders, Headers>();
            services.AddSingleton<IHeadersReader, HeadersReader>();
            services.AddSingleton<IFlowServerParameters, FlowServerParameters>();
            services.AddScoped<IPortalService, PortalService>();
            services.AddScoped<INavigationService, NavigationService>();
            services.AddScoped<INavigationItemOrderService, NavigationItemOrderService>();
            services.AddScoped<IPersonalizedNavigationItemService, NavigationItemService>();
            services.AddScoped<INavigationItemPropertyUpdater, NavigationItemPropertyUpdater>();
            services.AddScoped<IOpenIdService, OpenIdService>();
            services.AddScoped<IFlowRoleService, FlowRoleService>();
            services.AddScoped<IUsersAccessService, UsersAccessService>();
            services.AddScoped<IListenerService, ListenerService>();
            services.AddScoped<IPortletService, PortletService>();
            // PortletService is registered under two interfaces with separate scoped
            // registrations, so in one request IPortletService and
            // IHierarchicalEntityService<PortletDto> resolve to two different instances that do
            // not share fields. The same applies to PortletContainerService below.
            services.AddScoped<IHierarchicalEntityService<PortletDto>, PortletService>();
            services.AddScoped<IHierarchicalEntityService<Dto.PortletContainer.PortletContainerDto>, PortletContainerService>();
            services.AddScoped<IPortletContainerService, PortletContainerService>();
            services.AddScoped<IMigrationExecutor, MigrationExecutor>();
            services.AddScoped<IPortalInstallation, PortalInstallation>();
            services.AddScoped<IPortletConfigurationManager, PortletConfigurationManager>();
            services.AddScoped<IMigrationService, MigrationService>();
            services.AddScoped<IThemesService, ThemesService>();
            // The plugin package service is a singleton and so cannot depend on scoped services
            // such as the session; it may use the singleton plugin packages registered by
            // AddPortalPluginPackages.
            services.AddSingleton<IPluginPackageService, PluginPackageService>();
            services.AddScoped<IUniqueIdentifierProvider, UniqueIdentifierProvider>();
            services.AddScoped<PortletUniqueIdentifierService>();
            services.AddScoped<ThemeUniqueIdentifierService>();
            services.AddScoped<IColorService, ColorService>();
            services.AddScoped<IPortalPropertyService, PortalPropertyService>();
            services.AddScoped<IListOfValuesService, ListOfValuesService>();
            services.AddScoped<IListOfValuesExecutionService, ListOfValuesExecutionService>();
            services.AddSingleton<IApiMessageService, ApiMessageService>();
            services.AddScoped<IExportService<NavigationItemExportDto, BaseExportInput>, NavigationItemExportService>();
            services.AddScoped<IExportServiceFactory, ExportServiceFactory>();
            services.AddScoped<IImportService<NavigationItemExportDto, DAL.Entities.NavigationItem>, NavigationItemImportService>();
            services.AddScoped<IImportExecutor<NavigationItemExportDto>, NavigationItemImportExecutor>();
            services.AddScoped<IImportMapperInputExtractor<NavigationItemExportDto>, NavigationItemImportMapperInputExtractor>();
            services.AddScoped<ISafeContentManager, SafeContentManager>();
            services.AddScoped<IImportService<PortletContainerExportDto, DAL.Entities.PortletContainer>, PortletContainerImportService>();
            services.AddScoped<IImportExecutor<PortletContainerExportDto>, PortletContainerImportExecutor>();
            services.AddScoped<IImportService<PortletExportDto, DAL.Entities.Portlet>, PortletImportService>();
            services.AddScoped<IImportExecutor<PortletExportDto>, PortletImportExecutor>();
            services.AddScoped<IImportService<LovDto, DAL.Entities.Lov>, ListOfValueImportService>();
            services.AddScoped<IImportExecutor<LovDto>, ListOfValueImportExecutor>();
            services.AddScoped<IListenerMapper, ListenerMapper>();
            services.AddScoped<IReceiverService, ReceiverService>();
            services.AddScoped<ITableConfigurationMapper, TableConfigurationMapper>();
            services.AddScoped<IImportMapper, ImportMapper>();
            services.AddScoped<IImportRoleMapper, ImportRoleMapper>();
            services.AddScoped<IOnboardingService, OnboardingService>();
            services.AddScoped<IDatasourceImportMapper, DatasourceImportMapper>();
            // The validator chain is built once at registration and shared by all requests.
            // Because the objects are created with new and not by the container, their
            // constructors receive no injected services, and the general validator wraps the page
            // validator, which wraps the container validator.
            services.AddSingleton<IImportValidator>(new GeneralDataImportValidator(new PageImportValidator(new ContainerImportValidator())));
            services.AddScoped<IListOfValueMapper, ListOfValueMapper>();
            services.AddScoped<INavigationItemMigrationExecutor, NavigationItemMigrationExecutor>();
            services.AddScoped<INavigationItemMigrationService, NavigationItemMigrationService>();
            services.AddScoped<ISectionMigrationExecutor, SectionMigrationExecutor>();
            services.AddScoped<ISectionMigrationService, SectionMigrationService>();
            services.AddScoped<IPortletContainerMigrationExecutor, PortletContainerMigrationExecutor>();
            services.AddScoped<IPortletContainerMigrationService, PortletContainerMigrationService>();
            services.AddScoped<IPortletMigrationExecutor, PortletMigrationExecutor>();
            services.AddScoped<IPortletMigrationService, PortletMigrationService>();
            services.AddScoped<IPortletMigrationMapperFactory, PortletMigrationMapperFactory>();
            services.AddScoped<IListOfValueMigrationMapper, ListOfValueMigrationMapper>();
            services.AddScoped<IListOfValueMigrationExecutor, ListOfValueMigrationExecutor>();
            services.AddScoped<IListOfValueMigrationService, ListOfValueMigrationService>();
            services.AddScoped<IInboxesService, InboxesService>();
            services.AddScoped<IPdfRendererActionService, PdfRendererActionService>();
            services.AddScoped<IGenericDocumentViewerLoadService, GenericDocumentViewerLoadService>();
            services.AddScoped<IGenericDocumentViewerRenderPdfPages, GenericDocumentViewerRenderPdfPages>();
            services.AddScoped<IGenericDocumentViewerPrintImageService, GenericDocumentViewerPrintImageService>();
            services.AddScoped<IGenericDocumentViewerThumbnailService, GenericDocumentViewerThumbnailService>();
            services.AddScoped<IGenericDocumentViewerBookmarkService, GenericDocumentViewerBookmarkService>();
            services.AddScoped<IGenericDocumentViewerUnloadService, GenericDocumentViewerUnloadService>();
            services.AddScoped<IGenericDocumentViewerAnotationService, GenericDocumentViewerAnotationService>();
            services.AddScoped<IMigrationLogger, MigrationLogger>();
            // The section merge executor and JSON operations are singletons and are used across
            // concurrent requests, so they must not keep per-call state in fields.
            services.AddSingleton<ISectionMergeExecutor, SectionMergeExecutor>();
            services.AddSingleton<IJsonOperations, JsonOperations>();
            services.AddScoped<ISchedulerService, SchedulerService>();
            services.AddScoped<IGanttService, GanttService>();
            services.AddScoped<IQueryExecutionService, QueryExecutionService>();
            services.AddScoped<IDataSourceExecutionService, DataSourceExecutionService>();
            services.AddScoped<IExecutionService, ExecutionService>();
            services.AddScoped<IStandardDataSourceExecutionFactory, StandardDataSourceExecutionFactory>();
            services.AddScoped<IListOfValueDataSourceExecutionFactory, ListOfValueDataSourceExecutionFactory>();
            services.AddSingleton<ISharedDataSourceMapper, SharedDataSourceMapper>();
            services.AddScoped<IGenericTreeService, GenericTreeService>();
            services.AddSingleton<ISessionCache, SessionCache>();
            services.AddSingleton<IInstallationInfoScheduler, InstallationInfoScheduler>();
            services.AddScoped<IInstallationInfoService, InstallationInfoService>();
            services.AddSingleton<ILog, LogNLog>();
            // One RestClient is shared by the whole process and is disposed by the container at
            // shutdown. RestSharp reads MaxTimeout in milliseconds, so 600000 allows a single call
            // to run for up to ten minutes.
            services.AddSingleton<RestClient>(_ => new RestClient(new RestClientOptions { MaxTimeout = 600000 }));
            // Transient registration gives a new REST client wrapper on each resolve, while all of
            // them can share the single RestClient above.
            services.AddTransient(typeof(IFlowServerRestClient), typeof(FlowServerRestClient));
            services.AddTransient(typeof(ISessionServiceRestClient), typeof(SessionServiceRestClient));
            services.AddSingleton<INcJsonConverter, NcJsonConverter>();
            services.AddScoped<ITranslationStorageService, TranslationStorageService>();
            services.AddScoped<ITranslationStorageLanguageProvider, TranslationStorageLanguageProvider>();
            services.AddScoped<ITranslationSearchOperatorService, TranslationSearchOperatorService>();
            services.AddScoped<IFlowServerLanguageProvider, FlowServerLanguageProvider>();
            services.AddScoped<ITranslationService<DAL.Entities.Portlet>, PortletTranslationService>();
            services.AddScoped<ITranslationService<DAL.Entities.PortletContainer>, PortletContainerTranslationService>();
            services.AddScoped<ITranslationService<DAL.Entities.NavigationItem>, NavigationItemTranslationService>();
            services.AddScoped<ITranslationService<string>, PortalTranslationService>();
            // Each configuration type gets its own singleton builder, keyed by the closed generic
            // interface; asking for IConfigurationTranslationBuilder<FilterGroup> returns the
            // filters builder, and a type with no line here cannot be resolved.
            services.AddSingleton<IConfigurationTranslationBuilder<ColumnConfiguration>, ColumnsTranslationBuilder<ColumnConfiguration>>();
            services.AddSingleton<IConfigurationTranslationBuilder<CustomButtonsConfiguration>, CustomButtonsTranslationBuilder<CustomButtonsConfiguration>>();
            services.AddSingleton<ICustomButtonsWorkflowBuilder, CustomButtonsWorkflowBuilder>();
            services.AddSingleton<IConfigurationTranslationBuilder<RecordViewGroup>, RecordViewGroupsTranslationBuilder<RecordViewGroup>>();
            services.AddSingleton<IConfigurationTranslationBuilder<FilterGroup>, FiltersTranslationBuilder<FilterGroup>>();
            services.AddSingleton<IConfigurationTranslationBuilder<Portal2.Plugins.Chart.DataSerieConfiguration>, DataSeriesTranslationBuilder<Portal2.Plugins.Chart.DataSerieConfiguration>>();
            services.AddSingleton<ITranslationKeyUniqueIdentifierProvider, TranslationKeyUniqueIdentifierProvider>();
            services.AddScoped<IPortalTranslationBuilder, PortalTranslationBuilder>();
            services.AddScoped<IPortalBootstrapper, PortalBootstrapper>();

            // The Excel package is scoped, so each request gets a fresh workbook, which the
            // container disposes when the request scope ends.
            services.AddScoped<OfficeOpenXml.ExcelPackage>();
            services.AddSingleton<IWorksheetBuilder, WorksheetBuilder>();

            services.AddScoped<ITranslationImportService, TranslationImportService>();
            services.AddScoped<ITranslationImportKeyService, TranslationImportKeyService>();
            services.AddScoped<IContextBuilder<DAL.Entities.NavigationItem>, NavigationItemContextBuilder>();
            services.AddScoped<IContextBuilder<DAL.Entities.PortletContainer>, PortletContainerContextBuilder>();
            services.AddScoped<IContextBuilder<DAL.Entities.Portlet>, PortletContextBuilder>();

            // Both user strategies are registered by concrete class only, with no interface, so
            // they can be resolved only by asking for that exact class.
            services.AddScoped<AdminUserDataSourceStrategy>();
            services.AddScoped<RegularUserDataSourceStrategy>();
            services.AddScoped<IGanttResourcesDataSourceFactory, GanttResourcesDataSourceFactory>();
            services.AddScoped<IGanttAssignmentsDataSourceFactory, GanttAssignmentsDataSourceFactory>();
            services.AddScoped<IGanttTasksDataSourceFactory, GanttTasksDataSourceFactory>();
            services.AddScoped<IGanttDependencesDataSourceFactory, GanttDependenciesDataSourceFactory>();
            services.AddScoped<ISchedulerResourcesDataSourceFactory, SchedulerResourcesDataSourceFactory>();
            services.AddScoped<ISchedulerAssignmentsDataSourceFactory, SchedulerAssignmentsDataSourceFactory>();
            services.AddScoped<ISchedulerTasksDataSourceFactory, SchedulerTasksDataSourceFactory>();
            services.AddScoped<ISchedulerTasksDataSourceFactory, SchedulerTasksDataSourceFactory>();
            services.AddScoped<IMapRealTimeDataSourceFactory, MapRealTimeDataSourceFactory>();
            services.AddScoped<IMapStaticDataSourceFactory, MapStaticDataSourceFactory>();
            services.AddScoped<IDataSourceStrategyCreator, DataSourceStrategyCreator>();
            // The exception mapper is a singleton, so middleware that lives for the whole process
            // can take it in its constructor.
            services.AddSingleton<IMiddlewareExceptionMapper, MiddlewareExceptionMapper>();

            return services;
        }

        /// <summary>
        /// Registers every migration under the same interface. Resolving
        /// IEnumerable&lt;IMigration&gt; yields them in the order of these lines, so that order is
        /// what any consumer receives, and a new migration appears in the set only once a line is
        /// added here.
        /// </summary>
        public static IServiceCollection AddPortalMigrations(this IServiceCollection services)
        {
            // Migrations are scoped, so a run within one scope shares the request's session and
            // unit of work with the services that execute it.
            services.AddScoped<IMigration, MigrationEngine.Migrations.Migration1547037701>();
            services.AddScoped<IMigration, MigrationEngine.Migrations.Migration1549455484>();
            services.AddScoped<IMigration, MigrationEngine.Migrations.Migration1549973120>();
            services.AddScoped<IMigration, MigrationEngine.Migrations.Migration1553783777>();
            services.AddScoped<IMigration, MigrationEngine.Migrations.Migration1559655228>();
            services.AddScoped<IMigration, MigrationEngine.Migrations.Migration1561124074>();
            services.AddScoped<IMigration, MigrationEngine.Migrations.Migration1562759347>();
            services.AddScoped<IMigration, MigrationEngine.Migrations.Migration1563185962>();
            services.AddScoped<IMigration, MigrationEngine.Migrations.Migration1566394462>();
            services.AddScoped<IMigration, MigrationEngine.Migrations.Migration1567068007>();
            services.AddScoped<IMigration, MigrationEngine.Migrations.Migration1568291140>();
            services.AddScoped<IMigration, MigrationEngine.Migrations.Migration1568713443>();
            services.AddScoped<IMigration, MigrationEngine.Migrations.Migration1568713445>();
            services.AddScoped<IMigration, MigrationEngine.Migrations.Migration1570608070>();
            services.AddScoped<IMigration, MigrationEngine.Migrations.Migration1571910948>();
            services.AddScoped<IMigration, MigrationEngine.Migrations.Migration1572246067>();
            services.AddScoped<IMigration, MigrationEngine.Migrations.Migration1576836730>();
            services.AddScoped<IMigration, MigrationEngine.Migrations.Migration1577545133>();
            services.AddScoped<IMigration, MigrationEngine.Migrations.Migration1579006274>();
            services.AddScoped<IMigration, MigrationEngine.Migrations.Migration1579788158>();
            services.AddScoped<IMigration, MigrationEngine.Migrations.Migration1580134033>();
            services.AddScoped<IMigration, MigrationEngine.Migrations.Migration1581426015>();
            services.AddScoped<IMigration, MigrationEngine.Migrations.Migration1582295542>();
            services.AddScoped<IMigration, MigrationEngine.Migrations.Migration1587043973>();
            services.AddScoped<IMigration, MigrationEngine.Migrations.Migration1593194088>();
            services.AddScoped<IMigration, MigrationEngine.Migrations.Migration1598272025>();
            services.AddScoped<IMigration, MigrationEngine.Migrations.Migration1601388187>();
            services.AddScoped<IMigration, MigrationEngine.Migrations.Migration1607608581>();
            services.AddScoped<IMigration, MigrationEngine.Migrations.Migration1620292717>();
            services.AddScoped<IMigration, MigrationEngine.Migrations.Migration1622540460>();
            services.AddScoped<IMigration, MigrationEngine.Migrations.Migration1624956382>();
            services.AddScoped<IMigration, MigrationEngine.Migrations.Migration1630922563>();
            services.AddScoped<IMigration, MigrationEngine.Migrations.Migration1631699084>();
            services.AddScoped<IMigration, MigrationEngine.Migrations.Migration1632312454>();
            services.AddScoped<IMigration, MigrationEngine.Migrations.Migration1633343439>();
            services.AddScoped<IMigration, MigrationEngine.Migrations.Migration1642492921>();
            services.AddScoped<IMigration, MigrationEngine.Migrations.Migration1664889391>();
            services.AddScoped<IMigration, MigrationEngine.Migrations.Migration1671025789>();
            services.AddScoped<IMigration, MigrationEngine.Migrations.Migration1675775020>();

            // These lines are not in ascending numeric order; anything that needs them sorted by
            // class name must sort them itself, because the container keeps the order in which
            // they were registered.
            services.AddScoped<IMigration, MigrationEngine.Migrations.Migration1689020460>();
            services.AddScoped<IMigration, MigrationEngine.Migrations.Migration1687507007>();

            services.AddScoped<IMigration, MigrationEngine.Migrations.Migration1693217701>();

            services.AddScoped<IMigration, MigrationEngine.Migrations.Migration1705336147>();

            return services;
        }

        /// <summary>
        /// Registers each portlet plugin package as a singleton under IPluginPackage; asking for
        /// IEnumerable&lt;IPluginPackage&gt; returns one instance of each, in the order listed.
        /// </summary>
        public static IServiceCollection AddPortalPluginPackages(this IServiceCollection services)
        {
            // A plugin package with no line in this method is not part of the resolved collection,
            // so adding a plugin means adding a registration here.
            services.AddSingleton<IPluginPackage, Plugins.ColumnChart.ColumnChartPluginPackage>();
            services.AddSingleton<IPluginPackage, Plugins.BarChart.BarChartPluginPackage>();
            services.AddSingleton<IPluginPackage, Plugins.Filter.FilterPluginPackage>();
            services.AddSingleton<IPluginPackage, Plugins.Gantt.GanttPluginPackage>();
            services.AddSingleton<IPluginPackage, Plugins.GenericDocumentViewer.GenericDocumentViewerPluginPackage>();
            services.AddSingleton<IPluginPackage, Plugins.GenericTree.GenericTreePluginPackage>();
            services.AddSingleton<IPluginPackage, Plugins.HtmlTable.HtmlTablePluginPackage>();
            services.AddSingleton<IPluginPackage, Plugins.HtmlPortlet.HtmlPortletPluginPackage>();
            services.AddSingleton<IPluginPackage, Plugins.Kpi.KpiPluginPackage>();
            services.AddSingleton<IPluginPackage, Plugins.LineChart.LineChartPluginPackage>();
            services.AddSingleton<IPluginPackage, Plugins.Map.MapPluginPackage>();
            services.AddSingleton<IPluginPackage, Plugins.PieChart.PieChartPluginPackage>();
            services.AddSingleton<IPluginPackage, Plugins.RecordView.RecordViewPluginPackage>();
            services.AddSingleton<IPluginPackage, Plugins.Speedometer.SpeedometerPluginPackage>();
            services.AddSingleton<IPluginPackage, Plugins.Table.TablePluginPackage>();
            services.AddSingleton<IPluginPackage, Plugins.Text.TextPluginPackage>();

            // These four follow the same pattern as the packages above; being singletons, they are
            // shared by every request and must not depend on scoped services.
            services.AddSingleton<IPluginPackage, Plugins.Inbox.InboxPluginPackage>();
            services.AddSingleton<IPluginPackage, Plugins.Workflow.WorkflowPluginPackage>();
            services.AddSingleton<IPluginPackage, Plugins.Kanban.KanbanPluginPackage>();
            services.AddSingleton<IPluginPackage, Plugins.Scheduler.SchedulerPluginPackage>();

            return services;
        }
    }
}
