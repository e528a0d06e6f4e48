/*
 * Links a flow group Guid to one node id, so a group that spans several nodes needs one row per
 * node.
 */
using System;
using ElbeRix.Portal.DAL.Entities;

namespace ElbeRix.Portal.PortletPlugin.DocumentManagement.DAL.Entities
{
    public class FlowGroupDocMan : Entity<int>
    {
        public virtual Guid FlowGroupId { get; set; }
        public virtual int NodeId { get; set; }
    }
}
