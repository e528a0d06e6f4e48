/*
 * Displays read-only prompt text, turning "|" into line breaks, and reports itself as not an input
 * control.
 */
using System;
using ElbeRix.Flow.Common.Step.Controls;
using ElbeRix.Connector.Data;

namespace ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls
{
    public class TextBlockViewModel : ControlViewModelBase
    {
        public TextBlockViewModel(TextBlock model)
        {
            Prompt = model.Prompt.Replace("|", Environment.NewLine);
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
