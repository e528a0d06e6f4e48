using System;
using ElbeRix.Flow.Communication.DC.WorkflowAdministration;

namespace ElbeRix.Flow.Server.DC
{
	public class ServerFlowObject
	{
		#region Constructors

		/// <summary>
		/// Metadata is never null after construction. The package id starts as Guid.Empty, meaning
		/// no package assigned.
		/// </summary>
		public ServerFlowObject()
		{
			this.Metadata = new SharedFlowServerObjectMetaData();
			this.ApplicationPackageId = Guid.Empty;
		}

		#endregion Constructors

		#region Public Properties

		/// <summary>
		/// A guid used as key in the database
		/// </summary>
		public Guid Identifier { get; set; }

		/// <summary>
		/// Aggregated meta data values used in database for finding the object
		/// </summary>
		public SharedFlowServerObjectMetaData Metadata { get; set; }

		/// <summary>
		/// The guid representing the physical application package
		/// </summary>
		public Guid ApplicationPackageId { get; set; }

		#endregion Public Properties

    }
}
