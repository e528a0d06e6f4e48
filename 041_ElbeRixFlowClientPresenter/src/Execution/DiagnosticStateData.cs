/*
 * Carries the diagnostic-state querist as a single read-only property that can be passed around.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution
{
    public class DiagnosticStateData
    {
        public IDiagnosticStateQuerist Querist { get; }

        public DiagnosticStateData(IDiagnosticStateQuerist querist)
        {
            Querist = querist;
        }
    }
}
