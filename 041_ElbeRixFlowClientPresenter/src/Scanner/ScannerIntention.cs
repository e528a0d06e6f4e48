/*
 * Holds at most one value callback. OnValue forwards the value to it and returns true, or returns
 * false when nothing is subscribed. Subscribe replaces any earlier callback, and Unsubscribe
 * clears it.
 */
using System;
using ElbeRix.Framework.Util;

namespace ElbeRix.Flow.Client.Presenter.Scanner
{
    public class ScannerIntention : IScannerIntention, IScannerListener, IScannerSubscriber
    {
        private IMaybe<Action<string>> _onValue = Actually.No<Action<string>>();

        public bool OnValue(string value)
        {
            if (!_onValue.TryGetValue(out var o))
            {
                return false;
            }

            o(value);
            return true;
        }

        public void Subscribe(Action<string> onValue)
        {
            _onValue = onValue.ToSome();
        }

        public void Unsubscribe()
        {
            _onValue = Actually.No<Action<string>>();
        }
    }
}
