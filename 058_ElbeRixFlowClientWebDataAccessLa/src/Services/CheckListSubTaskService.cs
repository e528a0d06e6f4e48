/*
 * Starts or resumes one checklist item of a sub-task on a job's current user step and returns the
 * execution identity of the job running that item. Posted control values are first copied onto the
 * step's interaction items. Then every SubTaskListItem is searched for a CheckListSubTask whose
 * identity, and an item whose ItemId, match the given strings. A started item yields its stored
 * identity. Otherwise a child execution and a sub-workflow job are created, advanced once if at
 * BOW, and saved. The async calls are blocked on with Task.Run(...).GetAwaiter().GetResult(),
 * because they run inside the synchronous Work callback.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers;
using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Services;

public class CheckListSubTaskService : ICheckListSubTaskService
{
    private readonly IInteractionItemMapperExecutor interactionItemMapperExecutor;

    public CheckListSubTaskService(IInteractionItemMapperExecutor interactionItemMapperExecutor)
    {
        this.interactionItemMapperExecutor = interactionItemMapperExecutor ?? throw new ArgumentNullException(nameof(interactionItemMapperExecutor));
    }

    public string StartCheckItem(
        IWebSession webSession,
        string jobIdentity,
        string subTaskIdentity,
        string itemId,
        WebCompletedUserStep webCompletedExecution)
    {
        return webSession.Work(jobIdentity, StartOrResumeCheckItem);

        string StartOrResumeCheckItem(Job parentJob, RuntimeSession session)
        {
            var currentExecution = parentJob.CurrentUserStepInstance;
            // Mapping runs before the lookup, so the posted values are applied even when no
            // matching item is found.
            interactionItemMapperExecutor.MapTo(webCompletedExecution.Controls,
                currentExecution.InteractionItems);
            var subTask = currentExecution?.InteractionItems
                .OfType<SubTaskListItem>()
                .SelectMany(l => l.SubTasks).OfType<CheckListSubTask>()
                .FirstOrDefault(t => t.Identity.ToString() == subTaskIdentity);
            var errand = subTask?.Items.FirstOrDefault(e => e.ItemId.ToString() == itemId);
            // An empty string signals that the sub-task or the item could not be found.
            if (errand == null)
                return "";

            string executionIdentity;
            if (errand.IsStarted)
            {
                executionIdentity = errand.ExecutionIdentity.ToString();
            }
            else
            {
                // The trinket space is resolved first, in its own blocked Task.Run, and then
                // passed to StartCheckItem together with the parent job's go-back and pause
                // restrictions.
                var execution = Task.Run(() => subTask.StartCheckItem(
                    parentJob.CreateEmbeddedWorkflowSupplier(session),
                    parentJob.ChildContextCreator,
                    Task.Run(() =>
                        parentJob.GetTrinketSpaceForCurrentStep().AsTask()).GetAwaiter()
                        .GetResult(),
                    errand,
                    parentJob.PreventUserGoBack,
                    parentJob.PreventUserToPause)).GetAwaiter().GetResult();

                var createSubWorkflowJobTask =
                    Task.Run(() => parentJob.CreateSubWorkflowJob(execution, errand.Text, subTask.IconString).AsTask());

                var job = createSubWorkflowJobTask.GetAwaiter().GetResult();

                // MoveForward runs only when the new job reports IsAtBOW. It receives the
                // session's walk logger, or null.
                if (job.IsAtBOW)
                    Task.Run(() => job.MoveForward(walkLogger: WebExecutionService.GetWalkLoggerOrNull(webSession, job))).GetAwaiter().GetResult();

                // State is saved before the identity is returned, so the caller can reopen the job
                // by that identity.
                Task.Run(() => job.SaveState()).GetAwaiter().GetResult();

                executionIdentity = job.ExecutionIdentity.ToString();
            }

            return executionIdentity;
        }
    }
}
