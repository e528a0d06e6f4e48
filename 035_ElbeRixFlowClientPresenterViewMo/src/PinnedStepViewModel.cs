/*
 * Represents a pinned step shown with an icon and colour. Clicking it builds the step's user-step
 * content if the step is not open, and then runs the supplied click action. ReloadPinnedContent
 * rebuilds the content whether or not the step is open.
 */
using ElbeRix.Framework.Util;
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Values;
using System;
using System.Windows.Input;

namespace ElbeRix.Flow.Client.Presenter.ViewModels
{
    public class PinnedStepViewModel
    {
        private readonly Cmd _clickCommand;

        private readonly Func<UserStepViewModel> _createUserStepViewModel;

        private readonly Func<bool> _isOpen;

        public PinnedStepViewModel(PinnedStepId id, string icon, ColorCode color, Func<UserStepViewModel> createUserStepViewModel, Action clickAction, Func<bool> isOpen)
        {
            Id = id;
            Icon = icon;
            Color = color;

            _createUserStepViewModel = createUserStepViewModel;
            _isOpen = isOpen;

            _clickCommand = new Cmd(() =>
            {
                // isOpen is checked before clickAction runs, so Contents is rebuilt only when the
                // step is closed at click time. An open step keeps its current Contents.
                if (!isOpen())
                {
                    Contents = createUserStepViewModel();
                }

                clickAction();
            });
        }

        public PinnedStepId Id { get; }

        public bool IsOpen => _isOpen();
        public void ReloadPinnedContent()
        {
            Contents = _createUserStepViewModel();
        }

        public string Icon { get; }

        public ColorCode Color { get; }

        /// <summary>
        /// Null until the first click on a closed step or a call to ReloadPinnedContent. Changes
        /// raise no notification.
        /// </summary>
        public UserStepViewModel Contents { get; private set; }

        public ICommand ClickCommand => _clickCommand;
    }
}
