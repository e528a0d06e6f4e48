/*
 * Maps a ServerReceivedExecution to and from a row of the DBReceivedExecution table keyed by
 * ExecutionIdentity, copying the handover identity and the completed-machine-sequence flag both
 * ways.
 */
using ElbeRix.Flow.Server.DC;
using System;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.Execution
{
    [Table("DBReceivedExecution")]
    internal class ReceivedExecutionRecord : IArchivableRecord
    {
        [PrimaryKey]
        public Guid ExecutionIdentity { get; set; }
        public Guid HandoverIdentity { get; set; }
        public bool HasCompletedMachineSequence { get; set; }

        [Indexed]
        public bool IsArchive { get; internal set; }

        public ServerReceivedExecution ToDomain()
        {
            return new ServerReceivedExecution()
            {
                HandoverIdentity = this.HandoverIdentity,
                ExecutionIdentity = this.ExecutionIdentity,
                HasCompletedMachineSequence = this.HasCompletedMachineSequence
            };
        }

        public static ReceivedExecutionRecord FromDomain(ServerReceivedExecution item)
        {
            return new ReceivedExecutionRecord()
            {
                HandoverIdentity = item.HandoverIdentity,
                ExecutionIdentity = item.ExecutionIdentity,
                HasCompletedMachineSequence = item.HasCompletedMachineSequence
            };
        }
    }
}
