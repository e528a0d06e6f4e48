/*
 * Maps a workflow publication to and from a row of the publication table, keyed by version. Only
 * the version and identity are copied in either direction.
 */
using System;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.Workflow
{
    [Table("DBWorkflowPublication")]
    public class WorkflowPublicationRecord
    {
        /// <summary>
        /// Being the key, Version allows one row per published version, while several rows may
        /// share the same Identity.
        /// </summary>
        [PrimaryKey] public Guid Version { get; set; }
        public Guid Identity { get; set; }
        public string? RolesWhichCanStartWorkflow { get; set; }

        public ServerWorkflowPublication ToDomain()
        {
            return new ServerWorkflowPublication
            {
                Version = Version,
                Identity = Identity
            };
        }

        /// <summary>
        /// A new record is built each time; InsertOrReplace then overwrites any row with the same
        /// Version.
        /// </summary>
        public static WorkflowPublicationRecord FromDomain(ServerWorkflowPublication workflowPublication)
        {
            return new WorkflowPublicationRecord
            {
                Version = workflowPublication.Version,
                Identity = workflowPublication.Identity,
            };
        }
    }
}
