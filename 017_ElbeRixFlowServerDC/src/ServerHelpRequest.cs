using System;
using System.Linq;
using ElbeRix.Flow.Communication;
using ElbeRix.Flow.Communication.DC.Administration;

namespace ElbeRix.Flow.Server.DC
{
	/// <summary>
	/// Server class containing all the information needed for a help request
	/// </summary>
	public class ServerHelpRequest
	{
		#region Constructors

		/// <summary>
		/// Leaves WorkflowName null. Use the overload that takes a name when it is known.
		/// </summary>
		public ServerHelpRequest(string id, string login, Guid handoverId, Guid executionId, Guid workflow, Guid workflowVersion, Guid processIdentity, 
			DateTime timeStamp, string reqComment, string responseComment, string execution, SharedHelpRequestStatus status, string languageCode,
			string errorMessage, string instanceName, string transactionName)
		{
			this.Id = id;
			this.Login = login;
			this.HandoverId = handoverId;
			this.ExecutionId = executionId;
			this.Workflow = workflow;
			this.WorkflowVersion = workflowVersion;
			this.ProcessIdentity = processIdentity;
			this.TimeStamp = timeStamp;
			this.RequestComment = reqComment;
			this.ResponseComment = responseComment;
			this.DeliverableExecution = execution;
			this.Status = status;
			this.LanguageCode = languageCode;
			this.ErrorMessage = errorMessage;
			this.InstanceName = instanceName;
			this.TransactionName = transactionName;
		}

		/// <summary>
		/// Constructor including the workflow name
		/// </summary>
		/// <param name="id"></param>
		/// <param name="login"></param>
		/// <param name="handoverId"></param>
		/// <param name="executionId"></param>
		/// <param name="workflow"></param>
		/// <param name="workflowName"></param>
		/// <param name="workflowVersion"></param>
		/// <param name="processIdentity"></param>
		/// <param name="timeStamp"></param>
		/// <param name="reqComment"></param>
		/// <param name="responseComment"></param>
		/// <param name="execution"></param>
		/// <param name="status"></param>
		/// <param name="languageCode"></param>
		/// <param name="errorMessage"></param>
		/// <param name="instanceName"></param>
		/// <param name="transactionName"></param>
		public ServerHelpRequest(string id, string login, Guid handoverId, Guid executionId, Guid workflow,
			string workflowName, Guid workflowVersion, Guid processIdentity, DateTime timeStamp, string reqComment,
			string responseComment, string execution, SharedHelpRequestStatus status, string languageCode, string errorMessage, string instanceName, string transactionName) 
			: this(id, login, handoverId, executionId, workflow, workflowVersion, processIdentity, timeStamp, reqComment, responseComment, execution,
			status, languageCode, errorMessage, instanceName, transactionName)
		{
			this.WorkflowName = workflowName;
		}

    #endregion Constructors

    #region Public Properties

    public string Id { get; set; }

		/// <summary>
		/// User who requested help
		/// </summary>
		public string Login { get; set; }

		/// <summary>
		/// Identifies the process instance which shall be recalled
		/// </summary>
		public Guid ExecutionId { get; set; }

		/// <summary>
		/// Workflow at the time of the help requested. Changed if the help request is executed
		/// </summary>
		public Guid Workflow { get; set; }

		/// <summary>
		/// Workflow name at the time of the help requested. Changed if the help request is executed
		/// </summary>
		public string WorkflowName { get; set; }

		/// <summary>
		/// Workflow Version at the time of the help requested. Changed if the help request is executed
		/// </summary>
		public Guid WorkflowVersion { get; set; }

		/// <summary>
		/// Determines the process instance, i.e. the process instance which shall be reinstantiated
		/// </summary>
		public Guid ProcessIdentity { get; set; }

		/// <summary>
		/// Determines the handover at which the workflow should be reinstantiated
		/// </summary>
		public Guid HandoverId { get; set; }

		/// <summary>
		/// Moment of the help request
		/// </summary>
		public DateTime TimeStamp { get; set; }

		/// <summary>
		/// The request comment
		/// </summary>
		public string RequestComment { get; set; }

		/// <summary>
		/// Response from power user
		/// </summary>
		public string ResponseComment { get; set; }

		/// <summary>
		/// DeliverableExecution as this is the most flexible format for the generic RemoteEventArgs class
		/// NOTE: This is a PACKED STRING
		/// </summary>
		public string DeliverableExecution { get; set; }

		/// <summary>
		/// Help request status
		/// </summary>
		public SharedHelpRequestStatus Status { get; set; }

		/// <summary>
		/// The language code
		/// </summary>
		public string LanguageCode { get; set; }

		/// <summary>
		/// Any error message. Usually filled when the execution of a help request failed
		/// </summary>
		public string ErrorMessage { get; set; }

		/// <summary>
		/// Passed through unchanged in both conversions.
		/// </summary>
		public string InstanceName { get; set; }
		public string TransactionName { get; set; }

		#endregion Public Properties

		#region Methods


		/// <summary>
		/// Wraps the packed execution string in PackedContent without unpacking it.
		/// </summary>
		public SharedHelpRequest ToShared()
		{
			return new SharedHelpRequest
			{
				Id = this.Id,
				Login = this.Login,
				DeliverableExecution = new PackedContent(this.DeliverableExecution),
				ExecutionId = this.ExecutionId,
				HandoverId = this.HandoverId,
				ProcessIdentity = this.ProcessIdentity,
				RequestComment = this.RequestComment,
				ResponseComment = this.ResponseComment,
				Status = this.Status,
				TimeStamp = this.TimeStamp,
				Workflow = this.Workflow,
				WorkflowVersion = this.WorkflowVersion,
				WorkflowName = this.WorkflowName,
				LanguageCode = this.LanguageCode,
				ErrorMessage = this.ErrorMessage,
				InstanceName = this.InstanceName,
				TransactionName = this.TransactionName
			};
		}


		/// <summary>
		/// Utility method to convert a <see cref="SharedHelpRequest"/> to  a <see cref="ServerHelpRequest"/>
		/// </summary>
		/// <param name="request">The request to convert</param>
		/// <returns>The converted request</returns>		
		public static ServerHelpRequest FromShared(SharedHelpRequest request)
		{
			// Throws NullReferenceException if DeliverableExecution is null, because Data is read
			// directly.
			return new ServerHelpRequest(
				request.Id, 
				request.Login, 
				request.HandoverId, 
				request.ExecutionId, 
				request.Workflow, 
				request.WorkflowName, 
				request.WorkflowVersion, 
				request.ProcessIdentity, 
				request.TimeStamp, 
				request.RequestComment, 
				request.ResponseComment, 
				request.DeliverableExecution.Data, 
				request.Status, 
				request.LanguageCode, 
				request.ErrorMessage,
				request.InstanceName,
				request.TransactionName);
		}

		#endregion Methods
	}
}
