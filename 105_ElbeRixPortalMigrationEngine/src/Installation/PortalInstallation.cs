using System;
using System.Collections.Generic;
using System.Linq;
using ElbeRix.Portal.DAL.Entities.Portal;
using ElbeRix.Portal.DAL.NHibernateConfiguration;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.Interfaces;
using NHibernate.Mapping;
using NHibernate.Tool.hbm2ddl;

namespace ElbeRix.Portal.MigrationEngine.Installation
{
    /// <summary>
    /// Installs the local portal database: on a database without the portal's tables, creates the tables
    /// of the portal's mappings and adds a portal whose stored version is the current version, so the
    /// migrations that follow start from it. An installed database is left as it is.
    /// </summary>
    public class PortalInstallation
    {
        private readonly PortalUnitOfWork portalUnitOfWork;
        private readonly IVersionService versionService;

        public PortalInstallation(PortalUnitOfWork portalUnitOfWork, IVersionService versionService)
        {
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException(nameof(portalUnitOfWork));
            this.versionService = versionService ?? throw new ArgumentNullException(nameof(versionService));
        }

        public void Install()
        {
            var installed = portalUnitOfWork.GetSession()
                .CreateSQLQuery("SELECT name FROM sqlite_master WHERE name = 'Portal' and type = 'table'").List<string>().Any();
            if (installed)
            {
                return;
            }

            // The tables are made in the unit of work's own transaction, which holds the database's
            // write lock.
            // The mappings mark each reference to a parent unique; the tables keep them plain, or a container
            // could hold one portlet only (a section one container, a tab one section).
            var configuration = NHibernateConfigurator.BuildPortalConfiguration();
            foreach (var column in configuration.ClassMappings.SelectMany(c => c.PropertyIterator).Where(p => p.Value is ManyToOne).SelectMany(p => p.ColumnIterator).OfType<Column>())
            {
                column.Unique = false;
            }
            var statements = new List<string>();
            new SchemaExport(configuration).Execute(statements.Add, false, false);
            foreach (var statement in statements)
            {
                portalUnitOfWork.GetSession().CreateSQLQuery(statement).ExecuteUpdate();
            }

            var portal = new DAL.Entities.Portal.Portal
            {
                Code = Guid.NewGuid(),
                Title = "Portal",
                Tabs = new List<Tab>(),
                Properties = new List<PortalProperty>
                {
                    new PortalProperty { PropertyKey = "Version", PropertyValue = versionService.CurrentVersion.ToString() }
                }
            };
            portalUnitOfWork.PortalRepository.Save(portal);
            portalUnitOfWork.Commit();
        }
    }
}
