/*
 * Reports the portal version this code expects and checks it against the values stored in portal
 * properties.
 */
using System;
using System.Linq;
using ElbeRix.Portal.DAL.Entities.Portal;
using ElbeRix.Portal.DAL.Repositories;

namespace ElbeRix.Portal.Services
{
    public class SqlServerVersionService : ISqlServerVersionService
    {

        private readonly PortalSqlServerUnitOfWork portalUnitOfWork;

        public SqlServerVersionService(PortalSqlServerUnitOfWork portalUnitOfWork)
        {
            if (portalUnitOfWork == null)
            {
                throw new ArgumentNullException("portalUnitOfWork");
            }
            this.portalUnitOfWork = portalUnitOfWork;
        }

        public Version CurrentVersion
        {
            get
            {
                return new Version(6, 3, 0, 3);
            }
        }

        public bool IsPortalUpToDate()
        {
            // Returns true if at least one portal property of any name holds that exact string; a
            // stored value of "6.3" would not match.
            return portalUnitOfWork.PortalPropertyRepository.Get().Count(x => x.PropertyValue == CurrentVersion.ToString()) > 0;
        }
    }
}
