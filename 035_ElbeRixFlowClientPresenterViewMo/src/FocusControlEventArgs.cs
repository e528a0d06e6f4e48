/*
 * Event arguments that carry one ControlViewModel, set once in the constructor and exposed
 * read-only.
 */
using System;
using ElbeRix.Flow.Client.Presenter.ViewModels.Controls;

namespace ElbeRix.Flow.Client.Presenter.ViewModels
{
    public class FocusControlEventArgs : EventArgs
    {
        public ControlViewModel ControlViewModel { get; }

        public FocusControlEventArgs(ControlViewModel controlViewModel)
        {
            ControlViewModel = controlViewModel;
        }
    }
}
