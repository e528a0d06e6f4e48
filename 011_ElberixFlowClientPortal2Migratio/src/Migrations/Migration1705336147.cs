/*
 * Migration that converts each "Scheduler" portlet's per-resource colors into general color rules.
 * For each resource color entry it builds an equality rule on the resource title column, so the
 * same coloring is expressed in ResourceColorRules. It then empties the old list.
 */
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Plugins.Scheduler;
using Newtonsoft.Json;
using System.Linq;
using Elberix.Flow.Client.Portal2.Plugins.Common;

namespace Elberix.Flow.Client.Portal2.MigrationEngine.Migrations
{
    public class Migration1705336147 : IMigration
    {
        private readonly IPortalUnitOfWork portalUnitOfWork;

        public int MigrationTimeStamp => 1705336147;

        public Migration1705336147(
            IPortalUnitOfWork portalUnitOfWork
            )
        {
            this.portalUnitOfWork = portalUnitOfWork;
        }

        public void Execute()
        {
            var portlets = portalUnitOfWork.PortletRepository.Get().Where(p => p.PortletType == "Scheduler");

            foreach (var portlet in portlets)
            {
                // A portlet without a stored configuration, or one that deserializes to null, is
                // skipped.
                if (portlet.Configuration == null) continue;
                var configuration = JsonConvert.DeserializeObject<SchedulerConfiguration>(portlet.Configuration);
                if (configuration == null) continue;
                var oldResourcesColor = configuration?.ResourcesColor;
                var oldResourcesKey = configuration?.ResourcesDataSource?.ResourceTitleColumnName;

                // ResourceColorRules is replaced on every configuration, so any rules already
                // present are dropped even when there is nothing to convert.
                configuration.ResourceColorRules = new();
                // Conversion needs both a non-empty color list and a title column name; otherwise
                // ResourcesColor is left as it is.
                if (oldResourcesColor != null && oldResourcesColor.Count > 0 && oldResourcesKey != null)
                {
                    foreach (var resource in oldResourcesColor)
                    {
                        // Example: title column "Room" and an entry with ResourceKey "A" give a
                        // rule with Field "Room", Operator Equal and Value "A", carrying the
                        // entry's color.
                        configuration.ResourceColorRules.Add(new ColorRule()
                        {
                            Color = resource.Color,
                            Field = oldResourcesKey,
                            Operator = (int)ColorRuleOperator.Equal,
                            Value = resource.ResourceKey,
                        });
                    }
                    configuration.ResourcesColor = new();
                }
                
                portlet.Configuration = JsonConvert.SerializeObject(configuration);
            }
        }
    }
}
