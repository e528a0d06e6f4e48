/*
 * View model for a screen that offers to take back a session or to log out. Construction marks the
 * shared thief state as showing and copies three display strings, and both actions mark it as
 * hiding. Taking back runs the invoker's operation with this view model as its load mask and
 * raises SessionTakenBack from a step appended to that operation. Logging out hides the state
 * first and then starts the log-out operation.
 */
using ElbeRix.Flow.Client.Presenter.Shared;
using System;

namespace ElbeRix.Flow.Client.Presenter.ViewModels
{
    public class ThiefViewModel : ViewModel
    {
        private readonly ILogOutInvoker _logOutInvoker;
        private readonly ITakeBackSessionInvoker _takeBackSessionInvoker;
        private readonly IThiefState _thiefState;

        public string ContextText { get; }

        public string TakeBackSessionText { get; }

        public string LogOutText { get; }

        public event EventHandler SessionTakenBack;

        public ThiefViewModel(
            ILogOutInvoker logOutInvoker,
            ITakeBackSessionInvoker takeBackSessionInvoker,
            IThiefStrings strings,
            IThiefState thiefState)
        {
            _thiefState = thiefState;
            _logOutInvoker = logOutInvoker;
            _takeBackSessionInvoker = takeBackSessionInvoker;
            // This call sits in the constructor, so creating the view model is enough to mark the
            // state as showing.
            thiefState.SetShowing();
            TakeBackSessionText = strings.TakeBackSessionText;
            ContextText = strings.MessageText;
            LogOutText = strings.LogOutText;
        }
        /// <summary>
        /// The appended step hides the state before it notifies listeners. InLoadMask(this) passes
        /// this view model, which is an ILoadMask, as the mask for the run.
        /// </summary>
        public void TakeBackSession() =>
            _takeBackSessionInvoker
                .OnTakeBackSession
                .Append(() =>
                {
                    _thiefState.SetHiding();
                    SessionTakenBack?.Invoke(this, EventArgs.Empty);
                })
                .InLoadMask(this)
                .Run();

        public void LogOutSession()
        {
            _thiefState.SetHiding();
            _logOutInvoker.OnLogOut.Start();
        }
    }
}
