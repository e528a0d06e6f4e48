/*
 * Shows a prompt and checked state from the querist, and writes changes through the mutator when
 * the view reports a new state.
 */
using ElbeRix.Flow.Client.Presenter.Shared;

namespace ElbeRix.Flow.Client.Presenter.Execution.Controls.CheckBox
{
    public class CheckBoxPresenter : ControlPresenter<ICheckBoxView>, ICheckBoxPresenter
    {
        private readonly ICheckBoxQuerist _querist;
        private readonly ICheckBoxMutator _mutator;

        public CheckBoxPresenter(
            ICheckBoxQuerist querist,
            ICheckBoxMutator mutator)
        {
            _querist = querist;
            _mutator = mutator;

            OnChangeCheckedState = new ActionStartableCommand<bool>(ChangeCheckedState);
        }

        public IStartableCommand<bool> OnChangeCheckedState { get; }

        public override void Initialize(ICheckBoxView view) =>
            view.Initialize(_querist.Prompt(), _querist.IsChecked());

        private void ChangeCheckedState(bool isChecked)
        {
            // Skips the mutator when the reported state equals the stored one, so repeated or
            // echoed events cause no write.
            if (isChecked == _querist.IsChecked()) return;

            _mutator.SetChecked(isChecked);
        }
    }
}
