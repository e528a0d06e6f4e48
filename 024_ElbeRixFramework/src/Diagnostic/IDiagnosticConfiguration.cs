/*
 * Exposes one read-only flag that reports whether diagnostic logging is enabled.
 */
namespace ElbeRix.Framework.Diagnostic
{
    public interface IDiagnosticConfiguration
    {
        bool EnableDiagnosticLog { get; }
    }
}
