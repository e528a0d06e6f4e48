/*
 * Abstract base of history steps, holding a numeric timestamp and a step id.
 */
namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Steps
{
    public abstract class WebHistoryStep
    {
        public double Timestamp { get; set; }
        public string StepId { get; set; }
    }
}
