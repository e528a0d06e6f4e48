/*
 * Exposes the portal through NServiceKit verbs, each handler chosen by request type and handing
 * its work to an injected service, with AutoMapper converting between view models and DTOs. The
 * editor read loads one tab in full, while the other tabs keep the shallow form mapped from the
 * base DTO. The viewer read passes the inherited User and Roles. Installation and migration run
 * their executors directly, and parameterization hands a text and the web session to the query
 * parametrization service.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using AutoMapper;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Api;
using ElbeRix.Flow.Client.Web.DataAccessLayer.Interfaces;
using ElbeRix.Portal.DTO;
using ElbeRix.Portal.MigrationEngine.Installation;
using ElbeRix.Portal.MigrationEngine.Migration;
using ElbeRix.Portal.Services;
using ElbeRix.Portal.Services.Portal;
using ElbeRix.Portal.Services.Query;
using ElbeRix.Portal.Services.Query.QueryBuilders;
using ElbeRix.Portal.Web.Helpers;
using ElbeRix.Portal.Web.Models;
using ElbeRix.Portal.Web.Requests;
using ElbeRix.Flow.Connector.Database;

namespace ElbeRix.Portal.Web.Services
{
    /// <summary>
    /// The portal itself: read for editing (one tab loaded) and for viewing (the user's tabs), updated, installed,
    /// migrated, and the parameterization of a query text with the user's values.
    /// </summary>
    public class PortalStackService : BaseService
    {
        private readonly IPortalService portalService;
        private readonly IHierarchicalEntityService<TabDto> tabHierarchicalEntityService;
        private readonly IInstallationExecutor installationExecutor;
        private readonly IMigrationExecutor migrationExecutor;
        private readonly IQueryParametrizationService queryParametrizationService;

        /// <summary>
        /// Each service is required; a null one throws ArgumentNullException.
        /// </summary>
        public PortalStackService(IPortalService portalService, IHierarchicalEntityService<TabDto> tabHierarchicalEntityService,
            IInstallationExecutor installationExecutor, IMigrationExecutor migrationExecutor,
            IQueryParametrizationService queryParametrizationService, ICacheDataProvider cacheDataProvider)
            : base(cacheDataProvider)
        {
            this.portalService = portalService ?? throw new ArgumentNullException("portalService");
            this.tabHierarchicalEntityService = tabHierarchicalEntityService ?? throw new ArgumentNullException("tabHierarchicalEntityService");
            this.installationExecutor = installationExecutor ?? throw new ArgumentNullException("installationExecutor");
            this.migrationExecutor = migrationExecutor ?? throw new ArgumentNullException("migrationExecutor");
            this.queryParametrizationService = queryParametrizationService ?? throw new ArgumentNullException("queryParametrizationService");
        }

        /// <summary>The portal with the requested tab (the first when none is named) in full and marked loaded.</summary>
        [NcAuthorize]
        public PortalViewModel Post(PortalRequest request)
        {
            var result = Mapper.Map<PortalViewModel>(portalService.Get<PortalBaseDto>());
            // FindIndex gives -1 when no tab has the requested id, and Math.Max then picks the
            // first tab. With tab ids 5, 7, 9, TabId 7 gives index 1 and TabId 42 gives index 0.
            var index = result.Tabs.ToList().FindIndex(x => x.Id == request.TabId);
            // With no tabs the index is never used, so nothing is loaded and the portal is
            // returned as mapped.
            if (result.Tabs.Count > 0)
            {
                index = Math.Max(index, 0);
                // Only this tab is replaced; the others keep their shallow mapping and IsLoaded
                // unset.
                result.Tabs[index] = Mapper.Map<TabViewModel>(tabHierarchicalEntityService.Get(result.Tabs[index].Id));
                result.Tabs[index].IsLoaded = true;
            }
            return result;
        }

        /// <summary>The portal as the user sees it: the tabs of the user's roles.</summary>
        public PortalViewerViewModel Post(PortalViewerRequest request)
        {
            return Mapper.Map<PortalViewerViewModel>(portalService.GetPortalForView(User, Roles));
        }

        [NcAuthorize]
        public void Post(PortalViewModel portalViewModel)
        {
            portalService.Add(Mapper.Map<PortalDto>(portalViewModel));
        }

        [NcAuthorize]
        public void Put(PortalViewModel portalViewModel)
        {
            // The id to update comes from the view model itself.
            portalService.Update(portalViewModel.Id, Mapper.Map<PortalDto>(portalViewModel));
        }

        public bool Get(IsAliveRequest request)
        {
            return true;
        }

        public bool Post(InstallationRequest request)
        {
            installationExecutor.Execute();
            // Checked after installation has run, so the caller learns whether a portal now
            // exists; if Execute throws, no answer is given.
            return portalService.Exists();
        }

        public void Post(MigrationRequest request)
        {
            migrationExecutor.Execute();
        }

        public string Post(ParameterizationViewModel request)
        {
            // The parameter list is always built for SqlServer; nothing in the request chooses
            // another database type.
            return queryParametrizationService.Parametrize(request.String, WebSession, new ParameterListBuilder(DatabaseType.SqlServer));
        }
    }
}
