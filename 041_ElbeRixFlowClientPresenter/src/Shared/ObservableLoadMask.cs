/*
 * Load mask that records whether it is showing and notifies its subscribers of each Show and Hide.
 */
using System;
using System.Collections.Generic;

namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public class ObservableLoadMask : IObservableLoadMask
    {
        private volatile bool _showing;

        private readonly List<Action<bool>> _subscriptions = new List<Action<bool>>();

        public void Subscribe(Action<bool> action)
        {
            _subscriptions.Add(action);
        }

        public bool IsShowing => _showing;

        public void Hide()
        {
            _showing = false;
            // Subscribers are called synchronously in subscription order with the new state, even
            // when the state did not change; two Hide calls notify false twice.
            _subscriptions.ForEach(s => s(_showing));
        }

        public void Show()
        {
            _showing = true;
            _subscriptions.ForEach(s => s(_showing));
        }
    }
}
