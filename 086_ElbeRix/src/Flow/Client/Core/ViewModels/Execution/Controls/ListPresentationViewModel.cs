/*
 * Read-only view model for a ListPresentation step control. It turns each '|' in the prompt into a
 * line break, exposes the model's rows unchanged and shows the prompt as an external label. It
 * takes no input.
 */
using ElbeRix.Flow.Common.Step.Controls;

namespace ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls
{
    public class ListPresentationViewModel : ControlViewModelBase
    {
        public ListPresentationViewModel (ListPresentation model)
        {
            this.Prompt = model.Prompt.Replace ("|", System.Environment.NewLine);
            this.Rows = model.Rows;
        }

        public override bool HasExternalLabel { get { return true; } }
        public override string ExternalLabelText { get { return this.Prompt; } }

        public string Prompt { get; private set; }
        public System.Collections.Generic.List<ListPresentation.ListPresentationRow> Rows { get; private set; }

        public override bool IsInputControl
        {
            get
            {
                return false;
            }
        }
    }
}
