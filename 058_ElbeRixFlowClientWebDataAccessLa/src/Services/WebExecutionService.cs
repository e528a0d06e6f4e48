/*
 * Turns web requests into workflow job operations: starting, resuming, advancing, moving back,
 * pausing, cancelling and taking over jobs, and posting machine workflow runs to the flow server.
 * Most work runs inside webSession.Work, either against the session itself or against a job looked
 * up by its identity string. A job is advanced by Job.MoveForward with a MoveForwardListener,
 * which collects the visited steps and any linked workflow identity. WebStepFactory then turns the
 * job and the listener into the WebExecutionState sent back to the client. Jobs created here are
 * walked to their first stop and saved before their identity is returned.
 */
#region

using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using ElbeRix.Flow.Client.Runtime;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Factories;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Listeners;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Mappers;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Misc;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Requests;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Menu;
using ElbeRix.Flow.Client.Web.ErrorHandling.Exceptions;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC.Portal;
using ElbeRix.Flow.Engine;
using ElbeRix.Flow.Engine.Runtime;
using ElbeRix.Flow.Engine.Runtime.Data;
using ElbeRix.Flow.Engine.Runtime.Step;
using ElbeRix.Framework.Diagnostic;
using ElbeRix.Framework.Json;
using ElbeRix.Framework.Serialization;
using ElbeRix.Framework.Util;
using NServiceKit.ServiceInterface;
using NServiceKit.Text;

#endregion

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Services;

/// <summary>
///     Service for Execution interaction
/// </summary>
public class WebExecutionService : IWebExecutionService
{
    /// <summary>
    /// Copies the controls submitted with a completed user step onto that step's interaction items
    /// in MoveForward.
    /// </summary>
    private readonly IInteractionItemMapperExecutor interactionItemMapperExecutor;

    /// <summary>
    /// Supplies the workflow headers returned with started jobs and by GetWorkflowHeaders.
    /// </summary>
    private readonly IWebWorkflowService webWorkflowService;

    /// <summary>
    /// Builds every WebExecutionState returned by Handover, Resume, MoveForward and MoveBack from a
    /// job and its steps.
    /// </summary>
    private readonly WebStepFactory webStepFactory;

    /// <summary>
    /// All three dependencies are required: a null throws ArgumentNullException here, so no later
    /// method checks them again.
    /// </summary>
    public WebExecutionService(
        IWebWorkflowService webWorkflowService,
        WebStepFactory webStepFactory,
        IInteractionItemMapperExecutor interactionItemMapperExecutor)
    {
        this.webWorkflowService = webWorkflowService ?? throw new ArgumentNullException(nameof(webWorkflowService));
        this.webStepFactory = webStepFactory ?? throw new ArgumentNullException(nameof(webStepFactory));
        this.interactionItemMapperExecutor = interactionItemMapperExecutor
                                             ?? throw new ArgumentNullException(nameof(interactionItemMapperExecutor));
    }

    /// <summary>
    ///     Start
    /// </summary>
    /// <param name="webSession">Current web session</param>
    /// <param name="startOrResumeWorkflowRequest">Request for workflow start or resume </param>
    /// <returns>
    ///     Current state of execution
    /// </returns>
    public Task<WebExecutionStart> Start(IWebSession webSession, StartWorkflowRequest startOrResumeWorkflowRequest)
    {
        // The lambda's session is the flow session used to find, start and clear jobs; webSession
        // is still passed on to header lookups and the walk logger.
        return webSession.Work(async session =>
        {
            // Guid.Parse throws FormatException on a malformed identity before any header is
            // fetched or any job is touched.
            Guid identity = Guid.Parse(startOrResumeWorkflowRequest.WorkflowIdentity);
            // This header describes the requested workflow; it is replaced further down only when
            // the first walk redirects to a linked workflow.
            WebWorkflowHeader header = await webWorkflowService.GetHeader(webSession,
                startOrResumeWorkflowRequest.WorkflowIdentity);
            // One listener instance serves every MoveForward call in this method, including the
            // walk of a linked workflow.
            MoveForwardListener moveForwardListener = new();

            // Clearing only applies when a running job exists (asked for, or the job has reached its end), so the
            // following start always creates a fresh job instead of resuming the old one.
            if (session.HasRunningLocallyStartedJob(identity) && (startOrResumeWorkflowRequest.ClearExistingJob
                || (await session.GetRunningJob(session.GetRunningJobIdByWorkflowId(identity)!.Value)).IsAtEOW))
            {
                // Reached only when HasRunningLocallyStartedJob was true, which is why the running
                // job id is dereferenced with ! in the condition: the && stops before that lookup
                // in every other case.
                session.ClearLocallyStartedJob(identity);
            }

            // With at least one start parameter a new job is always started, never resumed, and
            // the parameters become its input as string trinkets.
            if (startOrResumeWorkflowRequest.StartParameters != null
                && startOrResumeWorkflowRequest.StartParameters.Count > 0)
            {
                TrinketDictionary input = [];
                foreach (var parameterEntry in startOrResumeWorkflowRequest.StartParameters)
                {
                    //get rid of null values
                    if (parameterEntry.Value == null)
                    {
                        continue;
                    }

                    input.Add(parameterEntry.Key, StringTrinket.Create(parameterEntry.Value));
                }

                // The job is walked to its first stop and saved afterwards, so the stored state
                // already holds the steps it passed.
                Job job = await session.StartLocalJob(identity, input);
                await job.MoveForward(moveForwardListener, GetWalkLoggerOrNull(webSession, job));
                await job.SaveState();
                // This path never follows a linked workflow; the returned header is always the
                // requested one.
                return new WebExecutionStart
                {
                    JobIdentity = job.ExecutionIdentity.ToString(),
                    WorkflowHeader = header
                };
            }

            // Read before StartOrResumeLocalJob, because that call may create the job, after which
            // this check could no longer tell a new job from a resumed one.
            bool hasRunningJob = session.HasRunningLocallyStartedJob(identity);

            Job job1 = await session.StartOrResumeLocalJob(identity);
            // Only a newly created job is walked; a resumed job is returned at the position where
            // it stopped.
            if (!hasRunningJob)
            {
                // Any failure in the walk, the redirect or the save cancels the job and rethrows,
                // so a partly started job is not left running.
                try
                {
                    await job1.MoveForward(moveForwardListener, GetWalkLoggerOrNull(webSession, job1));

                    // A first walk that ends at end-of-workflow with a linked workflow forwards
                    // the user: the finished job is cancelled and the linked workflow is started
                    // or resumed in its place.
                    if (job1.IsAtEOW && moveForwardListener.LinkedWorkflowIdentity != null)
                    {
                        job1.Cancel();
                        identity = Guid.Parse(moveForwardListener.LinkedWorkflowIdentity);
                        // The header is fetched for the linked workflow identity, so it describes
                        // the workflow of the returned job.
                        header = await webWorkflowService.GetHeader(webSession,
                            moveForwardListener.LinkedWorkflowIdentity);
                        hasRunningJob = session.HasRunningLocallyStartedJob(identity);
                        job1 = await session.StartOrResumeLocalJob(identity);

                        // If the linked job's walk fails it is cancelled before the exception
                        // reaches the outer handler.
                        try
                        {
                            await job1.MoveForward(moveForwardListener, GetWalkLoggerOrNull(webSession, job1));
                        }
                        catch
                        {
                            job1.Cancel();
                            throw;
                        }
                    }

                    await job1.SaveState().ConfigureAwait(false);
                }
                catch
                {
                    job1.Cancel();
                    throw;
                }
            }

            // job1 is by now the resumed job, the new job, or the linked job after a redirect.
            return new WebExecutionStart
            {
                JobIdentity = job1.ExecutionIdentity.ToString(),
                WorkflowHeader = header
            };
        });
    }

    /// <summary>
    /// Deserializes the table data JSON into trinkets, adds the operation input as one record, and
    /// starts a new job through ExecuteWorkflow inside a time measurement.
    /// </summary>
    public Task<WebExecutionStart>
        StartUserWorkflowWithTableAndOperationParameters(IWebSession webSession,
            StartUserWorkflowWithTableAndOperationParametersRequest request)
    {
        JsonTrinketSerializer jsonTrinketSerializer = new(new JsonTrinketEngineConverter());
        TrinketDictionary trinkets = new();
        // When Data is null or empty, trinkets stays empty and OperationInputData is ignored too,
        // since the record is only added inside this branch.
        if (!string.IsNullOrEmpty(request.Data))
        {
            trinkets =
                SerializerExtensions.Deserialize<TrinketDictionary>(jsonTrinketSerializer,
                    request.Data);

            if (request.OperationInputData != null)
            {
                // Field names and values come from the same dictionary's Keys and Values, which
                // pair up by position, so a field name lands next to its own value.
                RecordTrinket operationInput =
                    new(request.OperationInputData.Keys.ToList(),
                        request.OperationInputData.Values.Select(s => StringTrinket.Create(s)));
                trinkets.Add("OperationInput", operationInput);
            }
        }

        // The measurement wraps the whole start, header lookup, walk and save included.
        return RootTimeMeasurement.MeasureAsync("Start with table and operation params",
            _ => ExecuteWorkflow(webSession, trinkets, request.WorkflowIdentity));
    }

    /// <summary>
    /// Dispatches on the string type; for example "TableParameters" copies WorkflowIdentity and
    /// Data from TableOperationParameters into a table request and starts it through
    /// StartWithTableParameters.
    /// </summary>
    public Task<WebExecutionStart> WorkflowExecution(IWebSession webSession, WorkflowExecutionRequest request,
        string user,
        string language,
        string sittingKey)
    {
        switch (request.WorkflowExecutionType)
        {
            // Operation input data becomes the start parameters, so a non-empty set forces a fresh
            // job in Start.
            case "Parameters":
                StartWorkflowRequest workflowRequestParameters = new();
                workflowRequestParameters.WorkflowIdentity = request.TableOperationParameters.WorkflowIdentity;
                workflowRequestParameters.StartParameters = request.TableOperationParameters.OperationInputData;
                return Start(webSession, workflowRequestParameters);
            case "TableParameters":
                StartWorkflowWithTableParametersRequest workflowRequestTable = new();
                workflowRequestTable.WorkflowIdentity = request.TableOperationParameters.WorkflowIdentity;
                workflowRequestTable.TableParametersData = request.TableOperationParameters.Data;
                return StartWithTableParameters(webSession, workflowRequestTable);
            case "TableAndOperationParameters":
                StartUserWorkflowWithTableAndOperationParametersRequest workflowRequestTableOperation = new();
                workflowRequestTableOperation.WorkflowIdentity = request.TableOperationParameters.WorkflowIdentity;
                workflowRequestTableOperation.Data = request.TableOperationParameters.Data;
                workflowRequestTableOperation.OperationInputData = request.TableOperationParameters.OperationInputData;
                return StartUserWorkflowWithTableAndOperationParameters(webSession, workflowRequestTableOperation);
            // Both machine types are posted to the flow server and finish before this returns; no
            // local job exists, so JobIdentity holds a fixed message instead of an identity.
            case "TableWithOperationExecution":
            case "MachineTableParameters":
                WebExecutionStart tableOperation = new();
                RunMachineWorkflow(webSession, request, user, language, sittingKey);
                tableOperation.JobIdentity = "Workflow has been executed";
                return Task.FromResult(tableOperation);
            default:
                // A null or unknown type ends here with a plain Exception.
                throw new Exception("Unknown type of workflow - parameter needs to be provided");
        }
    }

    /// <summary>
    /// Builds a SharedPortalWorkflowExecution from the request and the current flow session, posts
    /// it as JSON and turns a failure response into PortalCallException. new Guid throws
    /// FormatException on a malformed sitting key or workflow identity.
    /// </summary>
    private void RunMachineWorkflow(IWebSession webSession, WorkflowExecutionRequest workflowExecutionRequest,
        string user, string language, string sittingKey)
    {
        webSession.Work(s =>
        {
            SharedPortalWorkflowExecution toSend = new()
            {
                Login = user,
                SittingKey = new Guid(sittingKey),
                WorkflowIdentity = new Guid(workflowExecutionRequest.TableOperationParameters.WorkflowIdentity),
                Input = workflowExecutionRequest.TableOperationParameters.OperationInputData,
                LanguageCode = webSession.CurrentFlowSession!.LanguageCode,
                ExternalCredentials = webSession.CurrentFlowSession.ExternalCredentials,
                TableData = workflowExecutionRequest.TableOperationParameters.Data,
                AccessToken = webSession.CurrentFlowSession.OpenIdAuthenticationInfo?.AccessToken
            };

            // The endpoint name is appended to the configured address with no separator added
            // between them.
            FlowServerResponse<string> restResponse = (CommonWebConfiguration.FlowServerAddress
                                                       + "PortalExecutionRunMachineWorkflow")
                .PostJsonToUrl(toSend,
                    webReq =>
                    {
                        // 600000 ms is ten minutes, the longest a machine workflow run may take
                        // before the request times out.
                        webReq.Timeout = 600000;
                        webReq.Headers.Add("SITTING_KEY", sittingKey.ToString());
                        webReq.Headers.Add("SECRET_TOKEN", CommonWebConfiguration.SsoCommonSecret);
                    })
                .FromJson<FlowServerResponse<string>>();
            // The response body is parsed as FlowServerResponse; a failure surfaces its detail
            // text to the caller.
            if (restResponse.IsFailure)
            {
                throw new PortalCallException(restResponse.Failure.DetailText);
            }
        });
    }

    /// <summary>
    /// Same route as the table-and-operation start but without operation input: the table data is
    /// deserialized and a new job is started through ExecuteWorkflow.
    /// </summary>
    public Task<WebExecutionStart> StartWithTableParameters(IWebSession webSession,
        StartWorkflowWithTableParametersRequest request)
    {
        JsonTrinketSerializer jsonTrinketSerializer = new(new JsonTrinketEngineConverter());
        TrinketDictionary trinkets = SerializerExtensions
            .Deserialize<TrinketDictionary>(jsonTrinketSerializer, request.TableParametersData);
        return RootTimeMeasurement.MeasureAsync("Start with table params",
            _ => ExecuteWorkflow(webSession, trinkets, request.WorkflowIdentity));
    }

    /// <inheritdoc />
    public Task Pause(IWebSession webSession, string jobIdentity)
    {
        // The pause runs to completion inside Work, so the returned task is already finished.
        webSession.Work(jobIdentity, job => job.Pause());
        return Task.CompletedTask;
    }

    /// <inheritdoc />
    public WebExecutionState Handover(IWebSession webSession, string executionIdentity)
    {
        // Returns only the current user step: no history steps and no oldest reachable step are
        // passed to the factory.
        return webSession.Work(executionIdentity, job =>
        {
            UserStepInstance userStepInstance = job.CurrentUserStepInstance;
            return webStepFactory.CreateUserStepWebExecutionState(webSession, executionIdentity, userStepInstance,
                Enumerable.Empty<WorkflowStepInstance>(), null, job.CanCancel);
        });
    }

    /// <inheritdoc />
    public WebExecutionState Resume(IWebSession webSession, string jobIdentity)
    {
        return webSession.Work(jobIdentity, job =>
        {
            // A null job is reported as an already finished workflow.
            if (job == null)
            {
                throw new ServiceResponseException("WorkflowStepInvalid", "Current workflow is already finished");
            }

            // An ended job whose end step names a next workflow still returns its last user step,
            // plus that workflow's identity so the client can follow the link.
            if (job.IsAtEOW
                && job.CurrentEndStepInstance != null
                && job.CurrentEndStepInstance.NextWorkflowIdentifierOrEmpty != Guid.Empty)
            {
                // The current user step is removed from the trail so it is not listed again as
                // history.
                WebExecutionState toReturn = webStepFactory.CreateUserStepWebExecutionState(webSession, jobIdentity,
                    job.CurrentUserStepInstance,
                    job.Trail.Except(new[] { job.CurrentUserStepInstance }),
                    job.OldestReachableUserStepOrNull(), job.CanCancel);

                toReturn.LinkedWorkflowIdentity = job.CurrentEndStepInstance.NextWorkflowIdentifierOrEmpty.ToString();

                return toReturn;
            }

            // A job on hold returns its whole trail with the on-hold state.
            if (job.IsOnHold)
            {
                return webStepFactory.CreateOnHoldWebExecutionState(webSession, jobIdentity, job.Trail, job.CanCancel);
            }

            return webStepFactory.CreateUserStepWebExecutionState(webSession, jobIdentity,
                job.CurrentUserStepInstance,
                job.Trail.Except(new[] { job.CurrentUserStepInstance }),
                job.OldestReachableUserStepOrNull(), job.CanCancel);
        });
    }

    /// <inheritdoc />
    public Task<WebExecutionState> MoveForward(IWebSession webSession, string jobIdentity, int exitIndex,
        WebCompletedUserStep webCompletedExecution)
    {
        // Starts with default values; the completed and cannot-move paths fill in fields on this
        // instance, while the other paths replace it.
        WebExecutionState toReturn = new();
        MoveForwardListener moveForwardListener = new();

        return webSession.Work(jobIdentity, async job =>
        {
            if (job == null)
            {
                throw new ServiceResponseException("WorkflowStepInvalid", "Current workflow is already finished");
            }

            UserStepInstance? currentUserStepInstance = job.CurrentUserStepInstance;
            if (currentUserStepInstance != null)
            {
                // Rejects a stale submission: the submitted identifier must equal the current user
                // step's identity, which fails after the step was already passed.
                if (currentUserStepInstance.Identity != webCompletedExecution.Identifier)
                {
                    throw new ServiceResponseException("WorkflowStepInvalid",
                        "Invalid workflow state (step probably already passed)");
                }

                // exitIndex selects the exit by position, so 1 picks the second exit.
                currentUserStepInstance.SelectedExitOrNull = currentUserStepInstance.Exits[exitIndex];

                // The submitted controls are copied onto the step before the walk, so the walk
                // sees the user's input.
                interactionItemMapperExecutor.MapTo(webCompletedExecution.Controls,
                    currentUserStepInstance.InteractionItems);
            }

            if (job.CanMoveForward)
            {
                // A false result while not on hold is reported as a completed workflow; a true
                // result returns the next user step with the steps visited on the way.
                bool finished = await job.MoveForward(moveForwardListener,
                    GetWalkLoggerOrNull(webSession, job));
                if (job.IsOnHold)
                {
                    toReturn = webStepFactory.CreateOnHoldWebExecutionState(webSession, jobIdentity,
                        moveForwardListener.VisitedSteps, job.CanCancel);
                }
                else if (!finished)
                {
                    toReturn.IsCompleted = true;
                    if (!string.IsNullOrEmpty(moveForwardListener.LinkedWorkflowIdentity))
                    {
                        toReturn.LinkedWorkflowIdentity = moveForwardListener.LinkedWorkflowIdentity;
                    }

                    // Only the new history steps are taken from the prepared state; its other
                    // fields are discarded.
                    WebExecutionState prepareSteps = webStepFactory.PreparePinnedAndHistory(webSession, jobIdentity,
                        moveForwardListener.VisitedSteps.ToList());
                    toReturn.NewHistorySteps = prepareSteps.NewHistorySteps;
                }
                else
                {
                    toReturn = webStepFactory.CreateUserStepWebExecutionState(webSession, jobIdentity,
                        job.CurrentUserStepInstance,
                        moveForwardListener.VisitedSteps,
                        job.OldestReachableUserStepOrNull(), job.CanCancel);
                }
            }
            else
            {
                // The returned state says only that the job cannot move forward; no steps are
                // included.
                toReturn.CanMoveForward = false;
            }

            return toReturn;
        });
    }

    /// <inheritdoc />
    public Task<WebExecutionState> Refresh(IWebSession webSession, string jobIdentity)
    {
        // Reloads the hold status first; a job still on hold returns only IsOnHold, otherwise the
        // walk resumes through MoveForward with exit index 0 and an empty completed step, passing
        // the same checks as a user submission.
        return webSession.Work(jobIdentity, async job =>
        {
            await job.RefreshHoldStatus();
            if (job.IsOnHold)
            {
                return new WebExecutionState { IsOnHold = true };
            }

            return await MoveForward(webSession, jobIdentity, 0, new WebCompletedUserStep());
        });
    }

    /// <inheritdoc />
    public void CancelJob(IWebSession webSession, string jobIdentity)
    {
        // A missing job is ignored without error, while a job that cannot be cancelled throws
        // JobNotCancellable.
        webSession.Work(jobIdentity, job =>
        {
            if (job == null)
            {
                return;
            }

            if (!job.CanCancel)
            {
                throw new ServiceResponseException("JobNotCancellable", "Cannot cancel selected job");
            }

            job.Cancel();
        });
    }

    /// <inheritdoc />
    public WebExecutionState MoveBack(IWebSession webSession, string jobIdentity, string stepId)
    {
        return webSession.Work(jobIdentity, job =>
        {
            // The target is found by comparing each trail user step's identity string with stepId.
            UserStepInstance? userStepToMoveBackTo =
                job.Trail.OfType<UserStepInstance>().FirstOrDefault(u => u.Identity.ToString() == stepId);
            if (userStepToMoveBackTo != null && job.CanMoveBackTo(userStepToMoveBackTo))
            {
                // ToList runs job.MoveBack once and keeps the removed steps, which the three
                // filters below read again.
                IReadOnlyCollection<WorkflowStepInstance> removedSteps = job.MoveBack(userStepToMoveBackTo).ToList();
                WebExecutionState toReturn = webStepFactory.CreateUserStepWebExecutionState(webSession, jobIdentity,
                    job.CurrentUserStepInstance,
                    Enumerable.Empty<WorkflowStepInstance>(),
                    job.OldestReachableUserStepOrNull(), job.CanCancel);

                // Tells the client which entries to drop: pinned steps, user steps with a
                // souvenir, the target step itself now that it is current again, and machine steps
                // that showed a client message.
                toReturn.RemovedPinnedStepIds.AddRange(removedSteps.OfType<PinnedStepInstance>()
                    .Select(p => p.Identity.ToString()));
                toReturn.RemovedHistoryStepIds.AddRange(removedSteps.OfType<UserStepInstance>()
                    .Where(u => u.HasSouvenir)
                    .Select(u => u.Identity.ToString()));
                toReturn.RemovedHistoryStepIds.Add(userStepToMoveBackTo.Identity.ToString());
                toReturn.RemovedHistoryStepIds.AddRange(removedSteps.OfType<MachineStepInstance>()
                    .Where(m => !string.IsNullOrEmpty(m.ClientMessage))
                    .Select(m => m.Identity.ToString()));
                toReturn.CanMoveBack = true;

                return toReturn;
            }

            // An unknown step id or a step that cannot be reached returns CanMoveBack false and
            // leaves the job unchanged.
            return new WebExecutionState { CanMoveBack = false };
        });
    }

    /// <inheritdoc />
    public Task<WebExecutionStart> TakeJob(IWebSession webSession, string identifier)
    {
        // The identifier holds '!'-separated parts: "HandedOver!<job guid>" picks up a handed-over
        // job, any other form is "<prefix>!<short guid>!<sitting key>" for a seeded job. Missing
        // parts throw IndexOutOfRangeException.
        return webSession.Work(async session =>
        {
            WebExecutionStart toReturn = new();
            MoveForwardListener moveForwardListener = new();
            // Each branch sets this before its pick-up or take call, since that call may create
            // the job; only new jobs are walked and saved below.
            bool isExisting = true;

            Job job;
            if (identifier.StartsWith("HandedOver"))
            {
                var splittedByExclamation = identifier.Split('!');
                string jobIdentifier = splittedByExclamation[1];
                isExisting = session.HasPickedUpJob(new Guid(jobIdentifier));
                job = await session.PickUpOrResumeHandedOverJob(new Guid(jobIdentifier));
            }
            else
            {
                var splittedByExclamation = identifier.Split('!');
                Guid initialWorkflowIdentifier = splittedByExclamation[1].ParseShortGuid();
                string sittingKey = splittedByExclamation[2];
                isExisting = session.HasRunningSeededJob(initialWorkflowIdentifier, sittingKey);
                job = await session.TakeOrResumeSeededJob(initialWorkflowIdentifier, sittingKey);
            }

            if (!isExisting)
            {
                await job.MoveForward(moveForwardListener, GetWalkLoggerOrNull(webSession, job));
                await job.SaveState();
            }

            toReturn.JobIdentity = job.ExecutionIdentity.ToString();

            return toReturn;
        });
    }

    /// <inheritdoc />
    public Task<WebExecutionStart[]> GetWorkflowHeaders(IWebSession session, GetWorkflowHeaders getWorkflowHeaders)
    {
        // Headers are fetched one after another in the order of the ids, one entry per id,
        // repeated ids included; JobIdentity stays unset.
        return session.Work(async webSession =>
        {
            List<WebExecutionStart> workflowHeaders = [];
            foreach (string workflowId in getWorkflowHeaders.WorkflowIds)
            {
                WebWorkflowHeader? header = await webWorkflowService.GetHeader(session, workflowId);
                workflowHeaders.Add(new WebExecutionStart { WorkflowHeader = header });
            }

            return workflowHeaders.ToArray();
        });
    }

    /// <summary>
    /// Unlike Start, always creates a new local job with the given trinkets as input, then walks it
    /// to its first stop and saves it.
    /// </summary>
    private Task<WebExecutionStart> ExecuteWorkflow(IWebSession webSession, TrinketDictionary trinkets,
        string workflowIdentity)
    {
        return webSession.Work(async session =>
        {
            Guid identity = Guid.Parse(workflowIdentity);
            WebWorkflowHeader header = await webWorkflowService
                .GetHeader(webSession, workflowIdentity);
            MoveForwardListener moveForwardListener = new();
            Job job = await session.StartLocalJob(identity, trinkets);
            await job.MoveForward(moveForwardListener, GetWalkLoggerOrNull(webSession, job));
            await job.SaveState();

            return new WebExecutionStart { JobIdentity = job.ExecutionIdentity.ToString(), WorkflowHeader = header };
        });
    }

    /// <summary>
    ///     Gets parent job if any exists
    /// </summary>
    /// <param name="session">Current session</param>
    /// <param name="jobIdentity">Child job identity</param>
    /// <returns>Parent job external identifier - if any exists</returns>
    public WebExecutionStart? GetParentJobOrNull(IWebSession session, string jobIdentity)
    {
        // A missing job or one without a parent both give null.
        return session.Work(jobIdentity, job =>
        {
            if (job?.ParentJob != null)
            {
                return new WebExecutionStart { JobIdentity = job.ParentJob.ExecutionIdentity.ToString() };
            }

            return null;
        });
    }

    /// <summary>
    ///     Returns appropriate trail logger, based on <see cref="Misc.CommonWebConfiguration.IsWalkLoggingEnabled" />
    /// </summary>
    /// <param name="session">Desired session</param>
    /// <param name="job">Desired job</param>
    /// <returns>Logger if enabled, null otherwise</returns>
    public static IWalkLogger? GetWalkLoggerOrNull(IWebSession session, Job job)
    {
        // A new disk logger is created for each call when walk logging is enabled; with it
        // disabled the walks run without a logger.
        if (!CommonWebConfiguration.IsWalkLoggingEnabled)
        {
            return null;
        }

        return new SimpleJobDiskWalkLogger(session, job);
    }
}
