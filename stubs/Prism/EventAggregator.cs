// Replaces Microsoft.Practices.Prism (Prism 4) event aggregation, which is not available here:
// IEventAggregator, EventAggregator, EventBase and CompositePresentationEvent<T> with the members
// the program calls (GetEvent, Subscribe, Unsubscribe, Publish). Subscribers are called
// synchronously on the publishing thread.
using System;
using System.Collections.Generic;

namespace Microsoft.Practices.Prism.Events
{
    public interface IEventAggregator
    {
        TEventType GetEvent<TEventType>() where TEventType : EventBase, new();
    }

    /// <summary>
    /// Holds one instance of each event type.
    /// </summary>
    public class EventAggregator : IEventAggregator
    {
        private readonly Dictionary<Type, EventBase> _events = new Dictionary<Type, EventBase>();

        public TEventType GetEvent<TEventType>() where TEventType : EventBase, new()
        {
            lock (_events)
            {
                EventBase existing;
                if (!_events.TryGetValue(typeof(TEventType), out existing))
                {
                    existing = new TEventType();
                    _events[typeof(TEventType)] = existing;
                }

                return (TEventType)existing;
            }
        }
    }

    public abstract class EventBase
    {
    }

    /// <summary>
    /// An event with a payload of type TPayload.
    /// </summary>
    public class CompositePresentationEvent<TPayload> : EventBase
    {
        private readonly List<Action<TPayload>> _subscribers = new List<Action<TPayload>>();

        public void Subscribe(Action<TPayload> action)
        {
            lock (_subscribers)
                _subscribers.Add(action);
        }

        public void Unsubscribe(Action<TPayload> subscriber)
        {
            lock (_subscribers)
                _subscribers.Remove(subscriber);
        }

        /// <summary>
        /// Calls every subscriber in the order of subscription.
        /// </summary>
        public void Publish(TPayload payload)
        {
            Action<TPayload>[] subscribers;
            lock (_subscribers)
                subscribers = _subscribers.ToArray();

            foreach (var subscriber in subscribers)
                subscriber(payload);
        }
    }
}
