/*
 * Builds the application's Autofac registrations. A one-time static entry point creates the single
 * bootstrapper and starts the base class's run. The overridden Register hook then adds every
 * component to the shared Builder: MVC and Web API controllers, per-request web services, and the
 * mappers that turn flow-engine UI items, grid parts and sub tasks into web view models. It also
 * adds the portal's entity, query, workflow, translation, migration and import/export services,
 * plus logging and configuration. Register ends by handing the same Builder to plugin assemblies
 * found among the referenced assemblies, so their registrations land after the core ones.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Web.Compilation;
using Autofac;
using Autofac.Integration.Mvc;
using Autofac.Integration.WebApi;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Listeners;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Misc;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Services;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Requests.Helpers;
using ElbeRix.Framework.DotNet.DependencyInjection;
using ElbeRix.Portal.DAL.DataProviders;
using ElbeRix.Portal.DAL.NHibernateConfiguration;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.Interfaces;
using ElbeRix.Portal.Services;
using ElbeRix.Portal.Services.Access;
using ElbeRix.Portal.Services.Execution;
using ElbeRix.Portal.Services.Lov;
using ElbeRix.Portal.Services.Order;
using ElbeRix.Portal.Services.Portal;
using ElbeRix.Portal.Services.Portlet;
using ElbeRix.Portal.Services.Portlet.PortletProperty;
using ElbeRix.Portal.Services.Query;
using ElbeRix.Portal.Services.Query.QueryBuilders;
using ElbeRix.Portal.Services.Query.QueryBuilders.Search;
using ElbeRix.Portal.Services.Query.QueryBuilders.Sort;
using ElbeRix.Portal.Services.Query.QueryExecutors;
using ElbeRix.Portal.Services.Workflow.WorkflowExecutors;
using ElbeRix.Portal.TranslationEngine;
using ElbeRix.Portal.Web.Common;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.Calendar;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.Grid;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.Grid.Cells;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.InteractionItems;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.SubTasks;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.Web;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Services;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls;
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.DTO.ImportExport;
using ElbeRix.Portal.Misc;
using ElbeRix.Portal.PortletPlugin;
using ElbeRix.Portal.Services.ApiCall;
using ElbeRix.Portal.Services.GlobalVariable;
using ElbeRix.Portal.Services.ImportExport;
using ElbeRix.Portal.Services.Workflow;
using ElbeRix.Portal.Web.Services;

namespace ElbeRix.Portal.Web.Misc
{
/// <summary>
/// Derives from AutofacBootstraper, which supplies the Instance, Builder and Run members used here.
/// All three are used from static methods, so they are static members, and every registration goes
/// into one process-wide builder.
/// </summary>
public class Bootstrapper : AutofacBootstraper
{
    /// <summary>
    /// Private, so code outside this class cannot construct a Bootstrapper; Create is the only path
    /// to the stored instance.
    /// </summary>
    private Bootstrapper ()
    {
    }
    
    /// <summary>
    /// Entry point for application start. The first call stores a new instance and then calls the
    /// base Run. Any later call returns at once, so Run is not called a second time.
    /// </summary>
    public static void Create ()
    {
        if ( Instance != null )
        {
            return;
        }
        else
        {
            // Instance is assigned before Run, so the guard above already sees a value if Create
            // is reached again while Run is executing.
            Instance = new Bootstrapper();
            Run();
        }
    }
    
    /// <summary>
    /// Override of the base registration hook; it only adds registrations to Builder. Registrations
    /// with no lifetime call get Autofac's default of a new instance on every resolve.
    /// InstancePerRequest shares one instance within an HTTP request's scope and cannot be resolved
    /// outside one. SingleInstance shares one instance for the container's whole life.
    /// </summary>
    protected override void Register ()
    {
        
        // Scans the assembly that holds MvcApplication for MVC controllers, and on the next line
        // for Web API controllers, so new controllers in that assembly need no entry of their own.
        Builder.RegisterControllers(typeof(MvcApplication).Assembly);
        Builder.RegisterApiControllers(typeof(MvcApplication).Assembly);
        // These three are registered only as their concrete types, so consumers must depend on the
        // classes themselves. Each request gets one shared instance of each.
        Builder.RegisterType<PortalSession>().InstancePerRequest();
        Builder.RegisterType<PortalSqlServerSession>().InstancePerRequest();
        Builder.RegisterType<PortalStackService>().InstancePerRequest();
        // An As<> call exposes the component only under that interface, not under its own type.
        // Here ICacheDataProvider resolves, but asking for WebCacheDataProvider directly does not.
        Builder.RegisterType<WebCacheDataProvider>().As<ICacheDataProvider>().InstancePerRequest();
        Builder.RegisterType<PortalClientProvider>().As<IFlowClientProvider>().InstancePerRequest();
        Builder.RegisterType<WebSessionPersistentStorage>().As<IWebSessionPersistentStorage>().InstancePerRequest();
        Builder.RegisterType<WebTranslationsStorage>().As<IWebTranslationsStorage>().InstancePerRequest();
        Builder.RegisterType<WebAuthenticationService>().As<IWebAuthenticationService>().InstancePerRequest();
        Builder.RegisterType<WebWorkflowService>().As<IWebWorkflowService>().InstancePerRequest();
        Builder.RegisterType<GridService>().As<IGridService>().InstancePerRequest();
        Builder.RegisterType<WebExecutionService>().As<IWebExecutionService>().InstancePerRequest();
        Builder.RegisterType<InteractionItemMapperExecutor>().As<IInteractionItemMapperExecutor>().InstancePerRequest();
        // MoveForwardListener and UserStepExitMapper have no interface binding and are resolved by
        // concrete type, one per request.
        Builder.RegisterType<MoveForwardListener>().InstancePerRequest();
        Builder.RegisterType<UserStepExitMapper>().InstancePerRequest();
        Builder.RegisterType<InteractionItemMapperExecutor>().As<IInteractionItemMapperExecutor>().InstancePerRequest();
        Builder.RegisterType<WebSubTaskService>().As<IWebSubTaskService>().InstancePerRequest();
        Builder.RegisterType<CheckListSubTaskService>().As<ICheckListSubTaskService>().InstancePerRequest();
        Builder.RegisterType<ItemCreationSubTaskService>().As<IItemCreationSubTaskService>().InstancePerRequest();
        #region InteractionItems

        #region MoveForwardRequest
        Builder.RegisterType<MoveForwardRequestDeserializer>().As<IMoveForwardRequestDeserializer>().InstancePerRequest();
        // The file manager is bound to IRequestFileManager closed over MoveForwardRequest only;
        // any other request type needs its own registration.
        Builder.RegisterType<MoveForwardRequestFileManager>().As<IRequestFileManager<ElbeRix.Flow.Client.Web.DataAccessLayer.Requests.MoveForwardRequest>>().InstancePerRequest();
        #endregion

        #region InteractionItemMappers

        // Every mapper in this group shares the service IMapper<InteractionItem, WebBaseControl>.
        // A consumer asking for an IEnumerable of it receives all of them in registration order,
        // while a single resolve returns the last one registered.
        Builder.RegisterType<TextInputItemMapper>().As<IMapper<ElbeRix.Flow.Engine.Runtime.UI.InteractionItem, WebBaseControl>>().InstancePerRequest();
        Builder.RegisterType<CheckBoxItemMapper>().As<IMapper<ElbeRix.Flow.Engine.Runtime.UI.InteractionItem, WebBaseControl >>().InstancePerRequest();
        Builder.RegisterType<DatePickerItemMapper>().As<IMapper<ElbeRix.Flow.Engine.Runtime.UI.InteractionItem, WebBaseControl >>().InstancePerRequest();
        Builder.RegisterType<TimePickerItemMapper>().As<IMapper<ElbeRix.Flow.Engine.Runtime.UI.InteractionItem, WebBaseControl >>().InstancePerRequest();
        Builder.RegisterType<HeaderItemMapper>().As<IMapper<ElbeRix.Flow.Engine.Runtime.UI.InteractionItem, WebBaseControl >>().InstancePerRequest();
        Builder.RegisterType<NumericInputItemMapper>().As<IMapper<ElbeRix.Flow.Engine.Runtime.UI.InteractionItem, WebBaseControl >>().InstancePerRequest();
        Builder.RegisterType<StaticTextItemMapper>().As<IMapper<ElbeRix.Flow.Engine.Runtime.UI.InteractionItem, WebBaseControl >>().InstancePerRequest();
        Builder.RegisterType<SubTaskListItemMapper>().As<IMapper<ElbeRix.Flow.Engine.Runtime.UI.InteractionItem, WebBaseControl >>().InstancePerRequest();
        Builder.RegisterType<ListSelectionItemMapper>().As<IMapper<ElbeRix.Flow.Engine.Runtime.UI.InteractionItem, WebBaseControl >>().InstancePerRequest();
        Builder.RegisterType<ImageSelectionItemMapper>().As<IMapper<ElbeRix.Flow.Engine.Runtime.UI.InteractionItem, WebBaseControl >>().InstancePerRequest();
        Builder.RegisterType<ImageViewerItemMapper>().As<IMapper<ElbeRix.Flow.Engine.Runtime.UI.InteractionItem, WebBaseControl >>().InstancePerRequest();
        Builder.RegisterType<ListPresentationItemMapper>().As<IMapper<ElbeRix.Flow.Engine.Runtime.UI.InteractionItem, WebBaseControl >>().InstancePerRequest();
        Builder.RegisterType<FileGalleryItemMapper>().As<IMapper<ElbeRix.Flow.Engine.Runtime.UI.InteractionItem, WebBaseControl >>().InstancePerRequest();
        Builder.RegisterType<CameraInputItemMapper>().As<IMapper<ElbeRix.Flow.Engine.Runtime.UI.InteractionItem, WebBaseControl >>().InstancePerRequest();
        Builder.RegisterType<SignatureItemMapper>().As<IMapper<ElbeRix.Flow.Engine.Runtime.UI.InteractionItem, WebBaseControl >>().InstancePerRequest();
        Builder.RegisterType<ExternalAppLauncherItemMapper>().As<IMapper<ElbeRix.Flow.Engine.Runtime.UI.InteractionItem, WebBaseControl >>().InstancePerRequest();
        Builder.RegisterType<LocationInputItemMapper>().As<IMapper<ElbeRix.Flow.Engine.Runtime.UI.InteractionItem, WebBaseControl >>().InstancePerRequest();
        Builder.RegisterType<GridItemMapper>().As<IMapper<ElbeRix.Flow.Engine.Runtime.UI.InteractionItem, WebBaseControl >>().InstancePerRequest();
        Builder.RegisterType<BinaryOptionItemMapper>().As<IMapper<ElbeRix.Flow.Engine.Runtime.UI.InteractionItem, WebBaseControl >>().InstancePerRequest();
        Builder.RegisterType<LinkItemMapper>().As<IMapper<ElbeRix.Flow.Engine.Runtime.UI.InteractionItem, WebBaseControl >>().InstancePerRequest();
        Builder.RegisterType<LabeledStaticTextItemMapper>().As<IMapper<ElbeRix.Flow.Engine.Runtime.UI.InteractionItem, WebBaseControl >>().InstancePerRequest();
        Builder.RegisterType<InteractionItemMapperExecutor>().As<IInteractionItemMapperExecutor>().InstancePerRequest();
        Builder.RegisterType<MenuSelectionItemMapper>().As<IMapper<ElbeRix.Flow.Engine.Runtime.UI.InteractionItem, WebBaseControl >>().InstancePerRequest();
        Builder.RegisterType<CalendarItemMapper>().As<IMapper<ElbeRix.Flow.Engine.Runtime.UI.InteractionItem, WebBaseControl >>().InstancePerRequest();
        #endregion

        #region GridMappers
        // Grid mappers are SingleInstance: one object serves every request, so they must not keep
        // request state. A singleton is built from the root scope, so it cannot take any of the
        // InstancePerRequest services above as a dependency.
        Builder.RegisterType<WebGridRowMapper>().As<IMapper<ElbeRix.Flow.Engine.Runtime.UI.Grid.GridRow, ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Grid.WebGridRow>>().SingleInstance();
        Builder.RegisterType<WebGridColumnMapper>().As<IMapper<ElbeRix.Flow.Engine.Runtime.UI.Grid.GridColumn, ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.Grid.WebGridColumn>>().SingleInstance();
        // The column type, editable, editable-for-new and size mappers are registered only by
        // concrete type, so they are injected by class rather than through an interface.
        Builder.RegisterType<WebGridColumnTypeMapper>().SingleInstance();
        Builder.RegisterType<WebGridColumnEditableMapper>().SingleInstance();
        Builder.RegisterType<WebGridColumnEditableForNewMapper>().SingleInstance();
        Builder.RegisterType<WebGridColumnSizeMapper>().SingleInstance();
        // The five cell mappers share IMapper<GridCell, WebGridCell>; an IEnumerable of that
        // service yields all five in this order: text, computed, value list, check box, numeric.
        Builder.RegisterType<WebGridTextCellMapper>().As<IMapper<ElbeRix.Flow.Engine.Runtime.UI.Grid.GridCell, ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Grid.WebGridCell>>().SingleInstance();
        Builder.RegisterType<WebGridComputedCellMapper>().As<IMapper<ElbeRix.Flow.Engine.Runtime.UI.Grid.GridCell, ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Grid.WebGridCell>>().SingleInstance();
        Builder.RegisterType<WebGridValueListCellMapper>().As<IMapper<ElbeRix.Flow.Engine.Runtime.UI.Grid.GridCell, ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Grid.WebGridCell>>().SingleInstance();
        Builder.RegisterType<WebGridCheckBoxCellMapper>().As<IMapper<ElbeRix.Flow.Engine.Runtime.UI.Grid.GridCell, ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Grid.WebGridCell>>().SingleInstance();
        Builder.RegisterType<WebGridNumericCellMapper>().As<IMapper<ElbeRix.Flow.Engine.Runtime.UI.Grid.GridCell, ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Grid.WebGridCell>>().SingleInstance();
        
        #endregion

        #region SubTaskMappers
        Builder.RegisterType<SubTaskListItemMapper>().As<IMapper<ElbeRix.Flow.Engine.Runtime.UI.InteractionItem, WebBaseControl>>().InstancePerRequest();
        Builder.RegisterType<SubTaskMapperExecutor>().As<ISubTaskMapperExecutor>().InstancePerRequest();
        // Three sub task mappers are collected under IMapper<SubTask, SubTaskControl>, each per
        // request, in the same way the interaction item mappers are.
        Builder.RegisterType<VerbSubTaskMapper>().As<IMapper<ElbeRix.Flow.Engine.Runtime.UI.SubTask, SubTaskControl>>().InstancePerRequest();
        Builder.RegisterType<CheckListSubTaskMapper>().As<IMapper<ElbeRix.Flow.Engine.Runtime.UI.SubTask, SubTaskControl>>().InstancePerRequest();
        Builder.RegisterType<ItemCreationSubTaskMapper>().As<IMapper<ElbeRix.Flow.Engine.Runtime.UI.SubTask, SubTaskControl>>().InstancePerRequest();
        #endregion

        #region CalendarMappers
        // WebCalendarMapper gets a new instance per request, while WebCalendarColorMapper is one
        // shared instance. A per-request type may depend on a singleton, but a singleton may not
        // depend on a per-request type.
        Builder.RegisterType<WebCalendarMapper>().InstancePerRequest();
        Builder.RegisterType<WebCalendarColorMapper>().SingleInstance();
        #endregion
        
        #region WebMappers
        // These web mappers are available only by concrete type, one per request.
        Builder.RegisterType<WebBlurbMapper>().InstancePerRequest();
        Builder.RegisterType<WebPillMapper>().InstancePerRequest();
        Builder.RegisterType<WebCreatedSubTaskItemMapper>().InstancePerRequest();
        Builder.RegisterType<WebCheckListSubTaskItemMapper>().InstancePerRequest();
        #endregion

        #region Services
        Builder.RegisterType<GridService>().As<IGridService>().InstancePerRequest();
        Builder.RegisterType<CalendarService>().As<ICalendarService>().InstancePerRequest();
        Builder.RegisterType<WebFileService>().As<IWebFileService>().InstancePerRequest();
        #endregion

        #region Factories
        // Factories are named by their fully qualified names and each is bound to its interface
        // per request.
        Builder.RegisterType<ElbeRix.Flow.Client.Web.DataAccessLayer.Factories.WebWorkflowHeaderFactory>().As<ElbeRix.Flow.Client.Web.DataAccessLayer.Factories.IWebWorkflowHeaderFactory>().InstancePerRequest();
        Builder.RegisterType<ElbeRix.Flow.Client.Web.DataAccessLayer.Factories.WebInboxConfigurationFactory>().As<ElbeRix.Flow.Client.Web.DataAccessLayer.Factories.IWebInboxConfigurationFactory>().InstancePerRequest();
        Builder.RegisterType<ElbeRix.Flow.Client.Web.DataAccessLayer.Factories.WebSharedSessionDtoFactory>().As<ElbeRix.Flow.Client.Web.DataAccessLayer.Factories.IWebSharedSessionDtoFactory>().InstancePerRequest();
        Builder.RegisterType<ElbeRix.Flow.Client.Web.DataAccessLayer.Factories.WebInboxExecutionInfoFactory>().As<ElbeRix.Flow.Client.Web.DataAccessLayer.Factories.IWebInboxExecutionInfoFactory>().InstancePerRequest();
        Builder.RegisterType<ElbeRix.Flow.Client.Web.DataAccessLayer.Factories.WebMenuFactory>().As<ElbeRix.Flow.Client.Web.DataAccessLayer.Factories.IWebMenuFactory>().InstancePerRequest();
        Builder.RegisterType<ElbeRix.Flow.Client.Web.DataAccessLayer.Factories.WebMenuCategoryFactory>().As<ElbeRix.Flow.Client.Web.DataAccessLayer.Factories.IWebMenuCategoryFactory>().InstancePerRequest();
        // WebMenuItemFactory is exposed only as IWebMenuWorkflowItemFactory, so that is the type
        // consumers must ask for.
        Builder.RegisterType<ElbeRix.Flow.Client.Web.DataAccessLayer.Factories.WebMenuItemFactory>().As<ElbeRix.Flow.Client.Web.DataAccessLayer.Factories.IWebMenuWorkflowItemFactory>().InstancePerRequest();
        // WebStepFactory has no interface binding and is resolved by its concrete type.
        Builder.RegisterType<ElbeRix.Flow.Client.Web.DataAccessLayer.Factories.WebStepFactory>().InstancePerRequest();
        #endregion

        #endregion

        #region Repositories And UnitOfWork
        // PortalUnitOfWork has two separate registrations. This one, under its concrete type,
        // creates a new instance on each resolve. The next, under IPortalUnitOfWork, is shared
        // within a request. So, in one request, a class taking PortalUnitOfWork and a class taking
        // IPortalUnitOfWork get different objects.
        Builder.RegisterType<PortalUnitOfWork>();
		Builder.RegisterType<PortalUnitOfWork>().As<IPortalUnitOfWork>().InstancePerRequest();
        // PortalSqlServerUnitOfWork is available only by its concrete type, created anew on each
        // resolve.
        Builder.RegisterType<PortalSqlServerUnitOfWork>();
        
        #endregion

        #region PortalBaseEntityService

        // Services in this block have no lifetime call, so each resolve, including each injection
        // into another component, creates a new instance.
        Builder.RegisterType<PortalService>().As<IPortalService>();
        Builder.RegisterType<PortalImportExportService>().As<IPortalElementImportExportService<PortalExportDto>>();
        Builder.RegisterType<PortletImportExportService>().As<IPortalElementImportExportService<PortletExportDto>>();
        Builder.RegisterType<PortletContainerImportExportService>().As<IPortalElementImportExportService<PortletContainerExportDto>>();
        Builder.RegisterType<SectionImportExportService>().As<IPortalElementImportExportService<SectionExportDto>>();
        Builder.RegisterType<TabImportExportService>().As<ITabImportExportService>();
        // PluginService is registered twice, once per interface. As separate registrations they
        // produce separate instances, so IEntityService<PluginBaseDto> and IPluginService never
        // share an object.
        Builder.RegisterType<PluginService>().As<IEntityService<ElbeRix.Portal.DTO.PluginBaseDto>>();
        Builder.RegisterType<PluginService>().As<IPluginService>();
        Builder.RegisterType<PortletConfigurationService>().As<IPortletConfigurationService>();
        Builder.RegisterType<ElbeRix.Portal.Services.Tab.TabHierarchicalEntityService>().As<IHierarchicalEntityService<ElbeRix.Portal.DTO.TabDto>>();
        Builder.RegisterType<ElbeRix.Portal.Services.Tab.TabBaseHierarchicalEntityService>().As<IHierarchicalEntityService<ElbeRix.Portal.DTO.TabBaseDto>>();
        Builder.RegisterType<SectionHierarchicalEntityService>().As<IHierarchicalEntityService<ElbeRix.Portal.DTO.SectionDto>>();
        Builder.RegisterType<PortletContainerHierarchicalEntityService>().As<IHierarchicalEntityService<ElbeRix.Portal.DTO.PortletContainerDto>>();
        // The DTO type argument selects the implementation. PortletService answers
        // IHierarchicalEntityService<PortletDto>, and PortletBaseEntityService answers
        // IEntityService<PortletBaseDto>.
        Builder.RegisterType<ElbeRix.Portal.Services.Portlet.PortletService>().As<IHierarchicalEntityService<ElbeRix.Portal.DTO.PortletDto>>();
        Builder.RegisterType<ElbeRix.Portal.Services.Portlet.PortletBaseEntityService>().As<IEntityService<ElbeRix.Portal.DTO.PortletBaseDto>>();
        Builder.RegisterType<ElbeRix.Portal.Services.Connector.ConnectorService>().As<ElbeRix.Portal.Services.Connector.IConnectorService>();
        Builder.RegisterType<FlowGroupTabService>().As<IFlowGroupTabService>();
        Builder.RegisterType<FlowGroupRoleService>().As<IFlowGroupRoleService>();
        Builder.RegisterType<QueryParametrizationService>().As<IQueryParametrizationService>();
        Builder.RegisterType<TabOrderService>().As<ITabOrderService>();
        Builder.RegisterType<PortletOrderService>().As<IPortletOrderService>();
        
        Builder.RegisterType<LovQueryService>().As<ILovQueryService>();
        Builder.RegisterType<LovService>().As<ILovService>();
        Builder.RegisterType<LovCodeValidateService>().As<ILovCodeValidateService>();
        Builder.RegisterType<QueryService>().As<IEntityService<ElbeRix.Portal.DTO.DataSource.QueryDto>>();
        Builder.RegisterType<CommandService>().As<ICommandService>();
        Builder.RegisterType<PaginableQueryExecutionService>().As<IPaginableQueryExecutionService>();
        Builder.RegisterType<QueryExecutionService>().As<IQueryExecutionService>();
        
        // Workflow and general execution services come in plain and paginated pairs, each bound to
        // its own interface and created anew per resolve.
        Builder.RegisterType<PaginableWorkflowExecutionService>().As<IPaginableWorkflowExecutionService>();
        Builder.RegisterType<WorkflowExecutionService>().As<IWorkflowExecutionService>();
        Builder.RegisterType<PaginableExecutionService>().As<IPaginableExecutionService>();
        Builder.RegisterType<ExecutionService>().As<IExecutionService>();

        Builder.RegisterType<TranslationService>().As<ITranslationService>();
        Builder.RegisterType<TranslationManagementService>().As<ITranslationManagementService>();
        Builder.RegisterType<GlobalVariableService>().As<IGlobalVariableService>();
        // LanguageService is the one per-request registration in this block and is resolved by
        // concrete type.
        Builder.RegisterType<LanguageService>().InstancePerRequest();
        
        // DataProviderFactory is the block's only singleton, so every consumer receives the same
        // factory object. The executors and builders around it are created anew on each resolve.
        Builder.RegisterType<DataProviderFactory>().As<IDataProviderFactory>().SingleInstance();
        // The two query executors are told apart by the closed generic IQueryExecutor type. Plain
        // execution uses DataSourceExecutionDto and DataSourceExecutionResultDto; paged execution
        // uses the Paginable pair.
        Builder.RegisterType<QueryExecutor>().As<IQueryExecutor<DataSourceExecutionResultDto, DataSourceExecutionDto>>();
        Builder.RegisterType<PaginableQueryExecutor>().As<IQueryExecutor<PaginableDataSourceExecutionResultDto,PaginableDataSourceExecutionDto>>();
        Builder.RegisterType<HeaderQueryExecutor>().As<IHeaderQueryExecutor>();
        
        // Workflow executors, the query builder factory and the header query builder are
        // registered only as concrete types.
        Builder.RegisterType<WorkflowExecutor>();
        Builder.RegisterType<PaginableWorkflowExecutor>();
        Builder.RegisterType<HeaderWorkflowExecutor>();
        
        Builder.RegisterType<QueryBuilderFactory>();
        Builder.RegisterType<HeaderQueryBuilder>();
        
        // The SQL Server and Oracle predicate builders share no registered interface here, so a
        // consumer picks a database variant by naming the class.
        Builder.RegisterType<SqlServerSearchPredicateBuilder>();
        Builder.RegisterType<OracleSearchPredicateBuilder>();

        Builder.RegisterType<SqlServerSortPredicateBuilder>();
        Builder.RegisterType<OracleSortPredicateBuilder>();
        
        Builder.RegisterType<SearchPredicateMapper>().As<ISearchPredicateMapper>(); 
        
        // Each translate service is bound to ITranslateService closed over its DTO type:
        // PortalBaseDto, TabBaseDto, PortletContainerDto or PortletDto.
        Builder.RegisterType<PortalTranslateService>().As<ITranslateService<ElbeRix.Portal.DTO.PortalBaseDto>>(); 
        Builder.RegisterType<TabTranslateService>().As<ITranslateService<ElbeRix.Portal.DTO.TabBaseDto>>(); 
        Builder.RegisterType<PortletContainerTranslateService>().As<ITranslateService<ElbeRix.Portal.DTO.PortletContainerDto>>(); 
        Builder.RegisterType<PortletTranslateService>().As<ITranslateService<ElbeRix.Portal.DTO.PortletDto>>(); 
        Builder.RegisterType<PortletObjectsTranslateService>().As<IPortletObjectsTranslateService>(); 

        Builder.RegisterType<VersionService>().As<IVersionService>();
        Builder.RegisterType<SqlServerVersionService>().As<ISqlServerVersionService>();
        // Portal.MigrationEngine resolves as ElbeRix.Portal.MigrationEngine, because name lookup
        // searches the enclosing ElbeRix.Portal.Web.Misc namespaces outward.
        Builder.RegisterType<Portal.MigrationEngine.Migration.MigrationExecutor>().As<Portal.MigrationEngine.Migration.IMigrationExecutor>();

        Builder.RegisterType<PortletPropertyService>().As<IPortletPropertyService>();
        Builder.RegisterType<PortletPropertySqlServerService>().As<IPortletPropertySqlServerService>();
        Builder.RegisterType<PortletPropertyCreator>().As<IPortletPropertyCreator>();
        Builder.RegisterType<PortletPropertyUpdater>().As<IPortletPropertyUpdater>();
        Builder.RegisterType<ElbeRix.Portal.Services.Tab.TabProperty.TabPropertyUpdater>().As<ElbeRix.Portal.Services.Tab.TabProperty.ITabPropertyUpdater>();

        Builder.RegisterType<PluginPackageExecutor>().As<IPluginPackageExecutor>();
        Builder.RegisterType<ExecuteRawSqlService>().As<IExecuteRawSqlService>();
        Builder.RegisterType<ExecuteRawSqlServerService>().As<IExecuteRawSqlServerService>();
        Builder.RegisterType<ElbeRix.Portal.Services.Workflow.WorkflowService>().As<ElbeRix.Portal.Services.Workflow.IWorkflowService>();
        Builder.RegisterType<ElbeRix.Portal.Services.Monitoring.MonitoringService>().As<ElbeRix.Portal.Services.Monitoring.IMonitoringService>();
        Builder.RegisterType<ElbeRix.Portal.Services.DataSource.DataSourceService>().As<ElbeRix.Portal.Services.DataSource.IDataSourceService>();
        
        #endregion

        #region Create/update database and initializers for migrations
        Builder.RegisterType<ElbeRix.Portal.MigrationEngine.Installation.InstallationExecutor>().As<ElbeRix.Portal.MigrationEngine.Installation.IInstallationExecutor>();
        // As<PortalInstallation>() exposes the type under itself, the same service a bare
        // RegisterType would give.
        Builder.RegisterType<ElbeRix.Portal.MigrationEngine.Installation.PortalInstallation>().As<ElbeRix.Portal.MigrationEngine.Installation.PortalInstallation>();
        
        Builder.RegisterType<TranslationContextCreator>().As<ITranslationContextCreator>();
        // Scans every assembly that BuildManager reports as referenced by the web application.
        // Each type assignable to IMigration is registered under all the interfaces it implements,
        // so a new migration needs no entry here and an IEnumerable<IMigration> yields every one
        // found. InstancePerLifetimeScope gives one instance per scope it is resolved from.
        Builder.RegisterAssemblyTypes(BuildManager.GetReferencedAssemblies().Cast<Assembly>().ToArray())
            .Where(t => typeof(ElbeRix.Portal.Interfaces.IMigration)
                            .IsAssignableFrom(t)).AsImplementedInterfaces().InstancePerLifetimeScope();

        Builder.RegisterType<WebApplicationDataManager>().As<IApplicationDataManager>();
        
        #endregion

        Builder.RegisterType<PortalExecutionService>().As<ElbeRix.Portal.Services.Execution.IPortalExecutionService>();
        Builder.RegisterType<FlowEnvironmentService>().As<ElbeRix.Portal.Services.Access.IFlowEnvironmentService>();
        
        // One JavaScriptSerializer is shared by every consumer for the application's life.
        Builder.RegisterType<System.Web.Script.Serialization.JavaScriptSerializer>().SingleInstance();
        
        #region ImportExport
        
        Builder.RegisterType<PortletIdsImportDataUpdater>().As<IPortalElementImportDataUpdater>();

        // Content providers are grouped by the export DTO they serve. Five attach to
        // PortletExportDto, and one each to PortletContainerExportDto, TabExportDto and
        // PortalExportDto. An IEnumerable for a DTO type therefore yields only that DTO's set.
        Builder.RegisterType<CommandsImportExportContent>().As<IPortalElementImportExportContent<PortletExportDto>>();
        Builder.RegisterType<LovImportExportContent>().As<IPortalElementImportExportContent<PortletExportDto>>();
        Builder.RegisterType<ConnectorImportExportContent>().As<IPortalElementImportExportContent<PortletExportDto>>();
        Builder.RegisterType<WorkflowImportExportContent>().As<IPortalElementImportExportContent<PortletExportDto>>();
        
        Builder.RegisterType<PortletTranslationsImportExportContent>().As<IPortalElementImportExportContent<PortletExportDto>>();
        Builder.RegisterType<PortletContainerTranslationsImportExportContent>().As<IPortalElementImportExportContent<PortletContainerExportDto>>();
        Builder.RegisterType<TabTranslationsImportExportContent>().As<IPortalElementImportExportContent<TabExportDto>>();

        Builder.RegisterType<GlobalVariableImportExportImportExportContent>().As<IPortalElementImportExportContent<PortalExportDto>>();
        
        // The import mapper and both caches are per request, so cached import/export data lasts
        // one HTTP request and is not shared across requests.
        Builder.RegisterType<ImportObjectsMapper>().InstancePerRequest();
        Builder.RegisterType<ExportCache>().InstancePerRequest();
        Builder.RegisterType<ImportCache>().InstancePerRequest();
        #endregion

        #region Misc
        // One Log4NetLogger registration is exposed under two interfaces, so with SingleInstance
        // both INcLogger and ILogger resolve to the same logger object. Framework resolves as
        // ElbeRix.Framework through the enclosing namespaces.
        Builder.RegisterType<Framework.DotNet.Log.Log4NetLogger>().As<Framework.Diagnostic.Log.INcLogger, Microsoft.Extensions.Logging.ILogger>().SingleInstance();
        Builder.RegisterType<PushEventStackServiceHelper>().SingleInstance();
        // WebContextProvider is per request, while the configuration provider and manager below
        // are single shared instances.
        Builder.RegisterType<WebContextProvider>().As<IWebContextProvider>().InstancePerRequest();
        Builder.RegisterType<WebConfigurationProvider>().As<Framework.DotNet.Configuration.IConfigurationProvider>().SingleInstance();
        Builder.RegisterType<Framework.DotNet.Configuration.DotNetConfigurationManager>().As<Framework.Configuration.IConfigurationManager>().SingleInstance();
        // UsersAccessService has no lifetime call, so it is created anew on each resolve, unlike
        // the singletons around it.
        Builder.RegisterType<UsersAccessService>().As<IUsersAccessService>();
        Builder.RegisterType<ResponseValidator>().As<IResponseValidator>().SingleInstance();        
        Builder.RegisterType<ComponentToFlowHomeService>().As<ElbeRix.Flow.Client.Web.DataAccessLayer.Services.IComponentToFlowHomeService>().SingleInstance();
        Builder.RegisterType<FlowServerRemoteChannelProvider>().As<ElbeRix.Flow.Client.Web.DataAccessLayer.Services.IFlowServerRemoteChannelProvider>().SingleInstance();
        #endregion
        
        // Plugins register last, after every core registration. For a single-service resolve
        // Autofac uses the last registration, so a plugin that registers an existing interface
        // takes over that resolve, while IEnumerable consumers see both the core and the plugin
        // component.
        RegisterPlugins();
    }

    /// <summary>
    /// Static, so it reaches the builder only through the static Builder member.
    /// </summary>
    private static void RegisterPlugins ()
    {
        // An assembly's full name starts with its simple name followed by version details. Any
        // assembly whose name begins with the plugin namespace text is therefore selected, such as
        // one named ElbeRix.Portal.PortletPlugin.X.
        var assemblies = BuildManager.GetReferencedAssemblies().Cast<Assembly>().Where(x => x.FullName.StartsWith("ElbeRix.Portal.PortletPlugin")).ToArray();

        // For each plugin assembly, PortletPluginManager creates the plugin object. A null result
        // skips Register through the null-conditional call. A non-null object that is not an
        // IPortletPlugin makes the cast throw, which ends registration at that point. Each
        // plugin's Register receives the shared Builder and adds its components directly.
        foreach (var assembly in assemblies)
        {

            ( (IPortletPlugin)PortletPluginManager.CreateInstance(assembly) )?.Register(Builder);
        }

        // After the plugins' own registrations, every IPluginPackage type in those same assemblies
        // is registered under all its interfaces, one per lifetime scope. With no plugin
        // assemblies the array is empty and this adds nothing.
        Builder.RegisterAssemblyTypes(assemblies)
            .Where(t => typeof(IPluginPackage)
                            .IsAssignableFrom(t)).AsImplementedInterfaces().InstancePerLifetimeScope();
    }
}
}
