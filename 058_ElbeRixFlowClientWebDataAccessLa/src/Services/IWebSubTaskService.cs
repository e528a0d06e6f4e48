/*
 * Declares how a web session starts or resumes a sub-task of a job, passing the user's completed
 * step and getting back a Guid.
 */
namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Services
{
    using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
    using System;
    using System.Threading.Tasks;

    public interface IWebSubTaskService
    {
        Task<Guid> StartSubTask(IWebSession webSession, string jobIdentity, string subTaskIdentity, WebCompletedUserStep webCompletedExecution);
        /// <summary>
        /// Unlike StartSubTask, this call is synchronous and also takes an errand identity.
        /// </summary>
        Guid ResumeSubTask(IWebSession session, string jobIdentity, string subTaskIdentity, string errandIdentity, WebCompletedUserStep webCompletedExecution);
    }
}
