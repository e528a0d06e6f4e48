using Client.Glossary;
using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Engine.Model;
using ElbeRix.Framework;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine
{
	/// <summary>
	/// Supplies workflows by version, along with the headers of shared workflows.
	/// </summary>
	public interface IWorkflowSupplier
	{
		IEnumerable<SharedWorkflowHeader> SharedWorkflowHeaders { get; }
		ValueTask<Workflow> SupplyWorkflowAsync(Guid version);
		ValueTask<Workflow> SupplyWorkflowAsync(AppId id, AppVersion version, ApplicationPackageId packageId);
		/// <summary>
		/// Like SupplyWorkflowAsync, for a workflow that is used once and need not be kept.
		/// </summary>
		ValueTask<Workflow> SupplyWorkflowTransientAsync(AppId id, AppVersion version, ApplicationPackageId packageId);
	}
}
