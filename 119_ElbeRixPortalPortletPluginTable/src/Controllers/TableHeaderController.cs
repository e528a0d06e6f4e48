/*
 * Answers a table header request by mapping a posted table model to a query execution input,
 * running it through the query execution service with the header executor, and mapping the result
 * back to a view model. Both dependencies are injected through the constructor and must be
 * non-null.
 */
using System;
using System.Web.Http;

using Autofac;

using AutoMapper;

using ElbeRix.Portal.DTO.Query;
using ElbeRix.Portal.Services.Query;
using ElbeRix.Portal.Services.Query.QueryExecutors;
using ElbeRix.Portal.PortletPlugin.Filters;

using ElbeRix.Portal.PortletPlugin.Table.Models;

namespace ElbeRix.Portal.PortletPlugin.Table.Controllers
{
    [PortalSessionActionFilter]
    public class TableHeaderController : BaseApiController
    {
        private readonly IQueryExecutionService _queryExecutionService;
        private readonly HeaderQueryExecutor _headerQueryExecutor;

        public TableHeaderController(IQueryExecutionService queryExecutionService, HeaderQueryExecutor headerQueryExecutor)
        {
            if (queryExecutionService == null)
            {
                throw new ArgumentNullException("queryExecutionService");
            }

            if (headerQueryExecutor == null)
            {
                throw new ArgumentNullException("headerQueryExecutor");
            }

            _queryExecutionService = queryExecutionService;
            _headerQueryExecutor = headerQueryExecutor;
        }

        /// <summary>
        /// The session is written onto the input after mapping, so it replaces any value the
        /// mapping gave it, and it is also passed to Execute on its own.
        /// </summary>
        public ResultViewModel Post(TableModel model)
        {
            QueryExecutionDto input = Mapper.Map<QueryExecutionDto>(model);
            input.Session = this.Session;
            QueryExecutionResultDto result = this._queryExecutionService.Execute(this._headerQueryExecutor, input, this.Session);
            return Mapper.Map<ResultViewModel>(result);
        }
    }
}
