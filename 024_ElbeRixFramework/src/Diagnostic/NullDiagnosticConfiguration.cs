/*
 * Configuration that keeps diagnostic logging switched off.
 */
namespace ElbeRix.Framework.Diagnostic
{
    public class NullDiagnosticConfiguration : IDiagnosticConfiguration
    {
        public bool EnableDiagnosticLog => false;
    }
}
