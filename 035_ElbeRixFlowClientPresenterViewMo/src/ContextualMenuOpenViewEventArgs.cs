/*
 * Event data that hands a ContextualMenuViewModel to whoever opens the contextual menu view.
 */
using ElbeRix.Flow.Client.Presenter.Home;
using System;

namespace ElbeRix.Flow.Client.Presenter.ViewModels
{
    public class ContextualMenuOpenViewEventArgs : EventArgs
    {
        public ContextualMenuViewModel ViewModel { get; }

        public ContextualMenuOpenViewEventArgs(ContextualMenuViewModel viewModel)
        {
            ViewModel = viewModel;
        }
    }
}
