/*
 * History step for a checkpoint with text, title and error code; the constructor sets StepType to
 * "checkPoint", though the setter stays public.
 */
namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Steps
{
    public class WebCheckPoint : WebHistoryStep, IWebStep
    {
        public string Text { get; set; }
        public string Title { get; set; }
        public string StepType { get; set; }
        public string ErrorCode { get; set; }

        public WebCheckPoint() : base()
        {
            this.StepType = "checkPoint";
        }
    }
}
