/*
 * One key/value pair belonging to a document, reached through Document.Properties.
 */
using ElbeRix.Portal.DAL.Entities;

namespace ElbeRix.Portal.PortletPlugin.DocumentManagement.DAL.Entities
{
    public class DocumentProperty : Entity<int>
    {
        public virtual string PropertyKey { get; set; }
        public virtual string PropertyValue { get; set; }
    }
}
