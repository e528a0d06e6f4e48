/*
 * Plain context without dedicated storage; when it is the root context, its entries go to the
 * general logger.
 */
namespace ElbeRix.Framework.Diagnostic.Contexts
{
    public class WalkNextContext : DiagnosticContext
    {
	    public string Status { get; set; }
        public string CurrentStepType { get; set; }
    }
}
