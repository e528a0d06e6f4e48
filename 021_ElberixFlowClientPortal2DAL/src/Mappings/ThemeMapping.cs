/*
 * Maps themes to the Theme table as a name, a set of colour and text columns and a base flag,
 * cached read-write.
 */
namespace Elberix.Flow.Client.Portal2.DAL.Mappings;

using Entities;
using FluentNHibernate.Mapping;

public class ThemeMapping : ClassMap<Theme>
{
    public ThemeMapping()
    {
        Cache.ReadWrite();
        Table("Theme");
        Id(x => x.Id).Unique();
        Map(x => x.Name);
        Map(x => x.PrimaryColor);
        Map(x => x.SecondaryColor);
        Map(x => x.Text);
        Map(x => x.PrimaryText);
        Map(x => x.SecondaryText);
        Map(x => x.Background);
        Map(x => x.DashboardBackground);
        Map(x => x.IsBase);
    }
}
