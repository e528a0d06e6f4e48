/*
 * Shows a step's header text as a control that takes no input, and turns each "|" in the model
 * prompt into a line break.
 */
namespace ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls
{
    using ElbeRix.Flow.Common.Step.Controls;

    public class HeaderViewModel : ControlViewModelBase
    {
        public HeaderViewModel(Header model)
        {
            this.Prompt = model.Prompt.Replace("|", System.Environment.NewLine);
        }

        public string Prompt { get; private set; }

        public override bool IsInputControl
        {
            get
            {
                return false;
            }
        }
    }
}
