/*
 * Receives checkpoint reports for a workflow, each with a title and detail text.
 */
using System;
using System.Threading.Tasks;

namespace ElbeRix.Flow.Engine.Context
{
	public interface ICheckpointTracker
	{
		Task ReportCheckpoint(Guid workflowIdentity, string title, string detailText);
	}
}
