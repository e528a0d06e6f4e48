/*
 * Single-slot publisher whose Subscribe returns a token; Unsubscribe clears the handler only for
 * the current token, so a token from a replaced subscription changes nothing.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public class SingleSubscriber<T> : IPublisher<T>, ISubscriber<T>
    {
        private Action<T> _action = _ => { };
        private Guid _token = Guid.NewGuid();

        public void Publish(T message)
        {
            _action(message);
        }

        public Guid Subscribe(Action<T> action)
        {
            var token = Guid.NewGuid();
            _token = token;
            _action = action;
            return token;
        }

        public void Unsubscribe(Guid token)
        {
            if (!_token.Equals(token))
                return;
            _token = Guid.Empty;
            // After this, Publish does nothing.
            _action = _ => { };
        }
    }
}
