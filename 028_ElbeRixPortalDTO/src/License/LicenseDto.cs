using System.Collections.Generic;

namespace ElbeRix.Portal.DTO.License
{
    /// <summary>
    /// A licence's options (read from the licence file) or what this portal has, compared by the
    /// licence validators: version, domain or host, and the plug-ins with their versions.
    /// </summary>
    public class LicenseDto
    {
        public string Version { get; set; }

        public string Domain { get; set; }

        public string Host { get; set; }

        public List<PluginBaseDto> Plugins { get; set; }
    }
}
