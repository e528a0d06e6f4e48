/*
 * Maps EnvironmentLanguages with a composite identity of EnvironmentId and LanguageCode. These are
 * the rows that Environments.Languages collects through its EnvironmentId key column.
 */
using FluentNHibernate.Mapping;
using ElbeRix.Portal.DAL.Entities.Flow;

namespace ElbeRix.Portal.DAL.Mappings.Flow
{
    public class LanguageMapping : ClassMap<EnvironmentLanguages>
    {
        public LanguageMapping()
        {
            CompositeId()
                .KeyProperty(x => x.EnvironmentId, "EnvironmentId")
                .KeyProperty(x => x.LanguageCode, "LanguageCode");
                
            Map(x => x.EnvironmentId);
            Map(x => x.LanguageCode);

        }
    }
}
