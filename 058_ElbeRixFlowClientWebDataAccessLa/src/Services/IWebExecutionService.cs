/*
 * Drives workflow jobs for a web session: starting in several forms, pausing, handing over,
 * resuming, moving forward or back, refreshing, taking a handed-over job and cancelling. Jobs are
 * addressed by job identity. Starts return a WebExecutionStart and step moves return a
 * WebExecutionState. Handover, Resume, MoveBack, CancelJob and GetParentJobOrNull run
 * synchronously, while the others return tasks.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.Requests;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Runtime.Menu;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Services
{
    public interface IWebExecutionService
    {
        Task<WebExecutionStart> Start(IWebSession webSession, StartWorkflowRequest startOrResumeWorkflowRequest);

        Task<WebExecutionStart> StartWithTableParameters( IWebSession webSession, StartWorkflowWithTableParametersRequest request);
        
        /// <summary>
        /// Takes the user, language and sitting key explicitly besides the session.
        /// </summary>
        Task<WebExecutionStart> WorkflowExecution(
            IWebSession webSession,
            WorkflowExecutionRequest request,
            string user,
            string language,
            string sittingKey);

        Task<WebExecutionStart> StartUserWorkflowWithTableAndOperationParameters(IWebSession webSession, StartUserWorkflowWithTableAndOperationParametersRequest request);

        Task Pause(IWebSession webSession, string jobIdentity);

        WebExecutionState Handover( IWebSession webSession, string jobIdentity );

        WebExecutionState Resume(IWebSession webSession, string jobIdentity);

        /// <summary>
        /// Moving forward needs the chosen exit index and the completed user step.
        /// </summary>
        Task<WebExecutionState> MoveForward(IWebSession webSession, string jobIdentity, int exitIndex, WebCompletedUserStep webCompletedExecution);

        Task<WebExecutionState> Refresh(IWebSession webSession, string jobIdentity);

        WebExecutionState MoveBack( IWebSession webSession, string jobIdentity, string stepId);

        /// <summary>
        /// Takes a handover identity rather than a job identity.
        /// </summary>
        Task<WebExecutionStart> TakeJob(IWebSession webSession, string handoverIdentity);

        void CancelJob(IWebSession webSession, string jobIdentity);

        Task<WebExecutionStart[]> GetWorkflowHeaders( IWebSession session, GetWorkflowHeaders getWorkflowHeaders );

        WebExecutionStart GetParentJobOrNull( IWebSession session, string jobIdentity );
    }
}
