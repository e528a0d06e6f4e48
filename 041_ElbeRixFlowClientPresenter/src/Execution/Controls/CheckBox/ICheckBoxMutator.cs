/*
 * Sets the checked state of a check box control from a single boolean.
 */
namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.CheckBox
{
    public interface ICheckBoxMutator
    {
        void SetChecked(bool isChecked);
    }
}
