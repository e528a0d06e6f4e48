/*
 * Active step with no content beyond StepType, which is set to "onHoldStep" on construction.
 */
namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Steps
{
    public class WebOnHoldStep : WebActiveStep, IWebStep
    {
        public string StepType { get; set; }

        public WebOnHoldStep() : base()
        {
            this.StepType = "onHoldStep";
        }
    }
}
