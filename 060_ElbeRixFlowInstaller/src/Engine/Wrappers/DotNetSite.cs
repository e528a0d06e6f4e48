using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using Microsoft.Web.Administration;

namespace ElbeRix.Flow.Installer.Engine.Wrappers
{
    /// <summary>
    /// Wrapper implementation of <see cref="ISite"/> over an IIS <see cref="Site"/> of <see cref="DotNetServerManager"/>.
    /// </summary>
    public class DotNetSite : ISite
    {
        private readonly Site site;

        public DotNetSite(Site site)
        {
            this.site = site;
        }

        public string Name() => site.Name;

        public void Stop() => site.Stop();

        public void Start() => site.Start();

        public SiteState State() => (SiteState)(int)site.State;

        public string ApplicationPoolName(string path) => site.Applications[path]?.ApplicationPoolName;

        /// <summary> The application's address by the site's first binding, e.g. http://localhost:80/My.Env.Server. </summary>
        public string ComposeAppUrl(string appName)
        {
            var binding = site.Bindings.First();
            var host = string.IsNullOrEmpty(binding.Host) ? "localhost" : binding.Host;
            return $"{binding.Protocol}://{host}:{binding.EndPoint.Port}/{appName}";
        }

        /// <summary> The folder of the application at the virtual path name ("/My.Env.Server"); null when the site has none. </summary>
        public string PhysicalPath(string name) => site.Applications[name]?.VirtualDirectories[0].PhysicalPath;

        public void RemoveApplication(string appName)
        {
            var application = site.Applications[appName];
            if (application != null) site.Applications.Remove(application);
        }

        public bool HasApplication(string appName) => site.Applications[appName] != null;

        /// <summary> Adds the application serverName ("/My.Env.Server") at serverPath, run by the pool appPoolName. </summary>
        public void CreateSite(string serverName, string serverPath, string appPoolName)
        {
            RemoveApplication(serverName);
            site.Applications.Add(serverName, serverPath).ApplicationPoolName = appPoolName;
        }

        public Tuple<string, string> ProtocolAndPort()
        {
            var binding = site.Bindings.First();
            return Tuple.Create(binding.Protocol, binding.EndPoint.Port.ToString());
        }

        /// <summary> The appSettings of the application's web.config. </summary>
        public Dictionary<string, string> GetSettings(string appName)
        {
            var webConfig = Path.Combine(PhysicalPath(appName) ?? "", "web.config");
            if (!File.Exists(webConfig)) return new Dictionary<string, string>();
            return XDocument.Load(webConfig).Root?.Element("appSettings")?.Elements("add")
                       .ToDictionary(a => (string)a.Attribute("key"), a => (string)a.Attribute("value"))
                   ?? new Dictionary<string, string>();
        }

        public Dictionary<string, string> WebConfiguration(string appName) => GetSettings(appName);

        /// <summary> The site's application by its name, with or without the leading slash. </summary>
        public Application GetApplication(string appName) => site.Applications["/" + appName.TrimStart('/')];
    }
}
