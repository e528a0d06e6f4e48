/*
 * Gives the chart plugin repositories for charts, axes and series, all built on the portal's
 * NHibernate session. The constructor adopts that session and opens a read-committed transaction
 * only when none is active, so it joins any transaction already running on the session. Each
 * repository is created on first access and then reused.
 */
using System.Data;
using ElbeRix.Portal.DAL.NHibernateConfiguration;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.PortletPlugin.Chart.DAL.Entities;

namespace ElbeRix.Portal.PortletPlugin.Chart.DAL.Repositories
{
    public class ChartUnitOfWork : UnitOfWorkBase
    {
        private RepositoryBase<Entities.Chart> chartsRepository;

        private RepositoryBase<Axis> axisRepository;

        private RepositoryBase<Serie> seriesRepository;

        public ChartUnitOfWork(PortalSession portalSession)
        {
            // The inherited session field must be set here, before any repository property reads
            // it.
            session = portalSession.Session;
            // Checking IsActive avoids starting a second transaction on a session that already has
            // one open.
            if (!session.Transaction.IsActive)
                session.BeginTransaction(IsolationLevel.ReadCommitted);
        }

        public RepositoryBase<Entities.Chart> ChartsRepository
        {
            get
            {
                if (chartsRepository == null)
                {
                    chartsRepository = new RepositoryBase<Entities.Chart>(session);
                }
                return chartsRepository;
            }
        }

        public RepositoryBase<Serie> SeriesRepository
        {
            get
            {
                if (seriesRepository == null)
                {
                    seriesRepository = new RepositoryBase<Serie>(session);
                }
                return seriesRepository;
            }
        }

        public RepositoryBase<Axis> AxisRepository
        {
            get
            {
                if (axisRepository == null)
                {
                    axisRepository = new RepositoryBase<Axis>(session);
                }
                return axisRepository;
            }
        }
    }
}
