// The publish/subscribe events the connector service and its UI parts (074, 066, 077, 080) use: in
// no folder of the first commit, written from their calls.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace Elberix.EventAggregator
{
	public interface IEventAggregator
	{
		TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
	}

	/// <summary>
	/// Where a subscriber is called: on the publishing thread, on the synchronization context the
	/// subscriber had (its UI thread), in the background in publishing order, or on the thread pool.
	/// </summary>
	public enum ThreadOption
	{
		PublisherThread,
		UIThread,
		BackgroundThread,
		Async,

		// as the API connector editor (077) names it
		UiThread = UIThread
	}

	/// <summary>Names one subscription; disposing it ends the subscription.</summary>
	public sealed class SubscriptionToken : IEquatable<SubscriptionToken>, IDisposable
	{
		private readonly Guid token = Guid.NewGuid();
		private Action<SubscriptionToken> unsubscribe;

		public SubscriptionToken(Action<SubscriptionToken> unsubscribe)
		{
			this.unsubscribe = unsubscribe;
		}

		public void Dispose()
		{
			unsubscribe?.Invoke(this);
			unsubscribe = null;
		}

		public bool Equals(SubscriptionToken other) => other != null && token == other.token;

		public override bool Equals(object obj) => Equals(obj as SubscriptionToken);

		public override int GetHashCode() => token.GetHashCode();
	}

	public abstract class EventBase
	{
		protected sealed class Subscription
		{
			public SubscriptionToken Token { get; init; }
			public Delegate Action { get; init; }
			public Func<object, bool> Filter { get; init; }
			public ThreadOption ThreadOption { get; init; }
			public SynchronizationContext Context { get; init; }
		}

		private readonly List<Subscription> subscriptions = new List<Subscription>();

		// Background subscribers are called one after another in publishing order, so a handler
		// never sees an older event after a newer one.
		private static readonly object BackgroundLock = new object();
		private static Task background = Task.CompletedTask;

		protected SubscriptionToken InternalSubscribe(Delegate action, ThreadOption threadOption, Func<object, bool> filter)
		{
			var subscription = new Subscription
			{
				Token = new SubscriptionToken(Unsubscribe),
				Action = action ?? throw new ArgumentNullException(nameof(action)),
				Filter = filter,
				ThreadOption = threadOption,
				Context = SynchronizationContext.Current
			};
			lock (subscriptions)
				subscriptions.Add(subscription);
			return subscription.Token;
		}

		protected void InternalPublish(object payload, Action<Delegate> invoke)
		{
			List<Subscription> current;
			lock (subscriptions)
				current = subscriptions.ToList();
			foreach (var subscription in current.Where(s => s.Filter == null || s.Filter(payload)))
			{
				switch (subscription.ThreadOption)
				{
					case ThreadOption.UIThread when subscription.Context != null:
						subscription.Context.Post(_ => invoke(subscription.Action), null);
						break;
					case ThreadOption.BackgroundThread:
						lock (BackgroundLock)
							background = background.ContinueWith(_ => invoke(subscription.Action), TaskScheduler.Default);
						break;
					case ThreadOption.Async:
						Task.Run(() => invoke(subscription.Action));
						break;
					default:
						invoke(subscription.Action);
						break;
				}
			}
		}

		public virtual void Unsubscribe(SubscriptionToken token)
		{
			lock (subscriptions)
				subscriptions.RemoveAll(s => s.Token.Equals(token));
		}

		protected void InternalUnsubscribe(Delegate action)
		{
			lock (subscriptions)
				subscriptions.RemoveAll(s => Equals(s.Action, action));
		}

		public bool Contains(SubscriptionToken token)
		{
			lock (subscriptions)
				return subscriptions.Any(s => s.Token.Equals(token));
		}
	}

	public class PubSubEvent : EventBase
	{
		public SubscriptionToken Subscribe(Action action, ThreadOption threadOption = ThreadOption.PublisherThread, bool keepSubscriberReferenceAlive = false)
			=> InternalSubscribe(action, threadOption, null);

		public void Unsubscribe(Action action) => InternalUnsubscribe(action);

		public void Publish() => InternalPublish(null, a => ((Action)a)());
	}

	public class PubSubEvent<TPayload> : EventBase
	{
		public SubscriptionToken Subscribe(Action<TPayload> action, ThreadOption threadOption = ThreadOption.PublisherThread, bool keepSubscriberReferenceAlive = false, Predicate<TPayload> filter = null)
			=> InternalSubscribe(action, threadOption, filter == null ? null : p => filter((TPayload)p));

		public void Unsubscribe(Action<TPayload> action) => InternalUnsubscribe(action);

		public void Publish(TPayload payload) => InternalPublish(payload, a => ((Action<TPayload>)a)(payload));
	}

	/// <summary>
	/// One event instance per event type (the task configuration host hands one to each editor it starts).
	/// </summary>
	public class EventAggregator : IEventAggregator
	{
		private readonly Dictionary<Type, EventBase> events = new Dictionary<Type, EventBase>();

		public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
		{
			lock (events)
			{
				if (!events.TryGetValue(typeof(TEventType), out var existing))
					events[typeof(TEventType)] = existing = new TEventType();
				return (TEventType)existing;
			}
		}
	}
}
