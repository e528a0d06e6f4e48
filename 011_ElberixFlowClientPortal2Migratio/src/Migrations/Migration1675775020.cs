/*
 * Migration that turns on InitializeLoad in the stored JSON configuration of each portlet whose
 * type is "Kpi". It deserializes the JSON into KpiConfiguration and serializes it back into the
 * same entity.
 */
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Plugins.Kpi;
using Newtonsoft.Json;
using System;
using System.Linq;

namespace Elberix.Flow.Client.Portal2.MigrationEngine.Migrations
{
    public class Migration1675775020 : IMigration
    {
        private readonly IPortalUnitOfWork portalUnitOfWork;

        public int MigrationTimeStamp => 1675775020;

        public Migration1675775020(
            IPortalUnitOfWork portalUnitOfWork
            ) {
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
        }

        public void Execute()
        {
           
            var kpis = portalUnitOfWork.PortletRepository.Get().Where(p => p.PortletType == "Kpi");

            foreach (var kpi in kpis)
            {
                // A Kpi portlet with null configuration is skipped; an unparsable configuration
                // makes this step throw.
                if (kpi.Configuration == null) continue;
                var configuration = JsonConvert.DeserializeObject<KpiConfiguration>(kpi.Configuration);
                // The JSON text "null" deserializes to null, so such a portlet is left unchanged.
                if (configuration == null) continue;
                configuration.InitializeLoad = true;
                // Assigning the property on the entity returned by the repository is the only
                // write, because this method makes no save call.
                kpi.Configuration = JsonConvert.SerializeObject(configuration);

            }
        }
    }
}
