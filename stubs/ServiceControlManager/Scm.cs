// Stand-in for the Windows service control manager (advapi32's CreateService, StartService,
// ControlService, DeleteService; there is none here): the calls the installer (060) makes to register,
// start, stop and remove a Windows service. The services are kept in an XML file — the environment
// variable SERVICE_CONTROL_MANAGER_DB names it, else <local application data>/Services/services.xml —
// and a started service is only recorded as running: its program is not run.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Xml.Linq;

namespace ServiceControlManager
{
    public enum ServiceState { Stopped = 1, Running = 4 }

    public class ServiceEntry
    {
        public string Name { get; set; }
        public string DisplayName { get; set; }
        public string Description { get; set; }
        public string BinaryPath { get; set; }
        public int StartType { get; set; }
        public int ErrorControl { get; set; }
        public ServiceState State { get; set; }
    }

    public static class Scm
    {
        private static readonly object sync = new object();

        public static string DatabasePath => Environment.GetEnvironmentVariable("SERVICE_CONTROL_MANAGER_DB")
            ?? Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "Services", "services.xml");

        public static IList<ServiceEntry> Services()
        {
            lock (sync) return Load();
        }

        public static bool Exists(string name) => Services().Any(s => Same(s.Name, name));

        public static ServiceEntry Get(string name) => Services().FirstOrDefault(s => Same(s.Name, name));

        /// <summary> Registers a service; a name already registered fails as CreateService does (ERROR_SERVICE_EXISTS). </summary>
        public static void CreateService(string name, string displayName, string binaryPath, int startType, int errorControl)
        {
            Change(list =>
            {
                if (list.Any(s => Same(s.Name, name))) throw new InvalidOperationException("The specified service already exists: " + name);
                list.Add(new ServiceEntry { Name = name, DisplayName = displayName, BinaryPath = binaryPath, StartType = startType, ErrorControl = errorControl, State = ServiceState.Stopped });
            });
        }

        public static void SetDescription(string name, string description) => Change(list => Find(list, name).Description = description);

        /// <summary>
        /// Starting a running service succeeds here; StartService fails with
        /// ERROR_SERVICE_ALREADY_RUNNING.
        /// </summary>
        public static void Start(string name) => Change(list => Find(list, name).State = ServiceState.Running);

        /// <summary>
        /// Stopping a stopped service succeeds here; ControlService fails with
        /// ERROR_SERVICE_NOT_ACTIVE.
        /// </summary>
        public static void Stop(string name) => Change(list => Find(list, name).State = ServiceState.Stopped);

        /// <summary>
        /// Removes the entry at once, even when running; DeleteService only marks a running service
        /// for deletion.
        /// </summary>
        public static void Delete(string name) => Change(list => list.Remove(Find(list, name)));

        private static ServiceEntry Find(List<ServiceEntry> list, string name) =>
            list.FirstOrDefault(s => Same(s.Name, name)) ?? throw new InvalidOperationException("The specified service does not exist as an installed service: " + name);

        private static bool Same(string a, string b) => string.Equals(a, b, StringComparison.OrdinalIgnoreCase);

        private static void Change(Action<List<ServiceEntry>> change)
        {
            lock (sync)
            {
                var list = Load();
                change(list);
                Directory.CreateDirectory(Path.GetDirectoryName(Path.GetFullPath(DatabasePath)));
                new XElement("services", list.Select(s => new XElement("service",
                    new XAttribute("name", s.Name), new XAttribute("displayName", s.DisplayName ?? ""), new XAttribute("description", s.Description ?? ""),
                    new XAttribute("binaryPath", s.BinaryPath ?? ""), new XAttribute("startType", s.StartType),
                    new XAttribute("errorControl", s.ErrorControl), new XAttribute("state", s.State)))).Save(DatabasePath);
            }
        }

        private static List<ServiceEntry> Load() =>
            !File.Exists(DatabasePath)
                ? new List<ServiceEntry>()
                : XElement.Load(DatabasePath).Elements("service").Select(e => new ServiceEntry
                {
                    Name = (string)e.Attribute("name"),
                    DisplayName = (string)e.Attribute("displayName"),
                    Description = (string)e.Attribute("description"),
                    BinaryPath = (string)e.Attribute("binaryPath"),
                    StartType = (int)e.Attribute("startType"),
                    ErrorControl = (int)e.Attribute("errorControl"),
                    State = (ServiceState)Enum.Parse(typeof(ServiceState), (string)e.Attribute("state")),
                }).ToList();
    }
}
