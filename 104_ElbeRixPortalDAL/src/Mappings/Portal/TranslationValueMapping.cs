/*
 * Maps TranslationValue: a required language, an optional text value and its translation.
 */
using FluentNHibernate.Mapping;
using ElbeRix.Portal.DAL.Entities.Portal;

namespace ElbeRix.Portal.DAL.Mappings.Portal
{
    public class TranslationValueMapping : ClassMap<TranslationValue>
    {
        public TranslationValueMapping()
        {
            Cache.ReadWrite();

            Id(x => x.Id).Unique();

            Map(x => x.Language)
                .Length(128)
                .Not.Nullable();

            Map(x => x.Value)
                .Length(10000)
                .Nullable();

            // Not.LazyLoad loads the Translation with each value instead of a proxy.
            References(x => x.Translation, "TranslationId").Not.LazyLoad();
        }
    }
}
