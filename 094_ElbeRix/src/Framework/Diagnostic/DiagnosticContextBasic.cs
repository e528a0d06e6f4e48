/*
 * Concrete context with no data that TimeMeasurement uses whenever no context is given.
 */
namespace ElbeRix.Framework.Diagnostic
{
    public class DiagnosticContextBasic : DiagnosticContext
    {
    }
}
