/*
 * Maps Translation: its required code, optional parent code, context and original text, a
 * translation type, and per-language values keyed by TranslationId.
 */
using FluentNHibernate.Mapping;
using ElbeRix.Portal.DAL.Entities.Portal;
using ElbeRix.Portal.DAL.Enums;

namespace ElbeRix.Portal.DAL.Mappings.Portal
{
    public class TranslationMapping : ClassMap<Translation>
    {       
        public TranslationMapping()
        {
            // Read-write second-level caching, used only where the session factory has a cache
            // provider.
            Cache.ReadWrite();

            Id(x => x.Id).Unique();

            Map(x => x.Code)
                .Length(256)
                .Not.Nullable();

            Map(x => x.ParentCode)
                .Length(256)
                .Nullable();

            Map(x => x.Context)
                .Length(10000)
                .Nullable();

            Map(x => x.OriginalValue)
                .Length(10000)
                .Nullable();

            Map(x => x.TranslationType).CustomType<TranslationType>();

            // Values are saved and deleted with their translation.
            HasMany(x => x.TranslationValues)
                .Cascade.AllDeleteOrphan()
                .KeyColumn("TranslationId");
        }
    }
}
