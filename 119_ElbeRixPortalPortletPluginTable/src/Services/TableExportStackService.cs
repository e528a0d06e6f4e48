/*
 * Handles the Excel export POST. It runs the paginated data source with export-specific query and
 * workflow executors, loads the portlet to read its column mappings, and returns the workbook
 * bytes from TableExcelService as an .xlsx response. The executors are set on the injected
 * execution service in the constructor, so that instance stays changed after construction.
 */
using System;
using System.Globalization;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Api;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Flow.Communication.DC.Portal.Models;
using ElbeRix.Portal.DTO;
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.PortletPlugin.Table.DataSourceExecutors;
using ElbeRix.Portal.PortletPlugin.Table.Requests;
using ElbeRix.Portal.Services;
using ElbeRix.Portal.Services.Execution;
using NServiceKit.Common.Web;

namespace ElbeRix.Portal.PortletPlugin.Table.Services
{
    public class TableExportStackService : BaseService
    {
        private readonly IPaginableExecutionService paginableExecutionService;
        private readonly TableExcelService tableExcelService;
        private readonly IHierarchicalEntityService<PortletDto> portletService;

        public TableExportStackService(IPaginableExecutionService paginableExecutionService, TableExportQueryExecutor tableExportQueryExecutor, TableExportWorkflowExecutor tableExportWorkflowExecutor, TableExcelService tableExcelService, IHierarchicalEntityService<PortletDto> portletService, ICacheDataProvider cacheDataProvider) : base(cacheDataProvider)
        {
            if (paginableExecutionService == null)
            {
                throw new ArgumentNullException("paginableExecutionService");
            }
            this.paginableExecutionService = paginableExecutionService;
            // The injected instance is changed in place, so anything else holding the same service
            // also sees these export executors.
            this.paginableExecutionService.QueryExecutionService.QueryExecutor = tableExportQueryExecutor ?? throw new ArgumentNullException("tableExportQueryExecutor");
            this.paginableExecutionService.WorkflowExecutionService.WorkflowExecutor = tableExportWorkflowExecutor ?? throw new ArgumentNullException("tableExportWorkflowExecutor");
            this.tableExcelService = tableExcelService ?? throw new ArgumentNullException("tableExcelService");
            this.portletService = portletService ?? throw new ArgumentNullException("portletService");
            
        }

        public HttpResult Post(TableExportRequest request)
        {
            // The request is mapped to the execution DTO with AutoMapper, and the session is taken
            // from the current web session.
            PaginableDataSourceExecutionDto dto = AutoMapper.Mapper.Map<PaginableDataSourceExecutionDto>(request);
            dto.Session = WebSession;
            
            PaginableDataSourceExecutionResultDto resultDto = this.paginableExecutionService.Execute(dto);

            // The portlet is fetched by PortletId for its Mappers property, which
            // TableExcelService requires.
            PortletDto portletDto = portletService.Get(request.PortletId);
            

            // new CultureInfo throws for a null or unknown culture name, so the request must carry
            // a valid one such as pl-PL.
            byte[] excelFile = tableExcelService.Build(resultDto, portletDto, new CultureInfo(request.CurrentUICulture));

            // Standard MIME type for an .xlsx workbook.
            return new HttpResult(excelFile, "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet");
        }
    }
}
