using ElbeRix.Flow.Communication.DC;
using ElbeRix.Flow.Server.DC;
using System;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.Execution
{
    [Table("DBExecutionInfo")]
    public class ExecutionInfoRecord : IArchivableRecord
    {
        /// <summary>
        /// One row per handover identity; the archiver collects these keys to find the linked
        /// handover role and received execution rows.
        /// </summary>
        [PrimaryKey]
        public Guid HandoverIdentity { get; set; }

        [Indexed]
        public Guid ExecutionIdentity { get; set; }

        [Indexed]
        public Guid WorkflowVersion { get; set; }

        [Indexed]
        public Guid ExecutionGroupKeyOrEmpty { get; set; } //darf nicht Null werden, da der Where auf der Datenbank vorher die Tabelle und dann das Ergebnis nochmal coaleced

        [Indexed]
        public Guid ProcessIdentity { get; set; }

        public string CalculatedProcessIdentity { get; set; }

        public Guid WorkflowIdentity { get; set; }

        public SharedExecutionStatus Status { get; set; }

        /// <summary>
        /// Mehrsprachigkeit spezifisch serialisiert
        /// </summary>
        public string SerializedTitle { get; set; }

        /// <summary>
        /// Mehrsprachigkeit spezifisch serialisiert
        /// </summary>
        public string SerializedTaskName { get; set; }

        public string LastUser { get; set; }

        public string LastUserFullName { get; set; }

        public String FileName { get; set; }

        /// <summary>
        /// The archiver compares this against its cutoff date to decide which rows to mark, copy
        /// and delete.
        /// </summary>
        public DateTime CreationDate { get; set; }

        public DateTime? PickUpDate { get; set; }

        public DateTime? FinishDate { get; set; }

        public string ReservedBy { get; set; }

        public string PeggedUser { get; set; }

        public string PackedPublicProperties { get; set; }

        //Die Datenbank hat kein Bool drinne, deshalb kann man bst == true nicht auf die Datenbank übergeben
        [Indexed]
        public bool IsArchive { get; set; }

        public static ExecutionInfoRecord FromDomain(
            ServerExecutionInfo ex,
            ICrudStoreSerializer serializer)
        {
            return new ExecutionInfoRecord()
            {
                HandoverIdentity = ex.HandoverIdentity,
                ExecutionIdentity = ex.ExecutionIdentity,
                WorkflowVersion = ex.WorkflowVersion,
                ExecutionGroupKeyOrEmpty = ex.ExecutionGroupKey ?? Guid.Empty,
                ProcessIdentity = ex.ProcessIdentity,
                CalculatedProcessIdentity = ex.CalculatedProcessIdentity,
                WorkflowIdentity = ex.WorkflowIdentity,
                Status = ex.Status,
                SerializedTitle = serializer.Serialize(ex.Title),
                SerializedTaskName = serializer.Serialize(ex.TaskName),
                LastUser = ex.LastUser,
                LastUserFullName = ex.LastUserFullName,
                FileName = ex.FileName,
                CreationDate = ex.CreationDate,
                FinishDate = ex.FinishDate,
                PickUpDate = ex.PickUpDate,
                ReservedBy = ex.ReservedBy,
                PeggedUser = ex.PeggedUser,
                PackedPublicProperties = ex.PackedPublicProperties
            };
        }

        /// <summary>
        /// TaskName falls back to an empty SharedMultilanguageString when no serialized value was
        /// stored, while Title is always passed to the serializer as stored.
        /// </summary>
        public ServerExecutionInfo ToDomain(ICrudStoreSerializer serializer)
        {
            return new ServerExecutionInfo()
            {
                HandoverIdentity = HandoverIdentity,
                ExecutionIdentity = ExecutionIdentity,
                WorkflowVersion = WorkflowVersion,
                ExecutionGroupKey = ExecutionGroupKeyOrEmpty != Guid.Empty ? ExecutionGroupKeyOrEmpty : null,
                WorkflowIdentity = WorkflowIdentity,
                ProcessIdentity = ProcessIdentity,
                CalculatedProcessIdentity = CalculatedProcessIdentity,
                Status = Status,
                Title = serializer.Deserialize<SharedMultilanguageString>(SerializedTitle),
                TaskName = SerializedTaskName != null ? serializer.Deserialize<SharedMultilanguageString>(SerializedTaskName) : new SharedMultilanguageString(),
                LastUser = LastUser,
                LastUserFullName = LastUserFullName,
                CreationDate = CreationDate,
                PickUpDate = PickUpDate,
                FinishDate = FinishDate,
                ReservedBy = ReservedBy,
                PeggedUser = PeggedUser,
                FileName = FileName,
                PackedPublicProperties = PackedPublicProperties,
            };
        }
    }
}
