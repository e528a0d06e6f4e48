/*
 * Starts and resumes sub-task jobs under a parent job, inside the web session's Work call for the
 * parent's identity. Both methods first copy the submitted controls onto the parent's current user
 * step through the mapper executor. They then find the sub-task whose identity string matches and
 * build an embedded workflow supplier for the session. Next they create a child job carrying the
 * sub-task's text and icon and save its state. Each returns the child's execution identity, or
 * Guid.Empty when nothing matches.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Context;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.UI;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Services
{
    public class WebSubTaskService : IWebSubTaskService
    {
        private readonly IInteractionItemMapperExecutor interactionItemMapperExecutor;

        public WebSubTaskService(IInteractionItemMapperExecutor interactionItemMapperExecutor)
        {
            this.interactionItemMapperExecutor = interactionItemMapperExecutor ?? throw new ArgumentNullException(nameof(interactionItemMapperExecutor));
        }

        public Task<Guid> StartSubTask(IWebSession webSession, string jobIdentity, string subTaskIdentity, WebCompletedUserStep webCompletedExecution)
        {
            return webSession.Work(jobIdentity, async (parentJob, session) =>
            {
                var childExecutionIdentity = Guid.Empty;
                // Mapping runs before the sub-task lookup, so the user's input lands on the parent
                // step even when no sub-task matches.
                interactionItemMapperExecutor.MapTo(webCompletedExecution.Controls, parentJob.CurrentUserStepInstance.InteractionItems);
                foreach (var item in parentJob.InteractionItems)
                {
                    if (item is SubTaskListItem subTaskListItem)
                    {
                        var subTask = subTaskListItem.SubTasks.FirstOrDefault(x => x.Identity.ToString() == subTaskIdentity);
                        if (subTask != null)
                        {
                            var workflowSupplier = parentJob.CreateEmbeddedWorkflowSupplier(session);
                            var executionTrail = await subTask.StartNew(workflowSupplier, parentJob.ChildContextCreator, await parentJob.GetTrinketSpaceForCurrentStep());

                            var childJob = await parentJob.CreateSubWorkflowJob(executionTrail, subTask.Text, subTask.IconString);

                            // The child is moved forward once before saving, using the walk logger
                            // or null that WebExecutionService returns. The loop stops at the
                            // first matching sub-task.
                            await childJob.MoveForward(null, WebExecutionService.GetWalkLoggerOrNull(webSession, childJob));
                            await childJob.SaveState();
                            childExecutionIdentity = childJob.ExecutionIdentity;
                            break;
                        }
                    }
                }

                return childExecutionIdentity;
            });
        }

        public Guid ResumeSubTask(IWebSession webSession, string jobIdentity, string subTaskIdentity, string errandTaskIdentity, WebCompletedUserStep webCompletedExecution)
        {
            return webSession.Work(jobIdentity, (parentJob, session) =>
            {
                var childExecutionIdentity = Guid.Empty;
                interactionItemMapperExecutor.MapTo(webCompletedExecution.Controls, parentJob.CurrentUserStepInstance.InteractionItems);
                // Only ItemCreationSubTask entries are searched here, across all sub-task list
                // items of the parent.
                var subTask = parentJob.InteractionItems.OfType<SubTaskListItem>().SelectMany(i => i.SubTasks).OfType<ItemCreationSubTask>().FirstOrDefault(x => x.Identity.ToString() == subTaskIdentity);
                if(subTask != null)
                {
                    // Guid.Parse runs once for each errand compared, so a malformed errand
                    // identity throws FormatException as soon as any created errand is present.
                    var oldItem = subTask.Errands.OfType<CreatedSubTaskErrand>().FirstOrDefault(e => e.ExecutionIdentity == Guid.Parse(errandTaskIdentity));
                    if (oldItem == null)
                    {
                        return childExecutionIdentity;
                    }

                    // The old errand is removed from the sub-task before it is reverted into a new
                    // execution. Because this callback is synchronous, each async call runs on the
                    // thread pool and is blocked on; AsTask turns the returned values into Tasks
                    // for Task.Run.
                    Task.Run(() => subTask.RemoveSubtask(oldItem)).GetAwaiter().GetResult();
                       
                    var workflowSupplier = parentJob.CreateEmbeddedWorkflowSupplier(session);
                    var userWorkflowExecution = Task.Run(() => oldItem.Revert(workflowSupplier, parentJob.ChildContextCreator, parentJob.PreventUserGoBack, parentJob.PreventUserToPause).AsTask()).GetAwaiter().GetResult();

                    var job = Task.Run(() => parentJob.CreateSubWorkflowJob(userWorkflowExecution, subTask.Text, subTask.IconString).AsTask()).GetAwaiter().GetResult();
                    // Unlike StartSubTask, the reverted child job is saved without a MoveForward
                    // call.
                    Task.Run(() => job.SaveState()).GetAwaiter().GetResult();

                    childExecutionIdentity = job.ExecutionIdentity;
                }
                return childExecutionIdentity;
            });
        }
    }
}
