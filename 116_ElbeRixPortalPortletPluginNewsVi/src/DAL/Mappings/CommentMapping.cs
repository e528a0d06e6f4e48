/*
 * Maps Comment to a table in the post schema; the text is optional and limited to 10000
 * characters, while the user and post ids are required.
 */
using FluentNHibernate.Mapping;
using ElbeRix.Portal.PortletPlugin.NewsViewer.DAL.Entities;

namespace ElbeRix.Portal.PortletPlugin.NewsViewer.DAL.Mappings
{
    public class CommentMapping : ClassMap<Comment>
    {
        public CommentMapping()
        {
            Schema("post");

            Id(x => x.Id).Unique();

            Map(x => x.Text).Length(10000).Nullable();

            Map(x => x.UserId).Not.Nullable();

            Map(x => x.PostId).Not.Nullable();
        }
    }
}
