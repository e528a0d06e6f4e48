/*
 * Describes one registered connector service and the machine it runs on; the SharedFriendlyName
 * attributes supply the captions Name, Remote system and Last contact for three of its properties.
 */
using System;

namespace ElbeRix.Flow.Communication.DC.Administration
{
    public class SharedConnectorService
    {
        public Guid Id { get; set; }

        [SharedFriendlyName("Name")]
        public String DisplayName { get; set; }

        public String Description { get; set; }

        public String MachineName { get; set; }

        [SharedFriendlyName("Remote system")]
        public bool CanTestCredentials { get; set; }

        [SharedFriendlyName("Last contact")]
        public DateTime LastContact { get; set; }

        public string Version { get; set; }

        public bool SupportsOutOfProcessManagement { get; set; }
    }
}
