/*
 * Holds one incoming external call, made up of the sending user, its reference and its arrival
 * time. It also owns the form fields, query fields and workflow runs captured from that call.
 */
using ElbeRix.Portal.DAL.Entities;
using System;
using System.Collections.Generic;

namespace ElbeRix.Portal.PortletPlugin.ExternalCall.DAL.Entities
{
    public class HttpCall : Entity<int>
    {
        public HttpCall()
        {
            // Local server time at construction; the collections start empty so callers can Add
            // children straight away.
            Registered = DateTime.Now;
            FormData = new List<HttpCallFormData>();
            QueryData = new List<HttpCallQueryData>();
            FlowExecutions = new List<HttpCallFlowExecution>();
        }
        public virtual string UserId { get; set; }
        public virtual string Reference { get; set; }
        public virtual DateTime Registered { get; set; }
        public virtual IList<HttpCallFormData> FormData { get; set; }
        public virtual IList<HttpCallQueryData> QueryData { get; set; }
        public virtual IList<HttpCallFlowExecution> FlowExecutions { get; set; }
    }
}
