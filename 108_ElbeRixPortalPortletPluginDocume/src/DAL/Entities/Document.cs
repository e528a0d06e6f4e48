/*
 * A stored document: its title, the id of the node (folder) that holds it, its raw bytes with a
 * MIME type, and any number of key/value properties.
 */
using System.Collections.Generic;
using ElbeRix.Portal.DAL.Entities;

namespace ElbeRix.Portal.PortletPlugin.DocumentManagement.DAL.Entities
{
    public class Document : Entity<int>
    {
        public virtual string Title { get; set; }
        public virtual int NodeId { get; set; }
        public virtual byte[] Content { get; set; }
        public virtual string MimeType { get; set; }
        public virtual IList<DocumentProperty> Properties { get; set; }
    }
}
