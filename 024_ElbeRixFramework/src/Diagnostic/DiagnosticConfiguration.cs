/*
 * Exposes the diagnostic logging switch by reading the EnableDiagnosticLog boolean from the
 * configuration manager.
 */
using ElbeRix.Framework.Configuration;

namespace ElbeRix.Framework.Diagnostic
{
    public class DiagnosticConfiguration : IDiagnosticConfiguration
    {
        public const string ENABLE_DIAGNOSTIC_LOG = "EnableDiagnosticLog";
        private readonly IConfigurationManager _configurationManager;

        public DiagnosticConfiguration(IConfigurationManager configurationManager)
        {
            _configurationManager = configurationManager;
        }

        /// <summary>
        /// Read on every access rather than cached, so each log call sees the manager's current
        /// answer.
        /// </summary>
        public bool EnableDiagnosticLog => _configurationManager.GetBoolSetting(ENABLE_DIAGNOSTIC_LOG);
    }
}
