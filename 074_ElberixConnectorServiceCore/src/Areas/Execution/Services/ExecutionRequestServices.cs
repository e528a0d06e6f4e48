/*
 * Moves execution requests and responses through a shared execution queue.
 * ExecutionHttpPollService builds poll workers for endpoints of kind ExecutionRequested and gives
 * them that queue. ExecutionWorkerBase subclasses wait on the queue's request signal, dequeue a
 * request and run ExecuteAsync. They then put the outcome, or a failure message, on the response
 * queue. ExecutionResponseService builds workers for ExecutionResponse endpoints with the same
 * queue. ExecutionQueueService names the queue and loads its runtime settings, and
 * NullExecutionRequestService is an IExecutionRequestService whose members do nothing.
 */
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using Microsoft.Extensions.Logging;
using Elberix.Connector.Runtime.Services;
using Elberix.Connector.Service.Core.Areas.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Configuration.Repositories;
using Elberix.Connector.Service.Core.Areas.Execution.Exceptions;
using Elberix.Connector.Service.Core.Areas.Execution.Model;
using Elberix.Connector.Service.Core.Areas.Logging;
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using Elberix.Connector.Service.Core.Areas.Partner.Services;
using Elberix.Connector.Service.Core.Areas.Queue.Repositories;
using Elberix.Connector.Service.Core.Areas.Queue.Services;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Service.Core.Areas.Runtime.Model;
using Elberix.Connector.Service.Core.Areas.Runtime.Repositories;
using Elberix.Connector.Service.Core.Areas.Runtime.Services;
using Elberix.Connector.Shared.Execution;
using Elberix.EventAggregator;

namespace Elberix.Connector.Service.Core.Areas.Execution.Services

{
	/// <summary>
	/// An obsolete base class for executing jobs from the queue service
	/// </summary>
	[Obsolete("Use QueueWorkerBase")]
	public abstract class ExecutionWorkerBase<TConfig> : WorkerBase<ExecutionRequestQueueItem> where TConfig : CoreConnectorConfigurationBase
	{
		#region Fields

		protected ILoggerFactory LoggerFactory;
		protected ILogCategoryService CategoryService;

		#endregion

		#region Properties

		protected readonly IExecutionQueueService ExecutionQueueService;

		protected IConfigurationRepository<TConfig>
			ConfigurationRepository;

		/// <summary>
		/// Times of failures caught in DoJob, newest first; used to detect bursts of failures and
		/// cleared once it holds more than ten entries.
		/// </summary>
		private readonly List<DateTime> unhandledErrors =
			new List
				<DateTime>();

		#endregion

		#region Constructors

		/// <summary>
		/// Stores the logger factory, queue, configuration repository and category service for
		/// subclasses; the remaining arguments go to WorkerBase.
		/// </summary>
		protected
			ExecutionWorkerBase
			(ILoggerFactory loggerFactory, IExecutionQueueService executionQueueService,
				IConfigurationRepository<TConfig> configurationRepository, ILogCategoryService categoryService,
				IEnvironmentService
					environmentService, CancellationToken cancellationToken, ILogger logger, IWorkerManager manager,
				IEventAggregator eventAggregator) : base(manager, eventAggregator, environmentService,
				logger, cancellationToken)
		{
			LoggerFactory = loggerFactory;
			ExecutionQueueService = executionQueueService;
			ConfigurationRepository = configurationRepository;
			CategoryService = categoryService;
		}

		#endregion

		#region Methods

		/// <summary>
		/// Implemented by subclasses to run one valid request; the token passed in is cancelled
		/// when either the request's own token or the worker's token is.
		/// </summary>
		protected abstract Task<ExecutionResponseMessage> ExecuteAsync(ExecutionRequestMessage requestMessage,
			IRequestContext requestContext, CancellationToken cancellationToken);

		#region Worker

		protected override async Task<ExecutionRequestQueueItem> WaitForJob(CancellationToken cancellationToken)
		{
			await ExecutionQueueService.RequestAddedEvent.WaitAsync(cancellationToken);

			// When cancellation arrives after the signal was taken, the signal is handed back so
			// the pending request still counts for another waiter. The method then ends with
			// OperationCanceledException instead of dequeuing.
			if (cancellationToken.IsCancellationRequested)
			{
				ExecutionQueueService.RequestAddedEvent.Release();
				throw new OperationCanceledException();
			}

			return await ExecutionQueueService.DequeueRequest(cancellationToken);
		}

		protected override async Task DoJob
			(ExecutionRequestQueueItem request,
				CancellationToken cancellationToken)
		{
			try
			{
				var validationResult = request.Validate();
				// Links the request's own cancellation with the worker's, so either one stops
				// execution and the response enqueue below.
				using var linkedTokenSource = CancellationTokenSource.CreateLinkedTokenSource(
					request.RequestContext.CancellationToken,
					cancellationToken);

				if (validationResult.IsValid)
				{
					var result = await ExecuteAsync(request.Message, request.RequestContext, linkedTokenSource.Token);
					// The response gets the request's correlation id whatever ExecuteAsync set, so
					// the two can be matched.
					result.CorrelationId = request.Message.CorrelationId;

					// Asynchronus response
					await ExecutionQueueService.AddToResponseQueue(new ExecutionResponseQueueItem
					{
						QueueItemId = request.QueueItemId,
						Message = result,
						RequestContext = request.RequestContext,
						SynchronizationId = request.SynchronizationId
					}, linkedTokenSource.Token);
				}
				else
				{
					// Each validation error is logged on its own, then all are joined with CRLF
					// into one failure message; ExecuteAsync is not called for an invalid request.
					validationResult.ErrorMessages.ForEach(m =>
						Logger.LogError(request.CorrelationId, request.RequestContext.Partner, m));
					var executionResponseMessage = new ExecutionResponseMessage
					{
						HasFailed = true,
						ErrorMessage = string.Join("\r\n", validationResult.ErrorMessages),
						CorrelationId = request.CorrelationId,
						CreationTime = EnvironmentService.DateTimeService.UtcNow
					};

					// Asynchronus response
					await ExecutionQueueService.AddToResponseQueue(new ExecutionResponseQueueItem
					{
						QueueItemId = request.QueueItemId,
						Message = executionResponseMessage,
						RequestContext = request.RequestContext,
						SynchronizationId = request.SynchronizationId
					}, linkedTokenSource.Token);
				}
			}
			catch (Exception e)
			{
				// Any exception from validation, execution or enqueueing lands here. It becomes a
				// failed response with the request's queue item id, correlation id and
				// synchronization id. That response is queued with the worker's token, because the
				// linked source belongs to the try block.
				var message = AggregateMessages(e);
				Logger.LogError(e, request.RequestContext, message);

				var responseItem = new ExecutionResponseQueueItem
				{
					QueueItemId = request.QueueItemId,
					Message = new ExecutionResponseMessage
					{
						HasFailed = true,
						ErrorMessage = message,
						CreationTime = EnvironmentService.DateTimeService.UtcNow,
						CorrelationId = request.Message.CorrelationId
					},
					SynchronizationId = request.SynchronizationId,
					RequestContext = request.RequestContext
				};


				// Asynchronus response
				await ExecutionQueueService.AddToResponseQueue(
					responseItem,
					cancellationToken);

				// The newest failure goes to index 0, so index 2 is the third most recent.
				// Example: failures at 0 s, 4 s and 9 s give 9 - 0 = 9 seconds, under 10. The
				// third failure therefore throws CriticalWorkerFailureException, after its failed
				// response was already queued.
				unhandledErrors.Insert(0, EnvironmentService.DateTimeService.UtcNow);
				if (unhandledErrors.Count >= 3)
				{
					if ((EnvironmentService.DateTimeService.UtcNow - unhandledErrors[2]).TotalSeconds < 10)
					{
						throw new CriticalWorkerFailureException(request.CorrelationId,
							"At least three failures within 10 seconds", e);
					}
				}

				// Clearing after more than ten entries keeps the list small; the next failure then
				// starts a new count.
				if (unhandledErrors.Count > 10)
				{
					unhandledErrors.Clear();
				}
			}
		}

		#endregion

		#endregion
	}

	/// <summary>
	/// Names the execution queue and supplies its runtime settings; the queueing itself comes from
	/// QueueServiceBase.
	/// </summary>
	public class ExecutionQueueService : QueueServiceBase<ExecutionRequestQueueItem, ExecutionResponseQueueItem,
			ExecutionRequestMessage, ExecutionResponseMessage>,
		IExecutionQueueService
	{
		#region Ctor

		public
			ExecutionQueueService
			(ILogger<ExecutionQueueService> logger,
				IEventAggregator eventAggregator,
				IQueueRuntimeSettingsRepository runtimeSettingsRepository,
				IKnownTypeRepository knownTypeRepository) : base(logger,
				eventAggregator, runtimeSettingsRepository, knownTypeRepository)
		{
		}

		#endregion

		#region Properties

		public override string Name => "Execution";

		public override bool PublishEventsOnQueueChange
		{
			get;
			set;
		}

		public override Queue.Model.QueueRuntimeSettings RuntimeSettings
		{
			// Loaded once: the first read blocks on the repository lookup for the queue name
			// "Execution", and later reads return the cached object.
			get
			{
				if (QueueRuntimeSettings == null)
				{
					//Get from repository and set in property
					QueueRuntimeSettings = RuntimeSettingsRepository
						.GetRuntimeSettingsByQueueNameAsync(Name, CancellationToken.None)
						.Result;

					//if no settings are present in repo, use these default settings
					if (QueueRuntimeSettings == null)
					{
						// Without stored settings, the defaults are a maximum of 500 queued items
						// and a 100 ms retry delay.
						QueueRuntimeSettings = new Queue.Model.QueueRuntimeSettings
						{
							QueueName = Name,
							MaxQueueLength = 500,
							RetryDelay = TimeSpan.FromMilliseconds(100)
						};
						// The returned task is not awaited, so the getter returns the defaults
						// without waiting for them to be stored.
						RuntimeSettingsRepository.AddRuntimeSettingsAsync(QueueRuntimeSettings,
							CancellationToken.None);
					}
				}

				return QueueRuntimeSettings;
			}
		}

		#endregion
	}

	/// <summary>
	/// An IExecutionRequestService whose members do nothing. It reports Running, zero workers and
	/// zero partners, and a new empty error list on each call. Start, Stop and the worker methods
	/// have no effect.
	/// </summary>
	[LoggingCategory("ExecutionPollService")]
	public class NullExecutionRequestService : IExecutionRequestService
	{
		#region IExecutionRequestService Members

		public ServiceScalingSettings ScalingSettings => ServiceScalingSettings.Default;

		public string Name => "NullExecutionRequestService";
		public string LoggingCategory { get; }

		public WorkerManagerStatus Status => WorkerManagerStatus.Running;


		public void Start()
		{
		}

		public void Stop(WorkerManagerStatus reason = WorkerManagerStatus.ManuallyStopped)
		{
		}

		public int CurrentlyRunningWorkers => 0;

		public event EventHandler StatusChanged;

		public void AddWorkerError(Guid workerId, Guid correlationId, string error)
		{
		}

		public List<WorkerError> GetWorkerErrors()
		{
			return new List<WorkerError>();
		}

		public IList<IWorker> Workers { get; }
		public bool WorkerLoggingEnabled { get; set; }

		public void StopObsoleteWorkers
			(IPartner serverEndpoint,
				HttpEndpoint endpoint)
		{
		}

		public void StopWorkers(IPartner serverEndpoint)
		{
		}

		public void EnsureNotIdle(HttpEndpoint endpoint)
		{
		}

		public int NumberOfPartners => 0;

		#endregion
	}

	#region IExecutionRequestService

	/// <summary>
	/// Worker manager for polling. It creates an ExecutionPollWorker for each poll endpoint it is
	/// given, handing each one the shared execution queue, this manager and its cancellation token.
	/// </summary>
	[LoggingCategory("ExecutionPollService")]
	public sealed class
		ExecutionHttpPollService : HttpWorkerManagerServiceBase, IExecutionRequestService
	{
		public const string LoggingCategoryKey = "ExecutionPollService";

		#region Fields

		private readonly IExecutionQueueService queue;
		private readonly IHttpClientFactory httpClientFactory;
		private readonly ILogger<ExecutionHttpPollService> logger;

		#endregion

		#region Ctor

		public
			ExecutionHttpPollService
			(IEventAggregator eventAggregator,
				IPartnerManagementQueueService partnerQueueService,
				IScalingSettingsRepository scalingSettingsRepository,
				IHttpClientFactory httpClientFactory,
				IExecutionQueueService queue, IKnownTypeRepository knownTypeRepository,
				IEnvironmentService environmentService, IRequestContextFactory requestContextFactory,
				ILogger<ExecutionHttpPollService> logger)
			: base(
				eventAggregator,
				partnerQueueService,
				logger,
				scalingSettingsRepository, knownTypeRepository,
				environmentService, requestContextFactory)
		{
			this.queue = queue;
			this.httpClientFactory = httpClientFactory;
			this.logger = logger;
		}

		#endregion

		#region Service

		public override string Name => "Execution Poll";

		public override EndpointKind EndpointKind => EndpointKind.ExecutionRequested;

		public override string LoggingCategory => LoggingCategoryKey;

		protected override IWorker CreateNewWorker
			(HttpEndpoint pollEndpointIfApplicableOrNull = null)
		{
			// A worker can only be built for a poll endpoint: a null endpoint, or one of another
			// kind, throws before any worker exists.
			if (pollEndpointIfApplicableOrNull == null)
			{
				throw new Exception("ExecutionPollService needs a poll endpoint");
			}

			if (pollEndpointIfApplicableOrNull.EndpointKind != EndpointKind)
			{
				throw new Exception("ExecutionPollService needs a poll endpoint of kind ExecutionRequested");
			}

			return new ExecutionPollWorker(httpClientFactory, queue,
				pollEndpointIfApplicableOrNull, EnvironmentService,
				RequestContextFactory, KnownTypeRepository, CancellationToken, logger, eventAggregator, this);
		}

		/// <summary>
		/// Adds nothing to HttpPollWorkerBase; it fixes the execution request and response message
		/// types and passes the constructor arguments on.
		/// </summary>
		private sealed class ExecutionPollWorker : HttpPollWorkerBase<ExecutionRequestQueueItem,
			ExecutionResponseQueueItem, ExecutionRequestMessage, ExecutionResponseMessage>
		{
			public ExecutionPollWorker(IHttpClientFactory httpClientFactory,
				IExecutionQueueService queueService, HttpEndpoint pollEndpoint,
				IEnvironmentService environmentService, IRequestContextFactory requestContextFactory,
				IKnownTypeRepository typeRepository,
				CancellationToken cancellationToken,
				ILogger logger, IEventAggregator eventAggregator, IWorkerManager manager) : base(
				httpClientFactory,
				queueService, pollEndpoint, environmentService, requestContextFactory, typeRepository, logger,
				manager, eventAggregator, cancellationToken)
			{
			}
		}

		#endregion
	}

	#endregion

	/// <summary>
	/// Manages workers that handle execution responses; each new worker shares the execution queue
	/// and is bound to endpoints of kind ExecutionResponse.
	/// </summary>
	[LoggingCategory("ExecutionResponseService")]
	public class ExecutionResponseService : HttpResponseServiceBase, IExecutionResponseService
	{
		public const string LoggingCategoryKey = "ExecutionResponseService";

		private readonly IHttpClientFactory httpClientFactory;
		private readonly IExecutionQueueService executionQueueService;
		private readonly ILogger<ExecutionResponseService> logger;

		public
			ExecutionResponseService
			(
				IExecutionQueueService executionQueueService,
				IHttpClientFactory httpClientFactory,
				IEventAggregator eventAggregator,
				IScalingSettingsRepository scalingSettingsRepository,
				IKnownTypeRepository knownTypeRepository,
				IEnvironmentService environmentService,
				ILogger<ExecutionResponseService> logger
			) : base(executionQueueService, eventAggregator,
				scalingSettingsRepository, knownTypeRepository, environmentService, logger)
		{
			this.httpClientFactory = httpClientFactory;
			this.executionQueueService = executionQueueService;
			this.logger = logger;
		}

		public override string Name => "Execution Response";

		/// <inheritdoc />
		public override string LoggingCategory => LoggingCategoryKey;

		/// <summary>
		/// Each call builds a new worker with this service as its manager and with the service's
		/// cancellation token.
		/// </summary>
		protected override IWorker CreateNewWorker()
		{
			return new ExecutionResponseWorker(httpClientFactory,
				executionQueueService, EnvironmentService, KnownTypeRepository, CancellationToken, logger, this, EventAggregator);
		}

		#region Nested Type: ExecutionResponseWorker

		/// <summary>
		/// Only fixes the execution message types and EndpointKind.ExecutionResponse for
		/// HttpResponseWorker.
		/// </summary>
		private sealed class ExecutionResponseWorker :
			HttpResponseWorker<ExecutionRequestQueueItem, ExecutionResponseQueueItem,
				ExecutionRequestMessage,
				ExecutionResponseMessage>
		{
			#region Constructors

			public ExecutionResponseWorker(IHttpClientFactory httpClientFactory,
				IExecutionQueueService queueService,
				IEnvironmentService environmentService, IKnownTypeRepository knownTypeRepository,
				CancellationToken cancellationToken,
				ILogger logger,
				IWorkerManager manager, IEventAggregator eventAggregator
			) : base(EndpointKind.ExecutionResponse,
				httpClientFactory,
				queueService, environmentService,
				knownTypeRepository, cancellationToken,
				logger, manager, eventAggregator)
			{
			}

			#endregion
		}

		#endregion
	}
}
