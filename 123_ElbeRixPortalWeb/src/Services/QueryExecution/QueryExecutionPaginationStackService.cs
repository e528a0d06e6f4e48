/*
 * Runs a paginated data-source query. The request is mapped to a PaginableDataSourceExecutionDto,
 * stamped with the current WebSession, executed by IPaginableExecutionService, and the result is
 * mapped back to a ResultViewModel.
 */
using AutoMapper;
using ElbeRix.Flow.Communication.DC.Portal.Models;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Api;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.Services.Execution;
using ElbeRix.Portal.Web.Requests;
using System;

namespace ElbeRix.Portal.Web.Services.QueryExecution
{
    public class QueryExecutionPaginationStackService : BaseService
    {
        private readonly IPaginableExecutionService paginableExecutionService;

        public QueryExecutionPaginationStackService(
            IPaginableExecutionService paginableExecutionService,
            ICacheDataProvider cacheDataProvider)
            : base(cacheDataProvider)
        {
            // The service is required and throws ArgumentNullException when null.
            // cacheDataProvider goes to the base class.
            this.paginableExecutionService = paginableExecutionService ?? throw new ArgumentNullException(nameof(paginableExecutionService));
        }

        /// <summary>
        /// The Session must be set after mapping, because AutoMapper builds the DTO from the
        /// request alone.
        /// </summary>
        public ResultViewModel Post(QueryExecutionRequest request)
        {
            PaginableDataSourceExecutionDto dto = Mapper.Map<PaginableDataSourceExecutionDto>(request);
            dto.Session = WebSession;

            return Mapper.Map<ResultViewModel>(paginableExecutionService.Execute(dto));
        }

    }
}
