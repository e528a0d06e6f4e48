/*
 * Diagnostic context holding a status and the current step type as strings.
 */
namespace ElbeRix.Framework.Diagnostic.Contexts
{
    public class WalkNextContext : DiagnosticContext
    {
        public string Status { get; set; }
        public string CurrentStepType { get; set; }
    }
}
