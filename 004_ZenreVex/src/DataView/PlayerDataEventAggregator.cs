using System;
using System.Collections.Generic;
using Microsoft.Practices.Prism.Events;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Hands a player's changed data to the views that subscribed for that player under the same
    /// id and key; like the program's events, it holds the views weakly.
    /// </summary>
    public class PlayerDataEventAggregator<T>
    {
        private readonly Dictionary<Tuple<int, NicknameRoom, object>, CompositePresentationEvent<T>> _subscribers = new Dictionary<Tuple<int, NicknameRoom, object>, CompositePresentationEvent<T>>();

        public void Subscribe(int id, NicknameRoom player, object key, Action<T> action)
        {
            lock (_subscribers)
            {
                var subscription = Tuple.Create(id, player, key);
                CompositePresentationEvent<T> actions;
                if (!_subscribers.TryGetValue(subscription, out actions))
                    _subscribers[subscription] = actions = new CompositePresentationEvent<T>();
                actions.Subscribe(action);
            }
        }

        public void OnDataChanged(NicknameRoom player, int id, object key, T data)
        {
            CompositePresentationEvent<T> actions;
            lock (_subscribers)
            {
                if (!_subscribers.TryGetValue(Tuple.Create(id, player, key), out actions))
                    return;
            }

            actions.Publish(data);
        }
    }
}
