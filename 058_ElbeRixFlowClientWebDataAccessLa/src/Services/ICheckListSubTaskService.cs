/*
 * Starts a checklist item in a job's sub-task with the completed step and returns a string.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Services
{
    public interface ICheckListSubTaskService
    {
        string StartCheckItem(IWebSession webSession, string jobIdentity, string subTaskIdentity, string itemId, WebCompletedUserStep webCompletedExecution);
    }
}
