/*
 * Shows a row of user-step buttons from the presenter. A click passes the button's index through
 * ClickCommand to the presenter's OnClicked.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using System;
using System.Collections.Generic;
using System.Windows.Input;

namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls
{
    public class CombinedUserStepButtonsViewModel : ControlViewModel, ICombinedUserStepButtonsView
    {
        private readonly ICombinedUserStepButtonsPresenter _presenter;
        private readonly Cmd<int> _click;

        public IReadOnlyList<UserStepButtonItem> Buttons { get; private set; }

        public CombinedUserStepButtonsViewModel(ICombinedUserStepButtonsPresenter presenter, Action<IControlPresenter> presenterGotFocus) : base(presenter, presenterGotFocus)
        {
            _presenter = presenter;
            _click = new Cmd<int>(Click, true);
            _presenter.Enrol(this);
            _presenter.OnInitialize.Start();
        }

        public ICommand ClickCommand => _click;

        public override T Accept<T>(IControlViewModelVisitor<T> visitor)
        {
            return visitor.Visit(this);
        }

        private void Click(int index)
        {
            _presenter.OnClicked.Run(index);
        }

        public void Initialize(IReadOnlyList<UserStepButtonItem> buttons)
        {
            // Buttons is assigned without a change notification, so bindings pick it up only on
            // first read or after UpdateEnabledness.
            Buttons = buttons;
        }

        public void UpdateEnabledness()
        {
            // Takes no arguments and keeps the same list; raising Buttons makes bindings re-read
            // the existing items.
            RaisePropertyChanged(nameof(Buttons));
        }
    }
}
