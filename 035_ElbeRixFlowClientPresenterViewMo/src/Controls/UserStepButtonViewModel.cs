/*
 * Step button control whose enabled state lives in its click command. Enabled reads the command,
 * and both Initialize and UpdateEnabledness write to it. The constructor builds the command,
 * enrols, and starts OnInitialize. A click runs the presenter's OnClicked.
 */
using System;
using System.Windows.Input;
using ElbeRix.Flow.Client.Presenter.Execution.Controls;
using ElbeRix.Flow.Client.Presenter.Values;

namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls
{
    public class UserStepButtonViewModel : ControlViewModel, IUserStepButtonView
    {
        private readonly IUserStepButtonPresenter _presenter;
        private readonly Cmd _click;

        public bool IsDefault { get; private set; }

        public UserStepButtonViewModel(IUserStepButtonPresenter presenter, Action<IControlPresenter> presenterGotFocus) : base(presenter, presenterGotFocus)
        {
            _presenter = presenter;
            // Created disabled, so the button cannot be clicked before Initialize applies
            // isEnabled.
            _click = new Cmd(Click, false);
            _presenter.Enrol(this);
            _presenter.OnInitialize.Start();
        }

        public string Text { get; private set; }

        public ColorCode ButtonColor { get; private set; }

        public bool Enabled => _click.Enabled;

        public override T Accept<T>(IControlViewModelVisitor<T> visitor) => visitor.Visit(this);

        public ICommand ClickCommand => _click;

        private void Click() => _presenter.OnClicked.Run();

        void IUserStepButtonView.Initialize(string text, bool isEnabled, bool isDefault, ColorCode buttonColorCode)
        {
            IsDefault = isDefault;
            ButtonColor = buttonColorCode;
            Text = text;
            _click.Enabled = isEnabled;
        }

        /// <summary>
        /// Only the command changes. Text, ButtonColor and IsDefault stay as Initialize left them.
        /// </summary>
        void IUserStepButtonView.UpdateEnabledness(bool enabled) => _click.Enabled = enabled;
    }
}
