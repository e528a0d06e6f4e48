/*
 * Defines the execution area's exception types, the per-request execution context and the queue
 * item types for execution requests and responses. An ExecutionContext carries the configuration,
 * partner, correlation id, logger and cancellation token of one run, and flattens exception chains
 * into multi-line text. On Dispose it releases the resources and runs the clean-up actions held in
 * its two lists. The request and response queue items add only a debugger display to the generic
 * queue item, which shows the correlation id of their message.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using System.Threading.Channels;
using Microsoft.Extensions.Logging;
using Elberix.Connector.Runtime.Services;
using Elberix.Connector.Shared.Configuration.Model;
using Elberix.Connector.Service.Core.Areas.Configuration.Repositories;
using Elberix.Connector.Service.Core.Areas.HealthCheck;
using Elberix.Connector.Service.Core.Areas.Logging;
using Elberix.Connector.Service.Core.Areas.Partner.Model;
using Elberix.Connector.Service.Core.Areas.Queue.Model;
using Elberix.Connector.Service.Core.Areas.Queue.Repositories;
using Elberix.Connector.Service.Core.Areas.Queue.Services;
using Elberix.Connector.Service.Core.Areas.Runtime;
using Elberix.Connector.Service.Core.Areas.Runtime.Services;
using Elberix.Connector.Shared;
using Elberix.Connector.Shared.Execution;
using Elberix.EventAggregator;

namespace Elberix.Connector.Service.Core.Areas.Execution.Exceptions
{
	#region Execution Exceptions

	[Serializable]
	public class GenericExecutionException : Exception
	{
		#region Constructors

		public GenericExecutionException()
		{
		}

		public GenericExecutionException(string message) : base(message)
		{
		}

		public GenericExecutionException(string message, Exception innerException) : base(message,
			innerException)
		{
		}

		#endregion
	}

	#endregion
}

namespace Elberix.Connector.Service.Core.Areas.Execution.Model
{
	[Serializable]
	public class ClientAuthenticationFailedException : Exception
	{
		/// <summary>
		/// Without arguments the message is a fixed text saying that connector client
		/// authentication failed.
		/// </summary>
		public ClientAuthenticationFailedException() : base("Connector client authentication failed")
		{
		}

		public ClientAuthenticationFailedException(string message) : base(message)
		{
		}

		public ClientAuthenticationFailedException(string message, Exception innerException) : base(
			message, innerException)
		{
		}
	}

	#region Execution Queue, Messages and Items

	public class ExecutionContext<T> :
		IExecutionContext<T> where T : ConnectorConfigurationBase
	{
		public ExecutionContext()
		{
		}

		public T Configuration
		{
			get;
			set;
		}

		public IPartner Partner
		{
			get;
			set;
		}

		/// <summary>The output runtime values of the operation being run (row limits, omitted columns).</summary>
		public IList<Elberix.Connector.ApiConnector.Shared.DesignTime.OutputParameterRuntimeValue> OutputParameters { get; set; } = new List<Elberix.Connector.ApiConnector.Shared.DesignTime.OutputParameterRuntimeValue>();

		public Guid CorrelationId
		{
			get;
			set;
		}

		public ILogger Logger
		{
			get;
			set;
		}

		public CancellationToken CancellationToken
		{
			get;
			set;
		}

		/// <summary>
		/// Builds a context for work not tied to a partner request. The partner is named
		/// "&lt;internal&gt;", the correlation id is Guid.Empty and log output goes to NullLogger.
		/// The cancellation token stays default, so this context never signals cancellation.
		/// </summary>
		public static ExecutionContext<T> GetInternalContext(T config)
		{
			return new ExecutionContext<T>
			{
				Configuration = config,
				Partner = new Partner.Model.Partner() { Name = "<internal>" },
				CorrelationId = Guid.Empty,
				Logger = Microsoft.Extensions.Logging.Abstractions.NullLogger.Instance
			};
		}

		/// <summary>
		/// Returns one line per exception message, root first, then nested exceptions depth-first;
		/// a null exception gives an empty string.
		/// </summary>
		public string AggregateExceptionMessages(Exception ex)
		{
			if (ex == null)
			{
				return string.Empty;
			}

			// With a depth of 5, at most five exceptions along one InnerException chain are
			// listed: the root at depth 5 down to the fourth nested one at depth 1.
			const int maxDepth = 5;
			return InnerExceptions(ex, maxDepth).Aggregate(new StringBuilder(), (sb, e) => sb.AppendLine(e.Message),
				sb => sb.ToString());
		}

		/// <summary>
		/// Each recursive step lowers maxDepth by one and stops at zero or null. For an
		/// AggregateException, its inner exceptions are walked before the InnerException chain.
		/// </summary>
		private static IEnumerable<Exception> InnerExceptions(Exception? ex, int maxDepth = 5)
		{
			if (ex == null)
			{
				yield break;
			}

			if (maxDepth <= 0)
			{
				yield break;
			}

			yield return ex;

			switch (ex)
			{
				case AggregateException ae:
				{
					foreach (var nestedEx in ae.InnerExceptions.SelectMany(ie =>
						         InnerExceptions(ie, maxDepth - 1)))
					{
						yield return nestedEx;
					}

					break;
				}
			}

			foreach (var inner in InnerExceptions(ex.InnerException, maxDepth - 1))
			{
				yield return inner;
			}
		}

		#region IDisposable

		public List<IDisposable> DisposableResources
		{
			get;
			set;
		} = new List<IDisposable>();

		public List<Action> CleanUpActions
		{
			get;
			set;
		} = new List<Action>();


		public void Dispose()
		{
			// A stream is closed before Dispose is called on it. Any failure is logged with the
			// correlation id and partner and the loop goes on, so one failing resource does not
			// keep the rest from being released.
			foreach (var resource in DisposableResources)
			{
				try
				{
					if (resource is Stream s)
					{
						s.Close();
					}

					resource.Dispose();
				}
				catch (Exception e)
				{
					Logger.LogError(e, CorrelationId, Partner, $"Failed to dispose resource {resource}");
				}
			}

			// Clean-up actions run only after every resource has been handled; each failure is
			// logged and the remaining actions still run.
			foreach (var ca in CleanUpActions)
			{
				try
				{
					ca();
				}
				catch (Exception e)
				{
					Logger.LogError( e, CorrelationId, Partner,
						"Failed to run a clean up action");
				}
			}
		}

		#endregion
	}

	[DebuggerDisplay("Execution request, CorrelationId: {Message.CorrelationId}")]
	public class ExecutionRequestQueueItem :
		QueueItem<ExecutionRequestMessage>
	{
	}

	[DebuggerDisplay("Execution response, CorrelationId: {Message.CorrelationId}")]
	public class ExecutionResponseQueueItem :
		QueueItem<ExecutionResponseMessage>
	{
	}

	#endregion
}
