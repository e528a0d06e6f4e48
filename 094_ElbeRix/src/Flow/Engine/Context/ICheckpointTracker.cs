/*
 * Receives checkpoint reports, each carrying a workflow identity, a title and detail text.
 */
using System;

namespace ElbeRix.Flow.Engine.Context
{
    public interface ICheckpointTracker
    {
        void ReportCheckpoint(Guid workflowIdentity, String title, string detailText);
    }
}
