/*
 * Displays a fixed label and text, turning "|" into line breaks. The label is offered as the
 * external label, the control reports itself as not an input control, and the font and width flags
 * are copied from the model for the view.
 */
using System;
using ElbeRix.Flow.Common.Step.Controls;
using ElbeRix.Connector.Data;

namespace ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls
{
    public class RecordFieldViewModel : ControlViewModelBase
    {
        public RecordFieldViewModel(RecordField model)
        {
            this.Label = model.Label.Replace("|", Environment.NewLine);
            Text = model.Text.Replace("|", Environment.NewLine);
            this.UseLargeFont = model.UseLargeFont;
            this.UseFullWidth = model.UseFullWidth;
        }

        public override bool HasExternalLabel
        {
            get
            {
                return true;
            }
        }

        public override string ExternalLabelText
        {
            get
            {
                return Label;
            }
        }

        public override bool IsInputControl
        {
            get
            {
                return false;
            }
        }

         

        /// <summary>
        /// Determines if the control should use large font for the text.
        /// </summary>
        public bool UseLargeFont { get; private set; } 

        /// <summary>
        /// Determines if the control should use full width.
        /// </summary>
        public bool UseFullWidth { get; private set; }

        public string Label { get; private set; }
        public string Text { get; private set; }
    }
}
