/*
 * Maps a ServerProcess to and from one row of the DBProcess table, keyed by ProcessIdentity. The
 * participant list is stored in a single text column.
 */
using System;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.Process
{
    [Table( "DBProcess" )]
    public class ProcessRecord
    {
        [PrimaryKey]
        public Guid ProcessIdentity { get; set; }

        public Guid WorkflowVersion { get; set; }

        public string Participants { get; set; }

        public string StartedByLogin { get; set; }

        public Guid StartedBySitting { get; set; }

        public string CalculatedProcessIdentity { get; set; }

        /// <summary>
        /// Joins the logins with commas, so ["ann","bob"] is stored as "ann,bob".
        /// </summary>
        public static ProcessRecord FromDomain( ServerProcess process )
        {
            return new ProcessRecord
            {
                ProcessIdentity = process.ProcessIdentity,
                WorkflowVersion = process.WorkflowVersion,
                Participants = string.Join( ",", process.ParticipantLogins ),
                StartedByLogin = process.StartedByLogin,
                StartedBySitting = process.StartedBySitting,
                CalculatedProcessIdentity = process.CalculatedProcessIdentity
            };
        }

        /// <summary>
        /// Splitting reverses the join, so "ann,bob" gives ["ann","bob"]. An empty list was stored
        /// as "", which splits back to one empty entry, and a login containing a comma comes back
        /// as two entries.
        /// </summary>
        public ServerProcess ToDomain()
        {
            return new ServerProcess( ProcessIdentity, WorkflowVersion, Participants.Split( ',' ), StartedByLogin, StartedBySitting, CalculatedProcessIdentity );
        }
    }
}
