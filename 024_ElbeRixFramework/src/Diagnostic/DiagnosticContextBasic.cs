/*
 * Context with no data, used by TimeMeasurement whenever none is supplied.
 */
namespace ElbeRix.Framework.Diagnostic
{
    public class DiagnosticContextBasic : DiagnosticContext
    {
    }
}
