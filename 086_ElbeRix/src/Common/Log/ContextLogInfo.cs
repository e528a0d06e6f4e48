using System;

namespace ElbeRix.Common.Log

{
	/// <summary>
	/// Defines our current context, which allows different processes to identify entries in logs matching eachother. 
	/// All proceses start with a unique context id, which is allocated when our Context and the component which implements it is constructed.
	/// </summary>
	public class ContextLogInfo : IContextLogInfo
	{
		public const string Seperator = "#";
		public const string NotSetTag = "not set";
		public const string ContextIdTag = "context id:";
		public const string SessionTag = "session id:";
		public const string FlowTag = "flow id:";
		public const string FlowTaskTag = "flowTask id:";
		public const string ExecutionTag = "execution id:";
		/// <summary>
		/// Constructor.
		/// Generates a unique context id.
		/// </summary>
		public ContextLogInfo()
		{
			// Each instance gets a fresh id. The other ids stay Guid.Empty until set, and LogInfo
			// shows them as "not set".
			ContextId = Guid.NewGuid();
		}

		/// <summary>
		/// Context id, guid which is generated upon construction.
		/// </summary>  
		private Guid ContextId { get; set; }

		/// <summary>
		/// Session id, links entries relating to a user session.
		/// </summary>       
		public Guid SessionId { get; set; }

		/// <summary>
		/// Workflow id, links entries from an asynchronous subroutine being started in the background from the main workflow thread.
		/// </summary>
		public Guid WorkFlowId { get; set; }

		/// <summary>
		/// Sub job id, links entries in the async model. 
		/// </summary>
		public Guid WorkFlowTaskId { get; set; }

		/// <summary>
		/// Execution id, links entries to the current execution.
		/// </summary>
		public Guid ExecutionId { get; set; }

		public string LogInfo
		{
			get
			{
				// Guid.Empty marks an id that was never assigned.
				string session = (SessionId != Guid.Empty)
					? SessionId.ToString()
					: NotSetTag;
				string flow = (WorkFlowId != Guid.Empty)
					? WorkFlowId.ToString()
					: NotSetTag;
				string flowTask = (WorkFlowTaskId != Guid.Empty)
					? WorkFlowTaskId.ToString()
					: NotSetTag;
				string execution = (ExecutionId != Guid.Empty)
					? ExecutionId.ToString()
					: NotSetTag;

				// Fields are joined by two spaces, the separator and two spaces, for example
				// "context id: <guid>  #  session id: not set  #  ...". ContextId is private and
				// appears only here.
				return $"{ContextIdTag} {ContextId}  {Seperator}  {SessionTag} {session}  {Seperator}  {FlowTag} {flow}  {Seperator}  {FlowTaskTag} {flowTask}  {Seperator}  {ExecutionTag} {execution}";
			}
		}
	}
}
