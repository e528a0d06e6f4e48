/*
 * Row of DBTitle holding a title in one language, indexed by HandoverIdentity.
 */
using System;

namespace ElbeRix.Flow.Server.DataSource.Crud.Impl.Execution
{
    [Table("DBTitle")]
    public class TitleRecord
    {
        [Indexed]
        public Guid HandoverIdentity { get; set; }
        public string LanguageCode { get; set; }
        public string Value { get; set; }
    }
}
