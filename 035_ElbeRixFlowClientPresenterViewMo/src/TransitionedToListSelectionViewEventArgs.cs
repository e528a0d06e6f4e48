/*
 * Event data carrying the list selection instance ID for a transition to the list selection view,
 * stored as given.
 */
using ElbeRix.Flow.Client.Presenter.Execution.Controls.ListSelection;
using System;

namespace ElbeRix.Flow.Client.Presenter.ViewModels
{
    public class TransitionedToListSelectionViewEventArgs 
        : EventArgs
    {
        public TransitionedToListSelectionViewEventArgs(ListSelectionInstanceId instanceId)
        {
            InstanceId = instanceId;
        }

        public ListSelectionInstanceId InstanceId { get; }
    }
}
