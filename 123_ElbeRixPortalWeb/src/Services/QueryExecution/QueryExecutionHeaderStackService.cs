/*
 * Runs a data-source query for header display. The constructor installs the header-specific query
 * and workflow executors on the shared execution service. Post sends grouped requests through the
 * paginable service and the others through the plain execution service, in both cases with the
 * current WebSession set on the DTO.
 */
using AutoMapper;
using ElbeRix.Flow.Communication.DC.Portal.Models;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Api;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.Services.Execution;
using ElbeRix.Portal.Services.Query.QueryExecutors;
using ElbeRix.Portal.Services.Workflow.WorkflowExecutors;
using ElbeRix.Portal.Web.Requests;
using System;

namespace ElbeRix.Portal.Web.Services.QueryExecution
{
    public class QueryExecutionHeaderStackService : BaseService
    {
        private readonly IExecutionService executionService;
        private readonly IPaginableExecutionService paginableExecutionService;

        public QueryExecutionHeaderStackService(
            IExecutionService executionService,
            IPaginableExecutionService paginableExecutionService,
            IHeaderQueryExecutor headerQueryExecutor,
            HeaderWorkflowExecutor headerWorkflowExecutor,
            ICacheDataProvider cacheDataProvider)
            : base(cacheDataProvider)
        {
            // Only the two execution services are null-checked here. The header executors are
            // assigned as given.
            this.executionService = executionService ?? throw new ArgumentNullException(nameof(executionService));
            this.paginableExecutionService = paginableExecutionService ?? throw new ArgumentNullException(nameof(paginableExecutionService));

            // These assignments change executors held by executionService's sub-services and
            // replace whatever was set before. They must happen before any Post call for header
            // execution to apply.
            this.executionService.QueryExecutionService.QueryExecutor = headerQueryExecutor;
            this.executionService.WorkflowExecutionService.WorkflowExecutor = headerWorkflowExecutor;

        }

        public ResultViewModel Post(QueryExecutionHeaderRequest request)
        {
            // A Group with a non-empty Code, such as "X", takes the paginable path. A null Group
            // or an empty Code takes the plain path.
            if (request.Group != null && !String.IsNullOrEmpty(request.Group.Code))
            {
                PaginableDataSourceExecutionDto dto = Mapper.Map<PaginableDataSourceExecutionDto>(request);
                dto.Session = WebSession;

                // The paginable service is not given the header executors in this class.
                PaginableDataSourceExecutionResultDto result = paginableExecutionService.Execute(dto);
                // The rows of every group are cleared in place, so the response carries group data
                // without rows. A null Groups list would throw here.
                result.Groups.ForEach(x => x.Rows.Clear());

                return Mapper.Map<ResultViewModel>(result);
            }
            else
            {
                DataSourceExecutionDto dto = Mapper.Map<DataSourceExecutionDto>(request);
                dto.Session = WebSession;

                return Mapper.Map<ResultViewModel>(executionService.Execute(dto));
            }
        }
    }
}
