// Replaces Microsoft.Practices.Prism (Prism 4) event aggregation, which is not available here:
// IEventAggregator, EventAggregator, EventBase and CompositePresentationEvent<T> with the members
// the program calls (GetEvent, Subscribe, Unsubscribe, Publish). Subscribers are called
// synchronously on the publishing thread, and held weakly, as Prism holds them by default: a
// subscriber that nothing else keeps is dropped.
using System;
using System.Collections.Generic;
using System.Reflection;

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
        private readonly List<Tuple<WeakReference, MethodInfo, Action<TPayload>>> _subscribers = new List<Tuple<WeakReference, MethodInfo, Action<TPayload>>>();

        /// <summary>
        /// A static method is held as it is, an instance method by a weak reference to its object.
        /// </summary>
        public void Subscribe(Action<TPayload> action)
        {
            lock (_subscribers)
                _subscribers.Add(action.Target == null ? Tuple.Create((WeakReference)null, (MethodInfo)null, action) : Tuple.Create(new WeakReference(action.Target), action.Method, (Action<TPayload>)null));
        }

        public void Unsubscribe(Action<TPayload> subscriber)
        {
            lock (_subscribers)
                _subscribers.RemoveAll(x => x.Item3 != null ? x.Item3 == subscriber : x.Item1.Target == subscriber.Target && x.Item2 == subscriber.Method);
        }

        /// <summary>
        /// Calls every subscriber still alive in the order of subscription.
        /// </summary>
        public void Publish(TPayload payload)
        {
            var subscribers = new List<Action<TPayload>>();
            lock (_subscribers)
            {
                _subscribers.RemoveAll(x => x.Item3 == null && !x.Item1.IsAlive);
                foreach (var x in _subscribers)
                {
                    object target = x.Item1?.Target;
                    if (x.Item3 != null || target != null)
                        subscribers.Add(x.Item3 ?? (Action<TPayload>)Delegate.CreateDelegate(typeof(Action<TPayload>), target, x.Item2));
                }
            }

            foreach (var subscriber in subscribers)
                subscriber(payload);
        }
    }
}
