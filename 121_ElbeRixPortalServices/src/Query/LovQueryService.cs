/*
 * Resolves a list of values by its code and fills it from that list's data source. The stored
 * definition supplies the source type and either a query id or a workflow id with its output
 * variable. The execution service runs it with the caller's session and row filter, and each
 * returned row becomes a text/value pair read from the columns the definition names.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.DTO.DataSource;
using ElbeRix.Portal.DTO.Lov;
using ElbeRix.Portal.Services.Execution;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;

namespace ElbeRix.Portal.Services.Query
{
    public class LovQueryService : ILovQueryService
    {
        private readonly PortalUnitOfWork _portalUnitOfWork;
        private readonly IExecutionService executionService;

        public LovQueryService(PortalUnitOfWork portalUnitOfWork, IExecutionService executionService)
        {
            _portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException("portalUnitOfWork");
            this.executionService = executionService ?? throw new ArgumentNullException("executionService");
        }

        public IEnumerable<LovQueryResultDto> GetValues(LovQueryDto lovQueryDto, IWebSession session)
        {
            // Single throws when no list, or more than one list, has this code.
            var lov = _portalUnitOfWork.LovRepository.Get().Single(x => x.Code == lovQueryDto.Code);

                
            var queryExecutionDto = new DataSourceExecutionDto
            {
                DataSourceType = lov.DataSourceType.ToString(),
                Session = session,
                RowFilter = lovQueryDto.RowFilter
            };

            // A definition may carry a query, a workflow or both, and each one present sets its
            // own ids on the request.
            if (lov.Query != null)
                queryExecutionDto.QueryId = lov.Query.Id;

            if (lov.Workflow != null)
            {
                queryExecutionDto.WorkflowId = lov.Workflow.WorkflowId;
                queryExecutionDto.OutputVariable = lov.Workflow.OutputVariable;
            }

            var results = executionService.Execute(queryExecutionDto);

            if (results.Rows.Count > 0)
                return results.Rows.Select(row => new LovQueryResultDto
                {
                    Text = row[lov.LovText].ToString(),
                    Value = row[lov.LovValue].ToString()
                });
            else
                return new List<LovQueryResultDto>();
        }
    }
}
