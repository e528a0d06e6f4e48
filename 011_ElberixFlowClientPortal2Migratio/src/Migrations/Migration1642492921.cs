/*
 * Fills in a missing operator on Filter portlets. For each portlet of type "Filter", every filter
 * in every group whose Operator is null is set to "1", and the configuration is then serialized
 * back onto the portlet. A filter that already has an operator is left unchanged.
 */
namespace Elberix.Flow.Client.Portal2.MigrationEngine.Migrations
{
    using System;
    using System.Linq;
    using DAL.Repositories;
    using Misc.NcJsonConverter;
    using Plugins.Filter;
    using Plugins.Interfaces;
    using Plugins.PluginConfiguration.Filter;

    public class Migration1642492921 : IMigration
    {
        private readonly IPortalUnitOfWork portalUnitOfWork;
        private readonly INcJsonConverter converter;

        public int MigrationTimeStamp => 1642492921;

        public Migration1642492921(IPortalUnitOfWork portalUnitOfWork, INcJsonConverter converter)
        {
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
            this.converter = converter ?? throw new ArgumentNullException(nameof(converter));
        }

        public void Execute()
        {
            // Only portlets whose type is exactly "Filter" are touched.
            foreach (DAL.Entities.Portlet portlet in this.portalUnitOfWork.PortletRepository.Get().Where(p => p.PortletType == "Filter"))
            {
                var configuration = this.converter.DeserializeObject<FilterConfiguration>(portlet.Configuration);

                // The loop walks every group and every filter in it, so nested filters are handled
                // however many groups a portlet has.
                foreach (FilterGroup filterGroup in configuration.Groups)
                {
                    foreach (Filter filter in filterGroup.Filters)
                    {
                        // Only a null operator is replaced. Any existing value, including an empty
                        // string, is kept.
                        if (filter.Operator == null)
                        {
                            filter.Operator = "1";
                        }
                    }
                }

                // Each Filter portlet's configuration is rewritten, including portlets where no
                // filter needed a change.
                portlet.Configuration = this.converter.SerializeObject(configuration);
            }
        }
    }
}
