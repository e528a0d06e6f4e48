/*
 * Maps workflow HTTP requests onto the web execution, sub-task, checklist and item-creation
 * services, each handler passing its call to the base class's Work along with the current context,
 * and Work hands a session to the lambda. Handlers whose service call is asynchronous read the
 * context first, run the call on the thread pool with Task.Run and block for its result, while the
 * rest call Work directly. Move-forward, refresh and cancel turn a ServiceResponseException into a
 * 500 answer carrying the error code and message; other handlers let exceptions propagate.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Requests;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Requests.Helpers;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Services;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels;
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.SubTasks;
using ElbeRix.Flow.Strings;
using NServiceKit.Common.Web;
using NServiceKit.ServiceInterface;
using System;
using System.Net;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.Api
{
	public class ExecutionStackService : BaseService
	{
		private readonly IWebExecutionService webExecutionService;
		private readonly IWebSubTaskService webSubTaskService;
		private readonly ICheckListSubTaskService chekCheckListSubTaskService;
		private readonly IItemCreationSubTaskService itemCreationSubTaskService;
		private readonly IMoveForwardRequestDeserializer moveForwardRequestDeserializer;
		private readonly IRequestFileManager<MoveForwardRequest> requestFileManager;

		/// <summary>
		/// Every injected service is required and a null one fails construction at once; the cache
		/// provider goes to BaseService without a check here.
		/// </summary>
		public ExecutionStackService(IWebExecutionService webExecutionService, IWebSubTaskService webSubTaskService, ICheckListSubTaskService chekCheckListSubTaskService, IItemCreationSubTaskService itemCreationSubTaskService, IMoveForwardRequestDeserializer moveForwardRequestDeserializer, IRequestFileManager<MoveForwardRequest> requestFileManager, ICacheDataProvider cacheDataProvider) : base(cacheDataProvider)
		{
			this.webExecutionService = webExecutionService ?? throw new ArgumentNullException(nameof(webExecutionService));
			this.webSubTaskService = webSubTaskService ?? throw new ArgumentNullException(nameof(webSubTaskService));
			this.chekCheckListSubTaskService = chekCheckListSubTaskService ?? throw new ArgumentNullException(nameof(chekCheckListSubTaskService));
			this.itemCreationSubTaskService = itemCreationSubTaskService ?? throw new ArgumentNullException(nameof(itemCreationSubTaskService));
			this.moveForwardRequestDeserializer = moveForwardRequestDeserializer ?? throw new ArgumentNullException(nameof(moveForwardRequestDeserializer));
			this.requestFileManager = requestFileManager ?? throw new ArgumentNullException(nameof(requestFileManager));
		}

		public WebExecutionStart Get(StartWorkflowRequest startOrResumeWorkflowRequest)
		{
			// The context is read here, on the request thread, so the lambda below uses this value
			// instead of reading it on a pool thread; GetAwaiter().GetResult() then blocks until
			// Start finishes and rethrows its exception unwrapped, not as an AggregateException.
			var context = GetCurrentContext();
			return Task.Run(async () => await Work(context, async session => await webExecutionService.Start(session, startOrResumeWorkflowRequest))).GetAwaiter().GetResult();
		}

		/// <summary>
		/// Behaves the same as the GET overload, so a start or resume can arrive with either verb.
		/// </summary>
		public WebExecutionStart Post(StartWorkflowRequest startOrResumeWorkflowRequest)
		{
			var context = GetCurrentContext();
			return Task.Run(async () => await Work(context, async session => await webExecutionService.Start(session, startOrResumeWorkflowRequest))).GetAwaiter().GetResult();
		}

		public WebExecutionStart Post(StartWorkflowWithTableParametersRequest startWorkflowRequest)
		{
			var context = GetCurrentContext();
			return Task.Run(async () => await Work(context, async session => await webExecutionService.StartWithTableParameters(session, startWorkflowRequest))).GetAwaiter().GetResult();
		}

        public WebExecutionStart Post(StartUserWorkflowWithTableAndOperationParametersRequest request)
        {
            var context = GetCurrentContext();
            return Task.Run(async () => await Work(context, async session => await webExecutionService.StartUserWorkflowWithTableAndOperationParameters(session, request))).GetAwaiter().GetResult();
        }

        public WebExecutionStart Post(WorkflowExecutionRequest request)
        {
            var context = GetCurrentContext();
            // Unlike the other starts, this one also passes the caller's User, Language and
            // SittingKey from the base class to the service.
            return Task.Run(async () => await Work(context, async session => await webExecutionService.WorkflowExecution(session, request, User, Language, SittingKey))).GetAwaiter().GetResult();
        }

		public void Post(PauseJobRequest pauseJobRequest)
		{
			var context = GetCurrentContext();
			// Waits for the pause to finish so that any failure reaches the caller, though nothing
			// is returned.
			Task.Run(async () => await Work(context, async session => await webExecutionService.Pause(session, pauseJobRequest.JobIdentity))).GetAwaiter().GetResult();
		}

		public WebExecutionState Get(HandoverWorkflowRequest handoverWorkflowRequest)
		{
			// Handover returns its state directly rather than a task, so Work is called without
			// Task.Run.
			return Work(GetCurrentContext(), session => webExecutionService.Handover(session, handoverWorkflowRequest.ExecutionIdentity));
		}

		public WebExecutionState Get(ResumeWorkflowRequest restartWorkflowRequest)
		{
			return Work(GetCurrentContext(), session => webExecutionService.Resume(session, restartWorkflowRequest.ExecutionIdentity));
		}

		public WebExecutionStart Post(TakeJobRequest takeJobRequest)
		{
			var context = GetCurrentContext();
			return Task.Run(async () => await Work(context, async session => await webExecutionService.TakeJob(session, takeJobRequest.HandoverIdentity))).GetAwaiter().GetResult();
		}

		public HttpResult Post(MoveForwardRequest moveForwardRequest)
		{
			// The bound DTO is checked for null but then replaced by one deserialized from the raw
			// request, so the job, exit index and completed execution come only from the raw body.
			if (moveForwardRequest == null)
			{
				throw new ArgumentNullException(nameof(moveForwardRequest));
			}

			moveForwardRequest = moveForwardRequestDeserializer.Deserialize(Request);
			// Files in the incoming request are added to the deserialized request before it
			// reaches the service.
			requestFileManager.PopulateFiles(moveForwardRequest, Request);
			try
			{
				var context = GetCurrentContext();
				var state = Task.Run(async () => await Work(context, async session => await webExecutionService.MoveForward(session, moveForwardRequest.JobIdentity, moveForwardRequest.ExitIndex, moveForwardRequest.WebCompletedExecution))).GetAwaiter().GetResult();
				return new HttpResult { StatusCode = HttpStatusCode.OK, Response = state };
			}
			catch (ServiceResponseException ex)
			{
				// Only ServiceResponseException becomes a 500 here, with the error code as status
				// description and an Error and Message body; the unwrapped rethrow from GetResult
				// is what lets this catch match.
				return new HttpResult { StatusCode = HttpStatusCode.InternalServerError, StatusDescription = ex.ErrorCode, Response = new { Error = ex.ErrorCode, ex.Message } };
			}
		}


		public HttpResult Post(RefreshRequest refreshRequest)
		{
			if (refreshRequest == null)
			{
				throw new ArgumentNullException(nameof(refreshRequest));
			}

			try
			{
				var context = GetCurrentContext();
				// Follows the move-forward pattern but uses the bound request as it is, without
				// deserializing the raw body.
				var state = Task.Run(async () => await Work(context, async session => await webExecutionService.Refresh(session, refreshRequest.JobIdentity))).GetAwaiter().GetResult();
				return new HttpResult { StatusCode = HttpStatusCode.OK, Response = state };
			}
			catch (ServiceResponseException ex)
			{
				return new HttpResult { StatusCode = HttpStatusCode.InternalServerError, StatusDescription = ex.ErrorCode, Response = new { Error = ex.ErrorCode, ex.Message } };
			}
		}


		public WebExecutionState Post(MoveBackRequest moveBackRequest)
		{
			return Work(GetCurrentContext(), session => webExecutionService.MoveBack(session, moveBackRequest.JobIdentity, moveBackRequest.StepId));
		}

		public HttpResult Post(CancelJobRequest cancelJobRequest)
		{
			try
			{
				var context = GetCurrentContext();
				// The job's own cancel runs first; if it throws, the parent is never cancelled.
				Work(context, session => webExecutionService.CancelJob(session, cancelJobRequest.JobIdentity));
				// The parent job is cancelled as well only when the request names one.
				if (cancelJobRequest.ParentJobIdentity != null)
				{
					Work(context, session => webExecutionService.CancelJob(session, cancelJobRequest.ParentJobIdentity));
				}

				// no body: 204 (Portal2's client takes an empty answer only with that status)
				return new HttpResult(HttpStatusCode.NoContent);
			}
			catch (ServiceResponseException ex)
			{
				// No StatusDescription is set here, unlike the move-forward and refresh error
				// answers.
				return new HttpResult { StatusCode = HttpStatusCode.InternalServerError, Response = new { Error = ex.ErrorCode, ex.Message } };
			}
		}

		public WebSubWorkflowJobIdentity Post(StartSubTaskRequest subTaskRequest)
		{
			var context = GetCurrentContext();
			// The service result is turned into a string inside the async lambda, so Work yields
			// the string used as JobId.
			var result = Task.Run(async () => await Work(context, async session => (await webSubTaskService.StartSubTask(session, subTaskRequest.JobIdentity, subTaskRequest.SubTaskIdentity, subTaskRequest.WebCompletedExecution)).ToString())).GetAwaiter().GetResult();
			return new WebSubWorkflowJobIdentity(){ JobId = result};
		}

		public WebSubWorkflowJobIdentity Post(ResumeItemCreationtSubTaskItemRequest subTaskRequest)
		{
			var result = Work(GetCurrentContext(), session => webSubTaskService.ResumeSubTask(session, subTaskRequest.JobIdentity, subTaskRequest.SubTaskIdentity, subTaskRequest.ErrandTaskIdentity, subTaskRequest.WebCompletedExecution));
			return new WebSubWorkflowJobIdentity(){ JobId = result.ToString()};			
		}

		public WebSubWorkflowJobIdentity Post(StartCheckItemRequest subTaskRequest)
		{
			// The checklist service result is used as JobId without conversion.
			var result = Work(GetCurrentContext(), session => chekCheckListSubTaskService.StartCheckItem(session, subTaskRequest.JobIdentity, subTaskRequest.SubTaskIdentity, subTaskRequest.ItemId, subTaskRequest.WebCompletedExecution));
			return new WebSubWorkflowJobIdentity(){ JobId = result};
		}

		public void Delete(RemoveItemCreationtSubTaskItemRequest removeRequest)
		{
			// Nothing is returned; the removal's outcome reaches the caller only through an
			// exception from Work or RemoveItem.
			Work(GetCurrentContext(), session => itemCreationSubTaskService.RemoveItem(session, removeRequest.JobIdentity, removeRequest.SubTaskIdentity, removeRequest.ItemIndex));
		}

		public WebExecutionStart[] Post(GetWorkflowHeaders getWorkflowHeaders)
		{
			var context = GetCurrentContext();
			return Task.Run(async () => await Work(context, async session => await webExecutionService.GetWorkflowHeaders(session, getWorkflowHeaders))).GetAwaiter().GetResult();
		}

		public WebExecutionStart Get(GetParentJob getParentJob)
		{
			// GetParentJobOrNull may return null; an empty WebExecutionStart is then sent instead,
			// so the caller never gets a null body.
			var webExecutionStart = Work(GetCurrentContext(), session => webExecutionService.GetParentJobOrNull(session, getParentJob.JobIdentity));
			if (webExecutionStart != null)
			{
				// Only JobIdentity is copied from the parent; its other fields stay at their
				// defaults.
				return new WebExecutionStart {JobIdentity = webExecutionStart.JobIdentity};
			}

			return new WebExecutionStart();
		}
	}
}
