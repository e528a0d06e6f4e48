/*
 * Maps the call table in the excall schema with its three child collections, each joined on
 * HttpCallId.
 */
using FluentNHibernate.Mapping;
using ElbeRix.Portal.PortletPlugin.ExternalCall.DAL.Entities;

namespace ElbeRix.Portal.PortletPlugin.ExternalCall.DAL.Mappings
{
    public class HttpCallMapping : ClassMap<HttpCall>
    {
        public HttpCallMapping()
        {
            Schema("excall");
            Id(x => x.Id).Unique();
            Map(x => x.UserId);
            Map(x => x.Reference);
            Map(x => x.Registered);
            // Inverse leaves writing HttpCallId to the child's own reference, so each child needs
            // HttpCall set; AllDeleteOrphan saves children with the call and deletes removed ones.
            HasMany(x => x.FormData).KeyColumn("HttpCallId").LazyLoad().Cascade.AllDeleteOrphan().Inverse();
            HasMany(x => x.QueryData).KeyColumn("HttpCallId").LazyLoad().Cascade.AllDeleteOrphan().Inverse();
            HasMany(x => x.FlowExecutions).KeyColumn("HttpCallId").LazyLoad().Cascade.AllDeleteOrphan().Inverse();
        }
    }
}
