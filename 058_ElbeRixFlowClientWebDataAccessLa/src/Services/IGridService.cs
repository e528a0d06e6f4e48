/*
 * Row operations behind GridStackService, each locating a grid by job identity, control index and
 * step row index within a web session; add and update return a WebGridRow.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Grid;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Services
{
    public interface IGridService
    {
        WebGridRow AppendRow(string jobIdentity, int controlIndex, int stepRowIndex, IWebSession webSession, WebGridRow row);

        WebGridRow AppendCalendarRow(string jobIdentity, int controlIndex, int stepRowIndex, IWebSession webSession, WebGridRow row);
        
        WebGridRow UpdateRow(string jobIdentity, int controlIndex, int stepRowIndex, IWebSession webSession, WebGridRow row);

        /// <summary>
        /// Deletion identifies the row by id only and returns nothing.
        /// </summary>
        void DeleteRow(string jobIdentity, int controlIndex, int stepRowIndex, IWebSession webSession, string rowId);
    }
}
