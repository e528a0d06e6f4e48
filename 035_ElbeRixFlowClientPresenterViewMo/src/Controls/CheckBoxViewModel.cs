/*
 * Backs a check box. The presenter supplies the prompt and starting state through Initialize, and
 * each user change is forwarded to OnChangeCheckedState.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Execution.Controls.CheckBox;
using System;

namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls
{
    public class CheckBoxViewModel : ControlViewModel, ICheckBoxView
    {
        private readonly ICheckBoxPresenter _presenter;
        private bool _isChecked;

        public CheckBoxViewModel(ICheckBoxPresenter presenter, Action<IControlPresenter> presenterGotFocus) : base(presenter, presenterGotFocus)
        {
            _presenter = presenter;
            _presenter.Enrol(this);
            _presenter.OnInitialize.Start();
        }

        public override T Accept<T>(IControlViewModelVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        public bool IsChecked
        {
            get
            {
                return _isChecked;
            }
            set
            {
                _isChecked = value;
                // The setter raises no change notification; it only stores the value and starts
                // the presenter's handler with it.
                _presenter.OnChangeCheckedState.Start(value);
            }
        }

        public string Prompt { get; private set; }

        void ICheckBoxView.Initialize(string prompt, bool isChecked)
        {
            // Writing the field rather than IsChecked keeps initialization from echoing the
            // starting state back to the presenter.
            _isChecked = isChecked;
            Prompt = prompt;
        }
    }
}
