/*
 * One posted form field, stored as a key and value pair tied to its call.
 */
using ElbeRix.Portal.DAL.Entities;

namespace ElbeRix.Portal.PortletPlugin.ExternalCall.DAL.Entities
{
    public class HttpCallFormData : Entity<int>
    {
        public virtual HttpCall HttpCall { get; set; }
        public virtual string KeyString { get; set; }
        public virtual string Value { get; set; }
    }
}
