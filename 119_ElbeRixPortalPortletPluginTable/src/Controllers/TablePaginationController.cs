/*
 * Serves one page of table rows by turning a posted table model into a paginable query input,
 * running it with the paginable executor through the paginable execution service, and mapping the
 * result into a view model. Rows get their own builder step after that mapping. Both constructor
 * arguments must be non-null.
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
    public class TablePaginationController : BaseApiController
    {
        private readonly IPaginableQueryExecutionService _paginableQueryExecutionService;
        private readonly PaginableQueryExecutor _paginableQueryExecutor;

        public TablePaginationController(IPaginableQueryExecutionService paginableQueryExecutionService,
            PaginableQueryExecutor paginableQueryPaginableQueryExecutor)
        {
            if (paginableQueryExecutionService == null)
            {
                throw new ArgumentNullException("paginableQueryExecutionService");
            }

            if (paginableQueryPaginableQueryExecutor == null)
            {
                throw new ArgumentNullException("paginableQueryPaginableQueryExecutor");
            }

            this._paginableQueryExecutionService = paginableQueryExecutionService;
            this._paginableQueryExecutor = paginableQueryPaginableQueryExecutor;
        }

        /// <summary>
        /// The session is set on the input after mapping, overriding any value the mapping
        /// produced, and it is passed to Execute as well.
        /// </summary>
        public ResultViewModel Post(TableModel model)
        {
            PaginableQueryExecutionDto input = Mapper.Map<PaginableQueryExecutionDto>(model);
            input.Session = this.Session;
            PaginableQueryExecutionResultDto result = this._paginableQueryExecutionService
                .Execute(this._paginableQueryExecutor, input, this.Session);
            ResultViewModel response = Mapper.Map<ResultViewModel>(result);
            // Rows are rebuilt from result.Rows by the row builder, replacing whatever the mapper
            // put there.
            response.Rows = ModelBuilders.RowViewModelBuilder.Build(result.Rows);
            return response;
        }
    }
}
