using ElbeRix.Flow.Communication.DC;
using System;

namespace ElbeRix.Flow.Server.DC
{
	/// <summary>
	/// Transmits information about a handover. Including the applications associated with the execution 
	/// and the status the execution had when it was handed over.
	/// </summary>
	public class ServerExecutionInfo
	{
		#region Constructors

		/// <summary>
		/// All members start at defaults. The Guid members are Guid.Empty until set.
		/// </summary>
		public ServerExecutionInfo()
		{
			
		}

		#endregion

		#region Properties

		public Guid HandoverIdentity { get; set; }
		public Guid ExecutionIdentity { get; set; }
		public Guid WorkflowIdentity { get; set; }
		public Guid WorkflowVersion { get; set; }
		/// <summary>
		/// Null when the execution belongs to no group.
		/// </summary>
		public Guid? ExecutionGroupKey { get; set; }
		public Guid ProcessIdentity { get; set; }
		public string CalculatedProcessIdentity { get; set; }
		public SharedExecutionStatus Status { get; set; }
		public SharedMultilanguageString Title { get; set; }
		public SharedMultilanguageString TaskName { get; set; }
		public string LastUser { get; set; }
		public string LastUserFullName { get; set; }
		public DateTime CreationDate { get; set; }
		/// <summary>
		/// These stay null until the handover is picked up or finished.
		/// </summary>
		public DateTime? PickUpDate { get; set; }
		public DateTime? FinishDate { get; set; }
		public string ReservedBy { get; set; }
		public string PeggedUser { get; set; }
		public string FileName { get; set; }
		/// <summary>
		/// Packed string form, kept unparsed on the server side.
		/// </summary>
		public string PackedPublicProperties { get; set; }

		#endregion
	}
}
