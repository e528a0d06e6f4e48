/*
 * Describes one distributed version by version and server object identifiers, a comment, a time,
 * its version number at the origin, and whether its data has been saved on disc.
 */
using System;

namespace ElbeRix.Flow.Communication.DC.WorkflowSubscription
{
    public class SharedDistributedVersion
    {
        public Guid VersionIdentifier { get; set; }
        public Guid ServerObjectIdentifier { get; set; }
        public string Comment { get; set; }
        public DateTime When { get; set; }
        public int OriginVersionNumber { get; set; }
        public bool VersionDataSavedOnDisc { get; set; }
    }
}
