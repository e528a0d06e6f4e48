/*
 * Maps flow execution rows into the excall schema with an Id key, the workflow identity and
 * success columns, and a required HttpCallId link to the call.
 */
using FluentNHibernate.Mapping;
using ElbeRix.Portal.PortletPlugin.ExternalCall.DAL.Entities;

namespace ElbeRix.Portal.PortletPlugin.ExternalCall.DAL.Mappings
{
    public class HttpCallFlowExecutionMapping : ClassMap<HttpCallFlowExecution>
    {
        public HttpCallFlowExecutionMapping()
        {
            Schema("excall");
            Id(x => x.Id).Unique();
            Map(x => x.WorkflowIdentity);
            Map(x => x.Success);
            References(x => x.HttpCall, "HttpCallId").Not.Nullable();
        }
    }
}
