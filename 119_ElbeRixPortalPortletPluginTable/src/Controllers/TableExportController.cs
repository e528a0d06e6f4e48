/*
 * Gathers what a table export works with: a paginable query execution service, an export query
 * executor, a table Excel service and a portlet service. Each is supplied through the constructor
 * and kept in a read-only field. The session action filter on the class applies to every request
 * this controller handles.
 */
using System;
using System.Web.Http;

using Autofac;

using ElbeRix.Portal.DTO;
using ElbeRix.Portal.Services;
using ElbeRix.Portal.Services.Query;
using ElbeRix.Portal.PortletPlugin.Filters;
using ElbeRix.Portal.PortletPlugin.Table.QueryExecutors;
using ElbeRix.Portal.PortletPlugin.Table.Services;

namespace ElbeRix.Portal.PortletPlugin.Table.Controllers
{
    [PortalSessionActionFilter]
    public class TableExportController : BaseApiController
    {
        private readonly IPaginableQueryExecutionService _paginableQueryExecutionService;
        private readonly TableExportQueryExecutor _tableExportQueryExecutor;
        private readonly TableExcelService _tableExcelService;
        private readonly IHierarchicalEntityService<PortletDto> _portletService;


        /// <summary>
        /// Every dependency is checked for null before anything is stored, and the thrown
        /// ArgumentNullException carries the name of the missing parameter.
        /// </summary>
        public TableExportController(IPaginableQueryExecutionService paginableQueryExecutionService,
            TableExportQueryExecutor tableExportQueryExecutor,
            TableExcelService tableExcelService,
            IHierarchicalEntityService<PortletDto> portletService)
        {
            if (paginableQueryExecutionService == null)
            {
                throw new ArgumentNullException("paginableQueryExecutionService");
            }

            if (tableExportQueryExecutor == null)
            {
                throw new ArgumentNullException("tableExportQueryExecutor");
            }

            if (tableExcelService == null)
            {
                throw new ArgumentNullException("tableExcelService");
            }

            if (portletService == null)
            {
                throw new ArgumentNullException("portletService");
            }
            // Fields are assigned only once all four checks have passed, so a failed check leaves
            // none of them set.
            this._paginableQueryExecutionService = paginableQueryExecutionService;
            this._tableExportQueryExecutor = tableExportQueryExecutor;
            this._tableExcelService = tableExcelService;
            this._portletService = portletService;
        }
    }
}
