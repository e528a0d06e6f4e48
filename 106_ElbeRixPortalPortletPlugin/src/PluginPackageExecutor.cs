/*
 * Installs plug-in packages that have not been installed yet. The constructor receives the
 * packages, the plug-in service and the unit of work, and rejects null for each one. Install asks
 * the service whether each package's code already exists.
 */
using System;
using System.Collections.Generic;
using ElbeRix.Portal.DAL.Repositories;
using ElbeRix.Portal.Interfaces;
using ElbeRix.Portal.Services;

namespace ElbeRix.Portal.PortletPlugin
{
    public class PluginPackageExecutor : IPluginPackageExecutor
    {
        private readonly IEnumerable<IPluginPackage> pluginPackages;
        private readonly IPluginService pluginService;
        private readonly PortalUnitOfWork portalUnitOfWork;

        public PluginPackageExecutor(IEnumerable<IPluginPackage> pluginPackages, IPluginService pluginService,
            PortalUnitOfWork portalUnitOfWork)
        {
            if (pluginPackages == null)
                throw new ArgumentNullException("pluginPackages");
            if (pluginService == null)
                throw new ArgumentNullException("pluginService");
            this.pluginPackages = pluginPackages;
            this.pluginService = pluginService;
            this.portalUnitOfWork = portalUnitOfWork ?? throw new ArgumentNullException("portalUnitOfWork");
        }

        public void Install()
        {
            foreach (IPluginPackage pluginPackage in this.pluginPackages)
            {
                // The check runs for each package just before its install, so any package whose
                // code is already known is skipped. Every call to Install walks the sequence
                // again, and an exception from one package stops the packages after it.
                if (!this.pluginService.Exists(pluginPackage.Code))
                    pluginPackage.Install();
            }
        }
    }
}
