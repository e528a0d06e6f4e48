/*
 * Holds the unit of work, the id mapper and the data updaters that derived import services assign
 * in their constructors. UpdateData runs every updater in sequence, and Complete and Rollback
 * commit or discard the pending changes of that unit of work.
 */
using ElbeRix.Portal.DAL.Repositories;
using System.Collections.Generic;

namespace ElbeRix.Portal.Services.ImportExport
{
    public abstract class PortalElementImportExportService
    {
        protected IPortalUnitOfWork PortalUnitOfWork;
        protected ImportObjectsMapper ImportObjectsMapper;
        protected IEnumerable<IPortalElementImportDataUpdater> PortalElementImportDataUpdaters;

        public void UpdateData()
        {
           foreach (var importDataUpdater in PortalElementImportDataUpdaters)
            {
                importDataUpdater.Update();
            }
        }

        public void Complete()
        {
            PortalUnitOfWork.Commit();
        }

        public void Rollback()
        {
            PortalUnitOfWork.Rollback();
        }
    }
}
