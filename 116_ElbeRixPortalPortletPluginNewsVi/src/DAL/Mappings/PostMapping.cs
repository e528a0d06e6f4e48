/*
 * Maps Post to a table in the post schema, with a required title, optional text fields up to 10000
 * characters and an unbounded binary image column.
 */
using FluentNHibernate.Mapping;
using ElbeRix.Portal.PortletPlugin.NewsViewer.DAL.Entities;

namespace ElbeRix.Portal.PortletPlugin.NewsViewer.DAL.Mappings
{
    public class PostMapping : ClassMap<Post>
    {
        public PostMapping()
        {
            Schema("post");

            Id(x => x.Id).Unique();

            Map(x => x.Link).Length(256);

            Map(x => x.Title).Length(10000).Not.Nullable();

            Map(x => x.CreatedAt);

            Map(x => x.BodyTitle).Length(10000).Nullable();

            Map(x => x.Description).Length(10000).Nullable();

            Map(x => x.Image).Nullable().CustomSqlType("varbinary(max)").Length(int.MaxValue);

            Map(x => x.ExpirationDate).Nullable();

            // AllDeleteOrphan deletes a post's comments along with it and deletes any comment
            // removed from Comments; the key column is the same PostId column that CommentMapping
            // maps, so both sides write it.
            HasMany(x => x.Comments).Cascade.AllDeleteOrphan().KeyColumn("PostId");
        }
    }
}
