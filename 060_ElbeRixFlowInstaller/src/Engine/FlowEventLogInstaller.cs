/*
 * An installer class that registers a Windows event log source; Install only queues an
 * EventLogInstaller, and the source is created when the installer collection itself runs.
 */
using System.Diagnostics;
using System.Configuration.Install;
using System.Security.Cryptography;
using System.Xml.Serialization;

namespace ElbeRix.Flow.Installer.Engine
{
    [System.ComponentModel.RunInstaller(true)]
    public class FlowEventLogInstaller : System.Configuration.Install.Installer
    {
        public void Install(string log,string source)
        {
            var eventLogInstaller = new EventLogInstaller
            {
                Source = source,
                Log = log
            };

            // Nothing is written to the event log here; the EventLogInstaller just joins this
            // installer's child collection, which the framework runs during install.
            this.Installers.Add(eventLogInstaller);
        }
    }
}
