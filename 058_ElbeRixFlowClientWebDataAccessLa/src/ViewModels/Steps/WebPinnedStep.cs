/*
 * Pinned step with its controls, icon name and background colour, keeping both a StepId and an
 * ActualStepId. It implements IWebStep but derives from neither step base, StepType is set to
 * "pinnedStep", and Controls starts null.
 */
using ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Controls;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Web.DataAccessLayer.ViewModels.Steps
{
    public class WebPinnedStep : IWebStep
    {
        public string ActualStepId { get; set; }
        public string StepId { get; set; }
        public string StepType { get; set; }
        public string IconStringName { get; set; }
        public string BackgroundColor { get; set; }
        public List<WebBaseControl> Controls { get; set; }

        public WebPinnedStep() : base()
        {
            this.StepType = "pinnedStep";
        }
    }
}
