/*
 * Subscribes one string callback; Unsubscribe takes no token, unlike ISubscriber's Guid-based
 * form.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.Scanner
{
    public interface IScannerSubscriber
    {
        void Subscribe(Action<string> onValue);
        void Unsubscribe();
    }
}
