/*
 * Stored portal settings from which the settings-based Portal2Configuration constructor rebuilds
 * addresses and client options.
 */
namespace ElbeRix.Flow.Installer.Domain.Configuration
{
    public class Portal2Settings
    {
        public string Path { get; set; }

        public string FlowServerAddress { get; set; }

        public string ExecutionUrl { get; set; }

        public bool UseNgClient { get; set; }

        public string NgClient { get; set; }
    }
}
