/*
 * One stored version of a server object. It holds its own identifier, an optional source version
 * (Guid.Empty when absent), the owning object's identifier, a number, check-in data, active flag,
 * state, optional commit and publish messages, dependencies, metadata and errors.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Communication.DC.WorkflowAdministration
{
    public class SharedFlowServerObjectVersion
    {
        /// <summary>
        /// Creates the dependency list and metadata dictionary so callers can add entries at once;
        /// Errors is left at its default.
        /// </summary>
        public SharedFlowServerObjectVersion()
        {
            VersionDependencies = new List<Guid>();
            VersionMetaData = new Dictionary<string, string>();
        }

        public Guid VersionIdentifier { get; set; }
        public Guid SourceVersionIdentityOrEmpty { get; set; }
        public Guid ServerObjectIdentifier { get; set; }
        public int VersionNumber { get; set; }
        public DateTime CheckInTime { get; set; }
        public string CheckInUser { get; set; }
        public bool IsActiveVersion { get; set; }
        public ServerObjectVersionState State { get; set; }
        public String CommittMessageOrNull { get; set; }
        public String PublishMessageOrNull { get; set; }
        public List<Guid> VersionDependencies { get; set; }
        public Dictionary<string, string> VersionMetaData { get; set; }
        public ServerObjectVersionError Errors { get; set; }
    }
}
