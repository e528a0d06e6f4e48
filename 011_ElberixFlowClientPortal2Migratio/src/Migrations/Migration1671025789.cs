/*
 * Adds the portal property IsLocalTimeConversionEnabled with the value true, but only when no
 * property with that key exists yet. The new row goes through the repository's Add rather than raw
 * SQL. Because of the existence check, running it again adds no duplicate.
 */
using System;
using System.Linq;
using Elberix.Flow.Client.Portal2.DAL.Entities;
using Elberix.Flow.Client.Portal2.DAL.Repositories;
using Elberix.Flow.Client.Portal2.Plugins.Interfaces;
using Elberix.Flow.Client.Portal2.Services;

namespace Elberix.Flow.Client.Portal2.MigrationEngine.Migrations
{
    public class Migration1671025789 : IMigration
    {
        private readonly IPortalUnitOfWork portalUnitOfWork;

        public int MigrationTimeStamp => 1671025789;

        public Migration1671025789(IPortalUnitOfWork portalUnitOfWork)
        {
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
        }

        public void Execute()
        {
            // FirstOrDefault returns null when no row has this key, and that null is what the next
            // check tests.
            PortalProperty isLocalTimeConversionEnabledExists = this.portalUnitOfWork.PortalPropertyRepository.Get().Where(x => x.PropertyKey == "IsLocalTimeConversionEnabled").FirstOrDefault();

            if (isLocalTimeConversionEnabledExists == null)
            {
                // The value is stored as the text "true", in lower case.
                PortalProperty newPortalProperty = new()
                {
                    PropertyKey = "IsLocalTimeConversionEnabled",
                    PropertyValue = "true",
                };

                this.portalUnitOfWork.PortalPropertyRepository.Add(newPortalProperty);
            }
        }
    }
}
