/*
 * Maps TranslationValue with a read-write cache, a unique Id, a required Language of up to 128
 * characters and an optional Value.
 */
using FluentNHibernate.Mapping;
using Elberix.Flow.Client.Portal2.DAL.Entities;


namespace Elberix.Flow.Client.Portal2.DAL.Mappings
{
    public class TranslationValueMapping : ClassMap<TranslationValue>
    {
        public TranslationValueMapping()
        {
            this.Cache.ReadWrite();

            Id(x => x.Id).Unique();

            Map(x => x.Language).Length(128).Not.Nullable();
            Map(x => x.Value).Length(10000).Nullable();
        }
    }
}
