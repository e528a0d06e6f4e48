/*
 * Stores one string key and value tied to an HttpCall, as an entity keyed by Int32; its properties
 * are virtual, so they can be overridden.
 */
using System;
using ElbeRix.Portal.DAL.Entities;

namespace ElbeRix.Portal.PortletPlugin.ExternalCall.DAL.Entities
{
    public class HttpCallQueryData : Entity<Int32>
    {
        public virtual HttpCall HttpCall { get; set; }
        public virtual string KeyString { get; set; }
        public virtual string Value { get; set; }
    }
}
