/*
 * Entity for a list of values: code, text and value strings, a data source type, and related Query
 * and Workflow.
 */
using ElbeRix.Portal.DAL.Enums;

namespace ElbeRix.Portal.DAL.Entities.Portal
{
    public class Lov : Entity<int>
    {
        public virtual string Code { get; set; }
        public virtual string LovText { get; set; }
        public virtual string LovValue { get; set; }
        public virtual DataSourceType DataSourceType { get; set; }
        public virtual Query Query { get; set; }
        public virtual Workflow Workflow { get; set; }
    }
}
