/*
 * Wires the session service's dependency-injection container with Autofac. The static Create
 * method builds one Bootstrapper and starts the base bootstrapper, and the base calls back into
 * Register. Register maps each concrete type to the interface its consumers ask for and gives it a
 * lifetime. Per-request types live for one HTTP request. Single-instance types are shared by the
 * whole application. Types with no lifetime call use Autofac's default, which builds a new object
 * on every resolve.
 */
using Autofac;
using Autofac.Integration.Mvc;
using ElbeRix.Flow.Client.Web.DataAccessLayer;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Factories;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Listeners;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.Calendar;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.Grid;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.Grid.Cells;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.InteractionItems;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.SubTasks;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers.Web;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Misc;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Requests.Helpers;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Services;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Grid;
using ElbeRix.Flow.Engine.Runtime.UI;
using ElbeRix.Flow.Engine.Runtime.UI.Grid;
using ElbeRix.Framework.Configuration;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Diagnostic.Log;
using ElbeRix.Framework.DotNet.Configuration;
using ElbeRix.Framework.DotNet.DependencyInjection;
using ElbeRix.Framework.DotNet.Log;
using ElbeRix.Portal.DAL.DataProviders;
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.Services.Access;
using ElbeRix.Portal.Services.ApiCall;
using ElbeRix.Portal.Services.Connector;
using ElbeRix.Portal.Services.DataSource;
using ElbeRix.Portal.Services.Execution;
using ElbeRix.Portal.Services.Query;
using ElbeRix.Portal.Services.Query.QueryBuilders;
using ElbeRix.Portal.Services.Query.QueryBuilders.Search;
using ElbeRix.Portal.Services.Query.QueryBuilders.Sort;
using ElbeRix.Portal.Services.Query.QueryExecutors;
using ElbeRix.Portal.Services.Workflow;
using ElbeRix.Portal.Services.Workflow.WorkflowExecutors;
using ElbeRix.Portal.Web.Common;
using ElbeRix.Portal2.Session.Service.Controllers;
using ElbeRix.Portal2.Session.Service.Services;
using Elberix.Flow.Client.Portal2.Services.ApiMessage;

namespace ElbeRix.Portal2.Session.Service.Misc
{
    /// <summary>
    /// Process-wide container setup whose only entry point is Create, since the constructor is
    /// private and Register is called by the base class.
    /// </summary>
    public class Bootstrapper : AutofacBootstraper
    {
        /// <summary>
        /// Private so that no caller can build a second bootstrapper outside Create's guard.
        /// </summary>
        private Bootstrapper()
        {
        }

        /// <summary>
        /// Safe to call more than once: only the first call builds and runs the container, and
        /// later calls return at once.
        /// </summary>
        public static void Create()
        {
            //If Bootstraper has been already created do not reinitialize it
            if (Instance != null)
            {
                // A repeated call leaves the existing container and its registrations as they are
                // instead of building them again.
                return;
            }

            //Next commands will call Register method around
            Instance = new Bootstrapper();
            // Run takes no argument, so Instance is set just before it and already refers to this
            // object while the base class works.
            AutofacBootstraper.Run();
        }


        /// <summary>
        /// Fills the inherited Builder. Each registration pairs a concrete type with the service it
        /// is resolved as, plus a lifetime. InstancePerRequest ties the object to the MVC request
        /// scope, which ends when the request ends. SingleInstance keeps one object for the
        /// container's lifetime.
        /// </summary>
        protected override void Register()
        {
            //MVC controllers
            Builder.RegisterType<IndexController>().InstancePerRequest();
            // One context provider per request, so everything resolved within a request sees the
            // same web context.
            Builder.RegisterType<WebContextProvider>().As<IWebContextProvider>().InstancePerRequest();
            Builder.RegisterType<WebConfigurationProvider>().As<IConfigurationProvider>().SingleInstance();
            Builder.RegisterType<DotNetConfigurationManager>().As<IConfigurationManager>().SingleInstance();
            Builder.RegisterType<DiagnosticConfiguration>().As<IDiagnosticConfiguration>().SingleInstance();
            // One registration exposed as two services: with SingleInstance, both the framework
            // logger interface and the Microsoft logging interface resolve to the same
            // Log4NetLogger object.
            Builder.RegisterType<Log4NetLogger>().As<INcLogger>().As<Microsoft.Extensions.Logging.ILogger>().SingleInstance();
            Builder.RegisterType<ResponseValidator>().As<IResponseValidator>().SingleInstance();

            // No lifetime call here or in the rest of this block, so each consumer gets its own
            // new execution-service object.
            Builder.RegisterType<PaginableQueryExecutionService>().As<IPaginableQueryExecutionService>();
            Builder.RegisterType<QueryExecutionService>().As<IQueryExecutionService>();
            Builder.RegisterType<ApiMessageService>().As<IApiMessageService>().SingleInstance();
            Builder.RegisterType<DataSourceService>().As<IDataSourceService>();
            Builder.RegisterType<PaginableWorkflowExecutionService>().As<IPaginableWorkflowExecutionService>();
            Builder.RegisterType<WorkflowExecutionService>().As<IWorkflowExecutionService>();
            Builder.RegisterType<PaginableExecutionService>().As<IPaginableExecutionService>();
            Builder.RegisterType<ExecutionService>().As<IExecutionService>();
            Builder.RegisterType<WorkflowService>().As<IWorkflowService>();
            Builder.RegisterType<ConnectorService>().As<IConnectorService>();
            // The data-provider factory is shared by all requests, unlike the per-dependency
            // services around it.
            Builder.RegisterType<DataProviderFactory>().As<IDataProviderFactory>().SingleInstance();

            Builder.RegisterType<QueryParametrizationService>().As<IQueryParametrizationService>();
            // The query services read a stored query (by its id) from the portal database.
            Builder.RegisterType<QueryService>().As<ElbeRix.Portal.Services.IEntityService<QueryDto>>();
            // Registered only as its own class, so consumers must ask for PortalUnitOfWork itself,
            // and each gets a fresh one.
            Builder.RegisterType<ElbeRix.Portal.DAL.Repositories.PortalUnitOfWork>();
            // Per request: every component in one request that takes a PortalSession receives the
            // same session object.
            Builder.RegisterType<ElbeRix.Portal.DAL.NHibernateConfiguration.PortalSession>().InstancePerRequest();
            // The closed generic types pick the executor. A request for the executor of plain
            // DataSourceExecutionDto gets QueryExecutor, and the paginable DTO pair on the next
            // line gets PaginableQueryExecutor.
            Builder.RegisterType<QueryExecutor>().As<IQueryExecutor<DataSourceExecutionResultDto, DataSourceExecutionDto>>();
            Builder.RegisterType<PaginableQueryExecutor>().As<IQueryExecutor<PaginableDataSourceExecutionResultDto, PaginableDataSourceExecutionDto>>();
            Builder.RegisterType<HeaderQueryExecutor>().As<IHeaderQueryExecutor>();
            // These executors and builders are registered under their concrete class only. They
            // resolve only when a consumer names the class itself, and each resolve builds a new
            // object.
            Builder.RegisterType<WorkflowExecutor>();
            Builder.RegisterType<PaginableWorkflowExecutor>();
            Builder.RegisterType<HeaderWorkflowExecutor>();
            Builder.RegisterType<QueryBuilderFactory>();
            Builder.RegisterType<HeaderQueryBuilder>();
            // The SQL Server and Oracle predicate builders sit side by side as separate classes,
            // so a consumer can ask for either one by type.
            Builder.RegisterType<SqlServerSearchPredicateBuilder>();
            Builder.RegisterType<OracleSearchPredicateBuilder>();
            Builder.RegisterType<SqlServerSortPredicateBuilder>();
            Builder.RegisterType<OracleSortPredicateBuilder>();
            Builder.RegisterType<SearchPredicateMapper>().As<ISearchPredicateMapper>();

            //Income services
            Builder.RegisterType<WebWorkflowService>().As<IWebWorkflowService>().InstancePerRequest();
            Builder.RegisterType<GridService>().As<IGridService>().InstancePerRequest();
            Builder.RegisterType<WebExecutionService>().As<IWebExecutionService>().InstancePerRequest();
            Builder.RegisterType<InteractionItemMapperExecutor>().As<IInteractionItemMapperExecutor>().InstancePerRequest();
            // MoveForwardListener and UserStepExitMapper are resolved by class, not by interface.
            Builder.RegisterType<MoveForwardListener>().InstancePerRequest();
            Builder.RegisterType<UserStepExitMapper>().InstancePerRequest();
            Builder.RegisterType<InteractionItemMapperExecutor>().As<IInteractionItemMapperExecutor>().InstancePerRequest();
            Builder.RegisterType<WebSubTaskService>().As<IWebSubTaskService>().InstancePerRequest();
            Builder.RegisterType<CheckListSubTaskService>().As<ICheckListSubTaskService>().InstancePerRequest();
            Builder.RegisterType<ItemCreationSubTaskService>().As<IItemCreationSubTaskService>().InstancePerRequest();


            // The file manager is registered for the closed generic over MoveForwardRequest only.
            // A request for another request type does not resolve to it.
            Builder.RegisterType<MoveForwardRequestDeserializer>().As<IMoveForwardRequestDeserializer>().InstancePerRequest();
            Builder.RegisterType<MoveForwardRequestFileManager>().As<IRequestFileManager<ElbeRix.Flow.Client.Web.DataAccessLayer.Requests.MoveForwardRequest>>().InstancePerRequest();

            //Mappers
            //Mappers - BaseControl
            Builder.RegisterType<TextInputItemMapper>().As<IMapper<InteractionItem, WebBaseControl>>().InstancePerRequest();
            Builder.RegisterType<CheckBoxItemMapper>().As<IMapper<InteractionItem, WebBaseControl>>().InstancePerRequest();
            Builder.RegisterType<DatePickerItemMapper>().As<IMapper<InteractionItem, WebBaseControl>>().InstancePerRequest();
            Builder.RegisterType<TimePickerItemMapper>().As<IMapper<InteractionItem, WebBaseControl>>().InstancePerRequest();
            Builder.RegisterType<HeaderItemMapper>().As<IMapper<InteractionItem, WebBaseControl>>().InstancePerRequest();
            Builder.RegisterType<NumericInputItemMapper>().As<IMapper<InteractionItem, WebBaseControl>>().InstancePerRequest();
            Builder.RegisterType<StaticTextItemMapper>().As<IMapper<InteractionItem, WebBaseControl>>().InstancePerRequest();
            Builder.RegisterType<SubTaskListItemMapper>().As<IMapper<InteractionItem, WebBaseControl>>().InstancePerRequest();
            Builder.RegisterType<ListSelectionItemMapper>().As<IMapper<InteractionItem, WebBaseControl>>().InstancePerRequest();
            Builder.RegisterType<ImageSelectionItemMapper>().As<IMapper<InteractionItem, WebBaseControl>>().InstancePerRequest();
            Builder.RegisterType<ImageViewerItemMapper>().As<IMapper<InteractionItem, WebBaseControl>>().InstancePerRequest();
            Builder.RegisterType<ListPresentationItemMapper>().As<IMapper<InteractionItem, WebBaseControl>>().InstancePerRequest();
            Builder.RegisterType<FileGalleryItemMapper>().As<IMapper<InteractionItem, WebBaseControl>>().InstancePerRequest();
            Builder.RegisterType<CameraInputItemMapper>().As<IMapper<InteractionItem, WebBaseControl>>().InstancePerRequest();
            Builder.RegisterType<SignatureItemMapper>().As<IMapper<InteractionItem, WebBaseControl>>().InstancePerRequest();
            Builder.RegisterType<LocationInputItemMapper>().As<IMapper<InteractionItem, WebBaseControl>>().InstancePerRequest();
            Builder.RegisterType<GridItemMapper>().As<IMapper<InteractionItem, WebBaseControl>>().InstancePerRequest();
            Builder.RegisterType<BinaryOptionItemMapper>().As<IMapper<InteractionItem, WebBaseControl>>().InstancePerRequest();
            Builder.RegisterType<LinkItemMapper>().As<IMapper<InteractionItem, WebBaseControl>>().InstancePerRequest();
            Builder.RegisterType<LabeledStaticTextItemMapper>().As<IMapper<InteractionItem, WebBaseControl>>().InstancePerRequest();

            Builder.RegisterType<InteractionItemMapperExecutor>().As<IInteractionItemMapperExecutor>().InstancePerRequest();
            Builder.RegisterType<MenuSelectionItemMapper>().As<IMapper<InteractionItem, WebBaseControl>>().InstancePerRequest();
            Builder.RegisterType<CalendarItemMapper>().As<IMapper<InteractionItem, WebBaseControl>>().InstancePerRequest();

            //Mappers - GridControl
            Builder.RegisterType<WebGridRowMapper>().As<IMapper<GridRow, WebGridRow>>().SingleInstance();
            Builder.RegisterType<WebGridColumnMapper>().As<IMapper<GridColumn, WebGridColumn>>().SingleInstance();
            // The column sub-mappers are registered by class only, so they resolve only when a
            // consumer names the class itself.
            Builder.RegisterType<WebGridColumnTypeMapper>().SingleInstance();
            Builder.RegisterType<WebGridColumnEditableMapper>().SingleInstance();
            Builder.RegisterType<WebGridColumnEditableForNewMapper>().SingleInstance();
            Builder.RegisterType<WebGridColumnSizeMapper>().SingleInstance();

            //Mappers - Cells
            Builder.RegisterType<WebGridTextCellMapper>().As<IMapper<GridCell, WebGridCell>>().SingleInstance();
            Builder.RegisterType<WebGridComputedCellMapper>().As<IMapper<GridCell, WebGridCell>>().SingleInstance();
            Builder.RegisterType<WebGridValueListCellMapper>().As<IMapper<GridCell, WebGridCell>>().SingleInstance();
            Builder.RegisterType<WebGridCheckBoxCellMapper>().As<IMapper<GridCell, WebGridCell>>().SingleInstance();
            Builder.RegisterType<WebGridNumericCellMapper>().As<IMapper<GridCell, WebGridCell>>().SingleInstance();

            //Mappers - SubTask
            Builder.RegisterType<SubTaskListItemMapper>().As<IMapper<InteractionItem, WebBaseControl>>().InstancePerRequest();
            // The executor and the sub-task mappers registered under IMapper<SubTask,
            // SubTaskControl> all live per request, so an executor that takes these mappers gets
            // same-request instances.
            Builder.RegisterType<SubTaskMapperExecutor>().As<ISubTaskMapperExecutor>().InstancePerRequest();
            Builder.RegisterType<VerbSubTaskMapper>().As<IMapper<SubTask, SubTaskControl>>().InstancePerRequest();
            Builder.RegisterType<CheckListSubTaskMapper>().As<IMapper<SubTask, SubTaskControl>>().InstancePerRequest();
            Builder.RegisterType<ItemCreationSubTaskMapper>().As<IMapper<SubTask, SubTaskControl>>().InstancePerRequest();

            //Mappers - Calendar
            Builder.RegisterType<WebCalendarMapper>().InstancePerRequest();
            Builder.RegisterType<WebCalendarColorMapper>().SingleInstance();

            //Mappers - Web
            Builder.RegisterType<WebBlurbMapper>().InstancePerRequest();
            Builder.RegisterType<WebPillMapper>().InstancePerRequest();
            Builder.RegisterType<WebCreatedSubTaskItemMapper>().InstancePerRequest();
            Builder.RegisterType<WebCheckListSubTaskItemMapper>().InstancePerRequest();

            //Services
            Builder.RegisterType<GridService>().As<IGridService>().InstancePerRequest();
            // Calendar and file services are scoped to the request, like the mappers they sit
            // beside.
            Builder.RegisterType<CalendarService>().As<ICalendarService>().InstancePerRequest();
            Builder.RegisterType<WebFileService>().As<IWebFileService>().InstancePerRequest();

            //Factories
            Builder.RegisterType<WebWorkflowHeaderFactory>().As<IWebWorkflowHeaderFactory>().InstancePerRequest();
            Builder.RegisterType<WebInboxConfigurationFactory>().As<IWebInboxConfigurationFactory>().InstancePerRequest();
            Builder.RegisterType<WebSharedSessionDtoFactory>().As<IWebSharedSessionDtoFactory>().InstancePerRequest();
            Builder.RegisterType<WebInboxExecutionInfoFactory>().As<IWebInboxExecutionInfoFactory>().InstancePerRequest();
            Builder.RegisterType<WebMenuFactory>().As<IWebMenuFactory>().InstancePerRequest();
            Builder.RegisterType<WebMenuCategoryFactory>().As<IWebMenuCategoryFactory>().InstancePerRequest();
            // WebMenuItemFactory is resolved through IWebMenuWorkflowItemFactory; asking for the
            // class directly does not resolve.
            Builder.RegisterType<WebMenuItemFactory>().As<IWebMenuWorkflowItemFactory>().InstancePerRequest();
            // WebStepFactory has no interface mapping and is resolved by class.
            Builder.RegisterType<WebStepFactory>().InstancePerRequest();
            Builder.RegisterType<WebSharedSessionDtoFactory>().As<IWebSharedSessionDtoFactory>().InstancePerRequest();


            //Misc
            Builder.RegisterType<WebCacheDataProvider>().As<ICacheDataProvider>().InstancePerRequest();
            // A request for IFlowClientProvider gets PortalClientProvider.
            Builder.RegisterType<PortalClientProvider>().As<IFlowClientProvider>().InstancePerRequest();
            Builder.RegisterType<WebSessionPersistentStorage>().As<IWebSessionPersistentStorage>().InstancePerRequest();
            Builder.RegisterType<WebTranslationsStorage>().As<IWebTranslationsStorage>().InstancePerRequest();
            Builder.RegisterType<WebAuthenticationService>().As<IWebAuthenticationService>().InstancePerRequest();

            //Configuration
            Builder.RegisterType<UsersAccessService>().As<IUsersAccessService>();
            Builder.RegisterType<PortalExecutionService>().As<IPortalExecutionService>();
            Builder.RegisterType<FlowEnvironmentService>().As<IFlowEnvironmentService>();
        }
    }
}
