/*
 * Stands for an icon as a control that takes no input and asks for automatic stepping; the model
 * passed in is not read.
 */
namespace ElbeRix.Flow.Client.Core.ViewModels.Execution.Controls
{
    using ElbeRix.Flow.Common.Step.Controls;
    public class IconViewModel : ControlViewModelBase
    {
        public IconViewModel(Icon model)
        {
        }

        public override bool AutoStep
        {
            get { return true; }
        }

        public override bool IsInputControl
        {
            get { return false; }
        }
    }
}
