/*
 * Runs a SQL statement through the session of the SQL Server unit of work and optionally flushes
 * the unit of work afterward.
 */
using System;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.Interfaces;

namespace ElbeRix.Portal.Services
{
    public class ExecuteRawSqlServerService : IExecuteRawSqlServerService
    {
        private readonly PortalSqlServerUnitOfWork portalUnitOfWork;

        public ExecuteRawSqlServerService(PortalSqlServerUnitOfWork portalUnitOfWork)
        {
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
        }

        public void Execute(string sql, bool useFlush = false)
        {
            // The statement runs at once, and the flush happens only when the caller asks for it.
            portalUnitOfWork.GetSession().CreateSQLQuery(sql).ExecuteUpdate();
            if (useFlush)
            {
                portalUnitOfWork.Flush();
            }
        }
    }
}
