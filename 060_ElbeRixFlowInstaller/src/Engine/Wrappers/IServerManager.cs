/*
 * Declares a disposable wrapper for IIS administration through Microsoft.Web.Administration,
 * covering application pools, sites, port checks and a wasm mime type. Stopping a pool can be
 * awaited, while starting, recycling and removing one are synchronous calls. CommitChanges takes a
 * message box wrapper and returns a bool.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Microsoft.Web.Administration;
using ElbeRix.Framework.Diagnostic.Log;
using ElbeRix.Framework.WinForms.Wrappers;

namespace ElbeRix.Flow.Installer.Engine.Wrappers
{
    public interface IServerManager : IDisposable
    {
        void SetAnonymousAuthentication(string site, string page);
        string AddApplicationPool(string applicationPoolName);
        bool CommitChanges(MessageBoxWrapper messageBoxWrapper);
        string GetAppNameUser(string applicationPoolName);
        Task StopAppPool(string applicationPoolName);
        void RemoveAppPool(string applicationPoolName);
        void StartAppPool(string applicationPoolName);
        void Recycle(string applicationPoolName);
        IList<ISite> Sites();
        ISite Site(string siteName);
        void AddSite(string siteName, string standardPath, int port);
        void RemoveSite(string siteName);
        bool IsPortUsed(int port);
        bool IsApplicationPoolNameInUse(string applicationPoolName);
        void SetApplicationWasmMimeType(INcLogger logger);
        /// <summary>
        /// Exposes the ApplicationPool type that IComponentHandler.ApplyBitConfiguration takes.
        /// </summary>
        ApplicationPool GetAppPool(string applicationPoolName);
    }
}
