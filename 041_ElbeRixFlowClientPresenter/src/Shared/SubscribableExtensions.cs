/*
 * Builds derived subscribables: each call subscribes once to the source and republishes through a
 * new Receiver, Where passing on only values that satisfy the predicate and SelectNothing dropping
 * the payload.
 */
using System;

namespace ElbeRix.Flow.Client.Presenter.Shared
{
    public static class SubscribableExtensions
    {
        public static ISubscribable<T> Where<T>(this ISubscribable<T> sub, Func<T, bool> predicate)
        {
            var receiver = new Receiver<T>();
            sub.Subscribe(t =>
            {
                if (predicate(t))
                    receiver.Publish(t);
            });
            return receiver;
        }

        public static ISubscribable SelectNothing<T>(this ISubscribable<T> sub)
        {
            var receiver = new Receiver();
            sub.Subscribe(_ => receiver.Publish());
            return receiver;
        }
    }
}
