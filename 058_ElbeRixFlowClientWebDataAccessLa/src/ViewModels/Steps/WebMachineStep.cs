/*
 * History step carrying a client message and an error code; StepType is set to "machineStep" on
 * construction.
 */
namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Steps
{
    public class WebMachineStep: WebHistoryStep, IWebStep
    {
        public string ClientMessage { get; set; }
        public string StepType { get; set; }
        public string ErrorCode { get; set; }

        public WebMachineStep() : base()
        {
            this.StepType = "machineStep";
        }
    }
}
