/*
 * Row of DBTaskName holding a task name in one language, indexed by HandoverIdentity.
 */
using System;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.Execution
{
    [Table("DBTaskName")]
    public class TaskNameRecord
    {
        [Indexed]
        public Guid HandoverIdentity { get; set; }
        public string LanguageCode { get; set; }
        public string Value { get; set; }
    }
}
