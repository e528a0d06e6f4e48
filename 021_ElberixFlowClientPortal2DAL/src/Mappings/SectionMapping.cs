/*
 * Maps Section to the Section table with a read-write second-level cache, storing Code through the
 * custom StringBackedGuidUserType.
 */
namespace Elberix.Flow.Client.Portal2.DAL.Mappings
{
	using global::Elberix.Flow.Client.Portal2.DAL.Entities;
	using global::FluentNHibernate.Mapping;
	using Elberix.Flow.Client.Portal2.DAL.NHibernateConfiguration;

	public class SectionMapping : ClassMap<Section>
	{
		public SectionMapping()
		{
			Cache.ReadWrite();
			Table("Section");

			// Id maps to Section.Id
			Id(x => x.Id).Unique();

			Map(x => x.Code).CustomType<StringBackedGuidUserType>();
			Map(x => x.Title).Length(256).Not.Nullable();
			Map(x => x.OrderId);

			// Containers link by SectionId; deleting a section, or removing a container from the
			// list, deletes that container row.
			HasMany(x => x.PortletContainers)
				.Cascade.AllDeleteOrphan()
				.KeyColumn("SectionId");
		}
	}
}
