/*
 * Adapts a transition presenter to a load mask. The constructor enrols itself with the presenter
 * and starts the presenter's initialize operation, and after that the presenter drives visibility
 * and progress through the ITransitionView members. Visibility maps onto the injected mask's Show
 * and Hide. Each Update stores the current progress message and reports it through the supplied
 * property-changed callback.
 */
using ElbeRix.Flow.Client.Presenter.Execution;
using ElbeRix.Flow.Client.Presenter.Shared;
using ElbeRix.Framework.Util;
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Presenter.ViewModels
{
    public class TransitionViewModel
        : ITransitionView
    {
        private readonly ILoadMask _temp;
        private readonly Action<string> _raisePropertyChanged;

        /// <summary>
        /// Holds no message until the first Update.
        /// </summary>
        public IMaybe<string> ProgressMessage { get; set; } = Actually.No<string>();

        public TransitionViewModel(ITransitionPresenter presenter, ILoadMask temp, Action<string> raisePropertyChanged)
        {
            _temp = temp;
            _raisePropertyChanged = raisePropertyChanged;
            presenter.Enrol(this);
            presenter.OnInitialize.Start();
        }

        void ITransitionView.Initialize(bool visible, IMaybe<string> currentProgressMessage, IReadOnlyList<string> previousProgressMessages)
        {
            // Only a visible start shows the mask; an invisible start leaves the mask as it is,
            // and the progress arguments are not used here.
            if (visible)
            {
                _temp.Show();
            }
        }

        void ITransitionView.SetVisible(bool visible)
        {
            if (visible)
            {
                _temp.Show();
            }
            else
            {
                _temp.Hide();
            }
        }

        void ITransitionView.Update(IMaybe<string> currentProgressMessage, IReadOnlyList<string> previousProgressMessages)
        {
            ProgressMessage = currentProgressMessage;
            _raisePropertyChanged.Invoke(nameof(ProgressMessage));
        }
    }
}
