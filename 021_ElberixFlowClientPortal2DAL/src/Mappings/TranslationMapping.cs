/*
 * Maps Translation for NHibernate with a read-write second-level cache, long text columns of up to
 * 10000 characters, and a one-to-many link to its values.
 */
using FluentNHibernate.Mapping;
using Elberix.Flow.Client.Portal2.DAL.Entities;
using Elberix.Flow.Client.Portal2.DAL.NHibernateConfiguration;

namespace Elberix.Flow.Client.Portal2.DAL.Mappings
{
    public class TranslationMapping : ClassMap<Translation>
    {
        public TranslationMapping()
        {
            this.Cache.ReadWrite();

            // The Guid is generated by NHibernate and kept as a 36-character string, the
            // hyphenated Guid format, through StringBackedGuidUserType.
            Id(entity => entity.Id).Length(36).GeneratedBy.Guid().Unique().CustomType<StringBackedGuidUserType>();

            Map(x => x.TranslationKey).Length(10000).Not.Nullable();
            Map(x => x.NavigationItemTitle).Length(10000).Nullable();
            Map(x => x.NavigationItemId).Nullable();
            Map(x => x.PortletContainerTitle).Length(10000).Nullable();
            Map(x => x.PortletContainerId).Nullable();
            Map(x => x.PortletTitle).Length(10000).Nullable();
            Map(x => x.PortletId).Nullable();
            Map(x => x.OriginalValue).Length(10000).Nullable();
            // Maps the enum through its underlying int value.
            Map(x => x.TranslationType).CustomType<Enums.TranslationType>();
            // Saves and deletes cascade to the values, and values removed from the list are
            // deleted. TranslationValue rows hold the owner in TranslationId.
            HasMany(x => x.TranslationValues).Cascade.AllDeleteOrphan().KeyColumn("TranslationId");
        }
    }
}
