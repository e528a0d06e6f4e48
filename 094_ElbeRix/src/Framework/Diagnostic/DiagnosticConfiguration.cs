/*
 * Exposes the EnableDiagnosticLog switch, read through NcResolver.ConfigurationManager on each
 * access rather than cached.
 */
using ElbeRix.Framework.DependencyInjection;

namespace ElbeRix.Framework.Diagnostic
{
    public class DiagnosticConfiguration
    {
        public const string ENABLE_DIAGNOSTIC_LOG = "EnableDiagnosticLog";

        public static bool EnableDiagnosticLog => NcResolver.ConfigurationManager.GetBoolSetting(ENABLE_DIAGNOSTIC_LOG);
    }
}
