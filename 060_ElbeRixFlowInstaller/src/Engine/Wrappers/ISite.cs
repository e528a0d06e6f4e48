/*
 * Declares a wrapper over one IIS site: starting and stopping it, reading its state, and managing
 * the applications under it by name. For each application it can return settings and web
 * configuration as string dictionaries, or the Application itself.
 */
using System;
using System.Collections.Generic;
using Microsoft.Web.Administration;

namespace ElbeRix.Flow.Installer.Engine.Wrappers
{
    public interface ISite
    {
        string Name();
        void Stop();
        void Start();
        string ApplicationPoolName(string path);
        string ComposeAppUrl(string appName);
        string PhysicalPath(string name);
        void RemoveApplication(string appName);
        bool HasApplication(string appName);
        SiteState State();
        void CreateSite(string serverName, string serverPath, string appPoolName);
        Tuple<string, string> ProtocolAndPort();
        Dictionary<string, string> GetSettings(string appName);
        Dictionary<string, string> WebConfiguration(string appName);
        Application GetApplication(string appName);
    }
}
