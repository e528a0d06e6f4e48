/*
 * Handles grid row requests, with the handler chosen by request type: append, calendar append,
 * update and delete. Each handler runs inside the base Work call with the current context. Work
 * hands its callback the web session, and the handler forwards the job identity, control index and
 * step row index, plus the row or row id, to the grid service. Only the calendar append passes
 * true as Work's last argument.
 */
using System;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Requests;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Services;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Grid;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Api
{
    public class GridStackService : BaseService
    {
        private readonly IGridService gridService;

        public GridStackService(ICacheDataProvider cacheDataProvider, IGridService gridService) : base(cacheDataProvider)
        {
            // Failing fast here means the Post handlers never call a null grid service.
            this.gridService = gridService ?? throw new ArgumentNullException(nameof(gridService));
        }

        public WebGridRow Post(GridRowRequest addRowRequest)
        {
            return Work(GetCurrentContext(), session =>
            {
                return gridService.AppendRow(addRowRequest.JobIdentity, addRowRequest.ControlIndex,  addRowRequest.StepRowIndex, session, addRowRequest.Row);
            });
        }

        public WebGridRow Post(GridCalendarRowRequest addRowRequest)
        {
            return Work(GetCurrentContext(), session =>
            {
                return gridService.AppendCalendarRow(addRowRequest.JobIdentity, addRowRequest.ControlIndex, addRowRequest.StepRowIndex, session, addRowRequest.Row);
            }, true);
        }

        public WebGridRow Post(UpdateGridRowRequest updateRowRequest)
        {
            return Work(GetCurrentContext(), session =>
            {
                return gridService.UpdateRow(updateRowRequest.JobIdentity, updateRowRequest.ControlIndex, updateRowRequest.StepRowIndex, session, updateRowRequest.Row);
            });
        }

        public void Post(GridDeleteRowRequest deleteRowRequest)
        {
            // Delete sends only the row Id and returns nothing to the caller.
            Work(GetCurrentContext(), session => { gridService.DeleteRow(deleteRowRequest.JobIdentity, deleteRowRequest.ControlIndex, deleteRowRequest.StepRowIndex, session, deleteRowRequest.Id); });
        }
    }
}
