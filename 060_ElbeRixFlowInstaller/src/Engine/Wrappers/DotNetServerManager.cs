using Microsoft.Web.Administration;
using ElbeRix.Framework.Diagnostic.Log;
using ElbeRix.Framework.WinForms.Wrappers;
using ElbeRix.Flow.Installer.Helpers;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Threading.Tasks;
using System.Windows.Forms;
using ApplicationPool = Microsoft.Web.Administration.ApplicationPool;

namespace ElbeRix.Flow.Installer.Engine.Wrappers
{
    /// <summary>
    /// Wrapper implemenation of <see cref="IServerManager"/> using .NET Framework 4.8 <see cref="ServerManager"/>
    /// </summary>
    public class DotNetServerManager : IServerManager, IDisposable
    {
        private ServerManager serverManager { get; set; }

        /// <summary>
        /// Contains the list of all sites to get the internal site weather questioned by the internal procedure
        /// </summary>
        private IList<ISite> sites { get; set; }

        public DotNetServerManager()
        {
            serverManager = new();
            ReloadSites();
        }

        /// <summary>
        /// Refreshes the internal sites status. Use this method when we need to refresh the site collection,
        /// such as after manually updating the site bindings.
        /// </summary>
        private void ReloadSites()
        {
            sites = new List<ISite>();
            for (var i = 0; i < serverManager.Sites.Count; i++)
            {
                sites.Add(new DotNetSite(serverManager.Sites[i]));
            }
        }

        public void SetAnonymousAuthentication(string site, string page)
        {
            // The section path is built as site + "/" + page. An empty userName makes anonymous
            // requests run as the pool identity.
            var authenticationSection = serverManager.GetApplicationHostConfiguration().GetSection("system.webServer/security/authentication/anonymousAuthentication", site + "/" + page);
            authenticationSection["enabled"] = true;
            authenticationSection["userName"] = string.Empty;
        }

        /// <summary>
        /// Retries a commit that fails with FileLoadException, waiting 1, 2, 3 and 4 seconds, for
        /// five attempts in all. Other exceptions propagate out of this method.
        /// </summary>
        public bool CommitChanges(MessageBoxWrapper messageBoxWrapper)
        {
            bool isCommited = false;
            int waitTimeInSeconds = 1;

            while (!isCommited)
            {
                try
                {
                    serverManager.CommitChanges();
                    isCommited = true;
                }
                catch (System.IO.FileLoadException)
                {
                    if (waitTimeInSeconds < 5)
                    {
                        Thread.Sleep(waitTimeInSeconds * 1000);
                        waitTimeInSeconds++;
                    }
                    else
                    {
                        break;
                    }
                }
            }
            if (!isCommited)
            {
                messageBoxWrapper.Show(null, "Applicationhost.config file of the IIS server is locked for editing. Please ensure it is not open in any text editors or locked by any other proccess", "Changes not commited", MessageBoxButtons.OK, MessageBoxIcon.Error);
                // After a failed commit a new ServerManager replaces the old one, so pending
                // changes are dropped and the old instance is not disposed.
                serverManager = new ServerManager();
            }
            // Site wrappers are rebuilt from the current manager after every attempt so they never
            // refer to stale objects.
            ReloadSites(); // fresh objects from the wmi
            return isCommited;
        }

        /// <inheritdoc/>
        /// In order to use Microsoft InternetInformation Server (IIS), Web Site Creation packet must be installed on the Computer.
        public string GetAppNameUser(string applicationPoolName)
        {
            var appPool = serverManager.ApplicationPools[applicationPoolName];

            // Identities other than a specific user are reported as the virtual pool account "IIS
            // AppPool\<name>".
            switch (appPool.ProcessModel.IdentityType)
            {
                case ProcessModelIdentityType.ApplicationPoolIdentity:
                    return "IIS AppPool\\" + appPool.Name;

                case ProcessModelIdentityType.SpecificUser:
                    return appPool.ProcessModel.UserName;

                default:
                    return "IIS AppPool\\" + appPool.Name;
            }
        }

        /// <inheritdoc/>
        /// In order to use Microsoft InternetInformation Server (IIS), Web Site Creation packet must be installed on the Computer.
        public string GenerateAppPoolName(string appPoolName)
        {
            // Names longer than 60 characters are cut to 60 and given a counter suffix, one more
            // than the pools whose first 60 characters match. For example, with two such pools the
            // result ends in "3".
            if (appPoolName.Length <= 60)
            {
                return appPoolName;
            }

            appPoolName = appPoolName.Substring(0, 60);
            // Existing pools of 60 characters or fewer are compared whole.
            var count = serverManager.ApplicationPools.Count(p => (p.Name.Length <= 60 ? p.Name : p.Name.Substring(0, 60)) == appPoolName);

            return $"{appPoolName}{count + 1}";
        }

        /// <inheritdoc/>
        /// In order to use Microsoft InternetInformation Server (IIS), Web Site Creation packet must be installed on the Computer.
        public string AddApplicationPool(string applicationPoolName)
        {
            applicationPoolName = GenerateAppPoolName(applicationPoolName);

            // An existing pool with the same name is reused and reconfigured rather than added
            // twice.
            var pool = IsApplicationPoolNameInUse(applicationPoolName) ? serverManager.ApplicationPools[applicationPoolName] : serverManager.ApplicationPools.Add(applicationPoolName);
            pool.Enable32BitAppOnWin64 = true;
            pool.AutoStart = true;
            pool.ManagedRuntimeVersion = "v4.0";
            pool.ProcessModel.LoadUserProfile = true;

            return pool.Name;
        }

        /// <inheritdoc/>
        public Microsoft.Web.Administration.ApplicationPool GetAppPool(string applicationPoolName)
        {
            return serverManager.ApplicationPools.First(a => a.Name.Equals(applicationPoolName, StringComparison.OrdinalIgnoreCase));
        }

        /// <inheritdoc/>
        /// In order to use Microsoft InternetInformation Server (IIS), Web Site Creation packet must be installed on the Computer.
        async Task IServerManager.StopAppPool(string applicationPoolName)
        {
            var appPool = serverManager.ApplicationPools[applicationPoolName];

            // Stop is requested only while the pool is not already stopped; the helper repeats
            // until the state reads Stopped.
            await ActionHelper.WaitUntilDone(
                () =>
                {
                    if (appPool.State != ObjectState.Stopped)
                        appPool.Stop();
                },
                () => appPool.State == ObjectState.Stopped,
                "Stop '" + appPool.Name + "' application pool"
                );
        }

        /// <inheritdoc/>
        /// In order to use Microsoft InternetInformation Server (IIS), Web Site Creation packet must be installed on the Computer.
        public void RemoveAppPool(string applicationPoolName)
        {
            var oldDefaultPool = serverManager.ApplicationPools[applicationPoolName];
            serverManager.ApplicationPools.Remove(oldDefaultPool);
        }

        /// <inheritdoc/>
        /// In order to use Microsoft InternetInformation Server (IIS), Web Site Creation packet must be installed on the Computer.
        public void Recycle(string applicationPoolName)
        {
            serverManager.ApplicationPools[applicationPoolName].Recycle();
        }

        /// <inheritdoc/>
        /// In order to use Microsoft InternetInformation Server (IIS), Web Site Creation packet must be installed on the Computer.
        public IList<ISite> Sites()
        {
            return sites;
        }

        /// <inheritdoc/>
        /// In order to use Microsoft InternetInformation Server (IIS), Web Site Creation packet must be installed on the Computer.
        public void AddSite(string siteName, string standardPath, int port)
        {
            serverManager.Sites.Add(siteName, standardPath, port);
            // The wrapper list is kept in step with the manager so that Site() finds the new site
            // without a reload.
            sites.Add(new DotNetSite(serverManager.Sites[siteName]));
        }

        /// <inheritdoc/>
        /// In order to use Microsoft InternetInformation Server (IIS), Web Site Creation packet must be installed on the Computer.
        public void RemoveSite(string siteName)
        {
            var site = serverManager
                .Sites
                .FirstOrDefault(x => x.Name.Equals(siteName, StringComparison.OrdinalIgnoreCase))
                ?? throw new ArgumentException("Unknown site: " + siteName);

            serverManager.Sites.Remove(site);
            // The wrapper is looked up after the IIS site has been removed and throws if it is not
            // in the cached list.
            sites.Remove(GetDotNetSite(siteName));
        }

        /// <inheritdoc/>
        /// In order to use Microsoft InternetInformation Server (IIS), Web Site Creation packet must be installed on the Computer.
        public bool IsPortUsed(int port)
        {
            // Bindings without an endpoint are skipped.
            return serverManager.Sites.Any(s => s.Bindings.Any(b => b.EndPoint?.Port == port));
        }

        public void Dispose()
        {
            serverManager?.Dispose();
        }

        public ISite Site(string siteName) => GetDotNetSite(siteName);

        private DotNetSite GetDotNetSite(string siteName)
        {
            // Site names are compared ignoring case; an unknown name throws ArgumentException
            // instead of returning null.
            return (DotNetSite)(sites.FirstOrDefault(x => x.Name().Equals(siteName, StringComparison.OrdinalIgnoreCase))
                ?? throw new ArgumentException("Unknown internal sitename: " + siteName));
        }

        /// <inheritdoc/>
        public bool IsApplicationPoolNameInUse(string applicationPoolName)
        {
            return serverManager.ApplicationPools.Select(x => x.Name).ToList().Any(a => a.Equals(applicationPoolName, StringComparison.OrdinalIgnoreCase));
        }

        /// <inheritdoc/>
        public void StartAppPool(string applicationPoolName)
        {
            var pool = serverManager.ApplicationPools[applicationPoolName];
            // A pool name that is not found is ignored.
            pool?.Start();
        }

        /// <inheritdoc/>
        public void SetApplicationWasmMimeType(INcLogger logger)
        {

            try
            {
                var staticContentConfigurationSection = serverManager.GetApplicationHostConfiguration().GetSection("system.webServer/staticContent");
                var configurationElementCollection = staticContentConfigurationSection.GetCollection();
                var wasmElement = configurationElementCollection.CreateElement("mimeMap");
                wasmElement["fileExtension"] = ".wasm";
                wasmElement["mimeType"] = "application/wasm";
                // Adding a duplicate .wasm mapping raises COMException, which is only logged, so
                // calling this again does not throw. Nothing is saved until CommitChanges.
                configurationElementCollection.Add(wasmElement);
            }
            catch (COMException)
            {
                logger.LogError("Cannot add WASM mime type to IIS or it's already added. ");
            }
        }
    }
}
