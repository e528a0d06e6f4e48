/*
 * An entity linking a flow group, identified by a Guid, to a role identified by an integer.
 */
using System;

namespace ElbeRix.Portal.DAL.Entities.Portal
{
    public class FlowGroupRole : Entity<int>
    {
        public virtual Guid FlowGroupId { get; set; }
        public virtual int RoleId { get; set; }
    }
}
