/*
 * Row type for table DBTaskRecord holding one task execution, copied field by field from a
 * ServerTaskRecord by FromDomain.
 */
using System;
using ElbeRix.Flow.Server.DC;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.TaskCounter {
	[Table("DBTaskRecord")]
	public class TaskCounterRecord {
		public TaskCounterRecord() { }

		public TaskCounterRecord(Guid executionIdentity, string login, Guid workflowIdentity, DateTime timestamp,
		                         int bucket) {
			ExecutionIdentity = executionIdentity;
			Login = login;
			WorkflowIdentity = workflowIdentity;
			Timestamp = timestamp;
			Bucket = bucket;
		}

		/// <summary>
		/// The execution identity is the key, which is what lets InsertOrReplace overwrite an
		/// existing row instead of adding one.
		/// </summary>
		[PrimaryKey] public Guid ExecutionIdentity { get; set; }
		public string Login { get; set; }
		public Guid WorkflowIdentity { get; set; }
		/// <summary>
		/// The counting and clearing queries in CrudTaskCounterSource filter on Timestamp and
		/// Bucket.
		/// </summary>
		[Indexed] public DateTime Timestamp { get; set; }
		[Indexed] public Int32 Bucket { get; set; }

		public static TaskCounterRecord FromDomain(ServerTaskRecord task) {
			return new TaskCounterRecord(task.ExecutionIdentity, task.Login, task.WorkflowIdentity, task.Timestamp, task.Bucket);
		}
	}
}
