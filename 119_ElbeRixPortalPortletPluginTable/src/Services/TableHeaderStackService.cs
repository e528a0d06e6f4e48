/*
 * Serves the table header POST. It runs the data source once through the non-paginated execution
 * service with header-specific query and workflow executors, then maps the result into a
 * ResultViewModel.
 */
using System;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Api;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Flow.Communication.DC.Portal.Models;
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.PortletPlugin.Table.Requests;
using ElbeRix.Portal.Services.Execution;
using ElbeRix.Portal.Services.Query.QueryExecutors;
using ElbeRix.Portal.Services.Workflow.WorkflowExecutors;
using ElbeRix.Portal.DTO;
using NServiceKit.ServiceInterface.ServiceModel;

namespace ElbeRix.Portal.PortletPlugin.Table.Services
{
    public class TableHeaderStackService : BaseService
    {
        private readonly IExecutionService executionService;

        public TableHeaderStackService(IExecutionService executionService, IHeaderQueryExecutor headerQueryExecutor, HeaderWorkflowExecutor headerWorkflowExecutor, ICacheDataProvider cacheDataProvider) : base(cacheDataProvider)
        {
            // The executors are assigned onto the injected execution service itself, replacing
            // whatever it held before.
            this.executionService = executionService ?? throw new ArgumentNullException("executionService");
            this.executionService.QueryExecutionService.QueryExecutor = headerQueryExecutor ?? throw new ArgumentNullException("headerQueryExecutor");
            this.executionService.WorkflowExecutionService.WorkflowExecutor = headerWorkflowExecutor ?? throw new ArgumentNullException("headerWorkflowExecutor");
        }

        public ResultViewModel Post(TableHeaderRequest request)
        {
            // The request is mapped to a DataSourceExecutionDto and run through the non-paginated
            // service.
            DataSourceExecutionDto dto = AutoMapper.Mapper.Map<DataSourceExecutionDto>(request);
            dto.Session = WebSession;
            return AutoMapper.Mapper.Map<ResultViewModel>(executionService.Execute(dto));
        }
    }
}
