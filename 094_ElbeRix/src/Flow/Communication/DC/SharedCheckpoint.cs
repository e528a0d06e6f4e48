/*
 * Holds a checkpoint's title and detail text together with the identity and version of its
 * workflow.
 */
using System;

namespace ElbeRix.Flow.Communication.DC
{
    public class SharedCheckpoint
    {
        public string Title { get; set; }

        public string DetailText { get; set; }

        public Guid WorkflowIdentity { get; set; }

        public Guid WorkflowVersion { get; set; }
    }
}
