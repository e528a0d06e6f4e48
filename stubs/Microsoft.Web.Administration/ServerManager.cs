// Stand-in for Microsoft.Web.Administration (IIS's configuration API; no IIS and no package here):
// the members the installer (060) calls. Sites, applications, bindings and application pools live in
// memory and CommitChanges writes them to an XML file (the applicationHost.config of this stand-in):
// the environment variable IIS_APPLICATIONHOST_CONFIG names it, else
// <local application data>/IIS/applicationHost.xml. A new ServerManager reads that file.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Xml.Linq;

namespace Microsoft.Web.Administration
{
    public enum ObjectState { Starting, Started, Stopping, Stopped, Unknown }
    public enum ProcessModelIdentityType { LocalSystem, LocalService, NetworkService, SpecificUser, ApplicationPoolIdentity }
    public enum StartMode { OnDemand, AlwaysRunning }

    public class ServerManager : IDisposable
    {
        public static string ConfigPath => Environment.GetEnvironmentVariable("IIS_APPLICATIONHOST_CONFIG")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "IIS", "applicationHost.xml");

        public SiteCollection Sites { get; } = new SiteCollection();
        public ApplicationPoolCollection ApplicationPools { get; } = new ApplicationPoolCollection();
        private readonly Configuration hostConfiguration = new Configuration();

        public ServerManager()
        {
            // An attribute that is not in the file makes the cast or Enum.Parse throw here; the
            // real ServerManager reads applicationHost.config against its schema, which fills in
            // default values.
            if (!File.Exists(ConfigPath)) return;
            var root = XElement.Load(ConfigPath);
            foreach (var p in root.Elements("pool"))
            {
                var pool = ApplicationPools.Add((string)p.Attribute("name"));
                pool.State = (ObjectState)Enum.Parse(typeof(ObjectState), (string)p.Attribute("state"));
                pool.ManagedRuntimeVersion = (string)p.Attribute("runtime");
                pool.Enable32BitAppOnWin64 = (bool)p.Attribute("enable32Bit");
                pool.AutoStart = (bool)p.Attribute("autoStart");
                pool.StartMode = (StartMode)Enum.Parse(typeof(StartMode), (string)p.Attribute("startMode"));
            }
            foreach (var s in root.Elements("site"))
            {
                var site = new Site { Name = (string)s.Attribute("name"), Id = (long)s.Attribute("id"), State = (ObjectState)Enum.Parse(typeof(ObjectState), (string)s.Attribute("state")) };
                foreach (var b in s.Elements("binding"))
                    site.Bindings.Add(new Binding((string)b.Attribute("protocol"), (string)b.Attribute("information")));
                foreach (var a in s.Elements("application"))
                {
                    var app = site.Applications.Add((string)a.Attribute("path"), (string)a.Attribute("physicalPath"));
                    app.ApplicationPoolName = (string)a.Attribute("pool");
                    foreach (var at in a.Elements("attribute")) app.SetAttributeValue((string)at.Attribute("name"), (string)at.Attribute("value"));
                }
                Sites.Items.Add(site);
            }
        }

        public Configuration GetApplicationHostConfiguration() => hostConfiguration;

        public void CommitChanges()
        {
            Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(ConfigPath)));
            // Only the pool and site values written here reach the next ServerManager, so process
            // model and recycling settings and any virtual directory after the first are lost; the
            // real CommitChanges writes every changed setting to applicationHost.config.
            new XElement("applicationHost",
                ApplicationPools.Select(p => new XElement("pool", new XAttribute("name", p.Name), new XAttribute("state", p.State),
                    new XAttribute("runtime", p.ManagedRuntimeVersion ?? ""), new XAttribute("enable32Bit", p.Enable32BitAppOnWin64),
                    new XAttribute("autoStart", p.AutoStart), new XAttribute("startMode", p.StartMode))),
                Sites.Select(s => new XElement("site", new XAttribute("name", s.Name), new XAttribute("id", s.Id), new XAttribute("state", s.State),
                    s.Bindings.Select(b => new XElement("binding", new XAttribute("protocol", b.Protocol), new XAttribute("information", b.BindingInformation))),
                    s.Applications.Select(a => new XElement("application", new XAttribute("path", a.Path),
                        new XAttribute("physicalPath", a.VirtualDirectories[0].PhysicalPath), new XAttribute("pool", a.ApplicationPoolName ?? ""),
                        a.Attributes.Select(at => new XElement("attribute", new XAttribute("name", at.Key), new XAttribute("value", at.Value))))))))
                .Save(ConfigPath);
        }

        /// <summary>
        /// Does nothing here; the real ServerManager releases its underlying configuration objects
        /// when disposed.
        /// </summary>
        public void Dispose() { }
    }

    public class SiteCollection : IEnumerable<Site>
    {
        internal readonly List<Site> Items = new List<Site>();
        public int Count => Items.Count;
        public Site this[int index] => Items[index];
        public Site this[string name] => Items.FirstOrDefault(s => string.Equals(s.Name, name, StringComparison.OrdinalIgnoreCase));

        public Site Add(string name, string physicalPath, int port)
        {
            var site = new Site { Name = name, Id = Items.Count == 0 ? 1 : Items.Max(s => s.Id) + 1, State = ObjectState.Started };
            site.Bindings.Add(new Binding("http", "*:" + port + ":"));
            site.Applications.Add("/", physicalPath);
            Items.Add(site);
            return site;
        }

        public void Remove(Site site) => Items.Remove(site);
        public IEnumerator<Site> GetEnumerator() => Items.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Site
    {
        public string Name { get; set; }
        public long Id { get; set; }
        public ObjectState State { get; internal set; }
        public List<Binding> Bindings { get; } = new List<Binding>();
        public ApplicationCollection Applications { get; } = new ApplicationCollection();
        /// <summary>
        /// Only changes State here; the real Site.Start and Stop ask IIS to start or stop the site
        /// and return the state IIS reports.
        /// </summary>
        public ObjectState Start() => State = ObjectState.Started;
        public ObjectState Stop() => State = ObjectState.Stopped;
    }

    public class Binding
    {
        public Binding(string protocol, string bindingInformation)
        {
            Protocol = protocol;
            BindingInformation = bindingInformation;
        }

        public string Protocol { get; set; }
        /// <summary> address:port:host, as IIS writes it (e.g. "*:80:"). </summary>
        public string BindingInformation { get; set; }
        public string Host => BindingInformation.Split(':').Last();

        public IPEndPoint EndPoint
        {
            get
            {
                var parts = BindingInformation.Split(':');
                return int.TryParse(parts[1], out var port)
                    ? new IPEndPoint(parts[0] == "*" ? IPAddress.Any : IPAddress.Parse(parts[0]), port)
                    : null;
            }
        }
    }

    public class ApplicationCollection : IEnumerable<Application>
    {
        private readonly List<Application> items = new List<Application>();
        public int Count => items.Count;
        public Application this[string path] => items.FirstOrDefault(a => string.Equals(a.Path, path, StringComparison.OrdinalIgnoreCase));
        public Application this[int index] => items[index];

        public Application Add(string path, string physicalPath)
        {
            var app = new Application { Path = path };
            app.VirtualDirectories.Add(new VirtualDirectory { Path = "/", PhysicalPath = physicalPath });
            items.Add(app);
            return app;
        }

        public void Remove(Application application) => items.Remove(application);
        public IEnumerator<Application> GetEnumerator() => items.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Application
    {
        internal readonly Dictionary<string, object> Attributes = new Dictionary<string, object>();
        public string Path { get; set; }
        public string ApplicationPoolName { get; set; }
        public List<VirtualDirectory> VirtualDirectories { get; } = new List<VirtualDirectory>();
        public void SetAttributeValue(string attributeName, object value) => Attributes[attributeName] = value;
        public object GetAttributeValue(string attributeName) => Attributes.TryGetValue(attributeName, out var v) ? v : null;
    }

    public class VirtualDirectory
    {
        public string Path { get; set; }
        public string PhysicalPath { get; set; }
    }

    public class ApplicationPoolCollection : IEnumerable<ApplicationPool>
    {
        private readonly List<ApplicationPool> items = new List<ApplicationPool>();
        public int Count => items.Count;
        public ApplicationPool this[string name] => items.FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));

        public ApplicationPool Add(string name)
        {
            var pool = new ApplicationPool { Name = name };
            items.Add(pool);
            return pool;
        }

        public void Remove(ApplicationPool pool) => items.Remove(pool);
        public IEnumerator<ApplicationPool> GetEnumerator() => items.GetEnumerator();
        System.Collections.IEnumerator System.Collections.IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class ApplicationPool
    {
        public string Name { get; set; }
        public ObjectState State { get; internal set; } = ObjectState.Started;
        public bool Enable32BitAppOnWin64 { get; set; }
        public bool AutoStart { get; set; }
        public string ManagedRuntimeVersion { get; set; }
        public StartMode StartMode { get; set; }
        public ApplicationPoolProcessModel ProcessModel { get; } = new ApplicationPoolProcessModel();
        public ApplicationPoolRecycling Recycling { get; } = new ApplicationPoolRecycling();
        public ObjectState Start() => State = ObjectState.Started;
        public ObjectState Stop() => State = ObjectState.Stopped;
        /// <summary>
        /// Recycle only sets State to Started here and restarts nothing; in IIS, recycling restarts
        /// the pool's worker processes.
        /// </summary>
        public ObjectState Recycle() => State = ObjectState.Started;
    }

    public class ApplicationPoolProcessModel
    {
        public ProcessModelIdentityType IdentityType { get; set; } = ProcessModelIdentityType.ApplicationPoolIdentity;
        public string UserName { get; set; }
        public bool LoadUserProfile { get; set; }
        public TimeSpan IdleTimeout { get; set; } = TimeSpan.FromMinutes(20);
    }

    public class ApplicationPoolRecycling
    {
        public ApplicationPoolPeriodicRestart PeriodicRestart { get; } = new ApplicationPoolPeriodicRestart();
    }

    public class ApplicationPoolPeriodicRestart
    {
        public TimeSpan Time { get; set; } = TimeSpan.FromMinutes(1740);
        public ScheduleCollection Schedule { get; } = new ScheduleCollection();
    }

    public class ScheduleCollection : List<TimeSpan>
    {
    }

    /// <summary> Sections of the host configuration (authentication, static content): kept in memory only. </summary>
    public class Configuration
    {
        private readonly Dictionary<string, ConfigurationSection> sections = new Dictionary<string, ConfigurationSection>();
        public ConfigurationSection GetSection(string sectionPath) => GetSection(sectionPath, null);

        public ConfigurationSection GetSection(string sectionPath, string locationPath)
        {
            var key = sectionPath + "|" + locationPath;
            // An unknown section path gives a new empty section here, unlike the real GetSection,
            // which throws for a section its schema does not declare.
            return sections.TryGetValue(key, out var s) ? s : sections[key] = new ConfigurationSection();
        }
    }

    public class ConfigurationElement
    {
        private readonly Dictionary<string, object> attributes = new Dictionary<string, object>();
        public string ElementTagName { get; internal set; }
        public object this[string attributeName]
        {
            // An attribute that was never set reads as null here, and any name can be set; the
            // real ConfigurationElement throws for attribute names its schema does not define.
            get => attributes.TryGetValue(attributeName, out var v) ? v : null;
            set => attributes[attributeName] = value;
        }
    }

    public class ConfigurationSection : ConfigurationElement
    {
        private readonly ConfigurationElementCollection collection = new ConfigurationElementCollection();
        public ConfigurationElementCollection GetCollection() => collection;
    }

    public class ConfigurationElementCollection : List<ConfigurationElement>
    {
        public ConfigurationElement CreateElement(string elementTagName) => new ConfigurationElement { ElementTagName = elementTagName };
    }
}
