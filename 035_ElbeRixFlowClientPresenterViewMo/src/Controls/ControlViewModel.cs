/*
 * Base for the control view models: each instance gets a fresh ControlId, exposes a command that
 * hands its own presenter to a shared focus callback, and lets callers tell subclasses apart
 * through Accept with a visitor.
 */
namespace ElbeRix.Flow.Client.Presenter.ViewModels.Controls
{
    using System;
    using System.Windows.Input;
    using Execution.Controls;

    public abstract class ControlViewModel : ViewModel
    {
        private readonly Cmd _focusedCmd;
        private readonly IControlPresenter _presenter;
        private readonly Action<IControlPresenter> _presenterGotFocus;

        protected ControlViewModel(
            IControlPresenter presenter,
            Action<IControlPresenter> presenterGotFocus)
        {
            ControlId = Guid.NewGuid();
            this._presenter = presenter;
            _presenterGotFocus = presenterGotFocus;
            _focusedCmd = new Cmd(ControlGotFocus);
        }

        public int ColSpan { get; set; }

        public Guid ControlId { get; }

        public bool FocusRequested { get; private set; }

        public ICommand ControlFocusedCommand => _focusedCmd;

        private void ControlGotFocus() => _presenterGotFocus(_presenter);

        /// <summary>
        /// Raises OnGotFocus first, then sets FocusRequested; only this method sets it, always to
        /// true, and no change notice is raised for it.
        /// </summary>
        public void TakeFocus()
        {
            OnGotFocus?.Invoke(this, EventArgs.Empty);
            FocusRequested = true;
        }

        public abstract T Accept<T>(IControlViewModelVisitor<T> visitor);

        public event EventHandler OnGotFocus;
    }
}
