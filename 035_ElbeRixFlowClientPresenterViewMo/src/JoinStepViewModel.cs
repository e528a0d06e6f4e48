/*
 * Presents a join step: it enrols with its presenter, starts initialization and exposes a refresh
 * command that starts OnRefresh. It raises no change notification of its own; the owner passes a
 * callback that UpdateBusyness calls after every busy change. Initialize goes through
 * UpdateBusyness, so Text and RefreshText become visible with that same notification.
 */
using System;
using System.Windows.Input;
using ElbeRix.Flow.Client.Presenter.Execution;

namespace ElbeRix.Flow.Client.Presenter.ViewModels
{
    public class JoinStepViewModel : IJoinStepView
    {
        private readonly Action _raisePropertyChanged;
        private readonly Cmd _onRefreshCmd;

        public JoinStepViewModel(
            IJoinStepPresenter presenter,
            Action raisePropertyChanged)
        {
            _raisePropertyChanged = raisePropertyChanged;
            
            presenter.Enrol(this);
            presenter.OnInitialize.Start();
            
            _onRefreshCmd = new Cmd(() => presenter.OnRefresh.Start(), true);
        }
        
        public bool IsBusy { get; private set; }
        public string Text { get; private set; }
        public string RefreshText { get; private set; }

        public ICommand RefreshCommand
        {
            get
            {
                return _onRefreshCmd;
            }
        }

        public void Initialize(string text, string refreshText, bool isBusy)
        {
            Text = text;
            RefreshText = refreshText;
            UpdateBusyness(isBusy);
        }

        public void UpdateBusyness(bool isBusy)
        {
            IsBusy = isBusy;
            // The callback carries no property name, so the owner decides what to refresh.
            _raisePropertyChanged();
        }
    }
}
