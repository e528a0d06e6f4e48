/*
 * Event data carrying the errand list ID for a transition to the errand list view.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.ViewModels
{
    public class TransitionedToErrandListViewEventArgs : EventArgs
    {
        public Guid ErrandListId { get; }

        public TransitionedToErrandListViewEventArgs(Guid errandListId)
        {
            ErrandListId = errandListId;
        }
    }
}
