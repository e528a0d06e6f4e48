/*
 * One workflow run requested by a call: which workflow, its owning call, and whether it succeeded.
 */
using ElbeRix.Portal.DAL.Entities;
using System;

namespace ElbeRix.Portal.PortletPlugin.ExternalCall.DAL.Entities
{
    public class HttpCallFlowExecution : Entity<int>
    {
        public virtual HttpCall HttpCall { get; set; }
        public virtual Guid WorkflowIdentity { get; set; }
        public virtual bool Success { get; set; }
    }
}
