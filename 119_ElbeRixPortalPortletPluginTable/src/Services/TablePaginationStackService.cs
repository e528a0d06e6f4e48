/*
 * Returns one page of table rows. The request is mapped to a paginated execution DTO, run with
 * whatever executors the injected service holds, and mapped to a ResultViewModel.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.Api;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Flow.Communication.DC.Portal.Models;
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.PortletPlugin.Table.ModelBuilders;
using ElbeRix.Portal.PortletPlugin.Table.Requests;
using ElbeRix.Portal.Services.Execution;
using System;
using ElbeRix.Portal.DTO;
using NServiceKit.ServiceInterface.ServiceModel;

namespace ElbeRix.Portal.PortletPlugin.Table.Services
{
    public class TablePaginationStackService : BaseService
    {
        private readonly IPaginableExecutionService paginableExecutionService;
        public TablePaginationStackService(IPaginableExecutionService paginableExecutionService, ICacheDataProvider cacheDataProvider) : base(cacheDataProvider)
        {
            // Unlike the export and header services, it sets no executors of its own.
            this.paginableExecutionService = paginableExecutionService ?? throw new ArgumentNullException("paginableExecutionService");
        }

        public ResultViewModel Post(TableRequest request)
        {
            PaginableDataSourceExecutionDto dto = AutoMapper.Mapper.Map<PaginableDataSourceExecutionDto>(request);
            dto.Session = WebSession;
            
            PaginableDataSourceExecutionResultDto resultDto = this.paginableExecutionService.Execute(dto);
            ResultViewModel resultViewModel = AutoMapper.Mapper.Map<ResultViewModel>(resultDto);
            // Rows are rebuilt by RowViewModelBuilder after mapping, replacing whatever AutoMapper
            // put in Rows.
            resultViewModel.Rows = RowViewModelBuilder.Build(resultDto.Rows);

            return resultViewModel;

        }
        
    }
}
