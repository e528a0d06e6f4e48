/*
 * Maps query string rows into the excall schema: an Id key, key and value columns, and a
 * non-nullable HttpCallId column tying each row to its call.
 */
using FluentNHibernate.Mapping;
using ElbeRix.Portal.PortletPlugin.ExternalCall.DAL.Entities;

namespace ElbeRix.Portal.PortletPlugin.ExternalCall.DAL.Mappings
{
    public class HttpCallQueryDataMapping : ClassMap<HttpCallQueryData>
    {
        public HttpCallQueryDataMapping()
        {
            Schema("excall");
            Id(x => x.Id).Unique();
            Map(x => x.KeyString);
            Map(x => x.Value);
            References(x => x.HttpCall, "HttpCallId").Not.Nullable();
        }
    }
}
