using System;
using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Hands a player's changed data to the views that subscribed for that player under the same
    /// id and key.
    /// </summary>
    public class PlayerDataEventAggregator<T>
    {
        private readonly Dictionary<Tuple<int, NicknameRoom, object>, List<Action<T>>> _subscribers = new Dictionary<Tuple<int, NicknameRoom, object>, List<Action<T>>>();

        public void Subscribe(int id, NicknameRoom player, object key, Action<T> action)
        {
            lock (_subscribers)
            {
                var subscription = Tuple.Create(id, player, key);
                List<Action<T>> actions;
                if (!_subscribers.TryGetValue(subscription, out actions))
                    _subscribers[subscription] = actions = new List<Action<T>>();
                actions.Add(action);
            }
        }

        public void OnDataChanged(NicknameRoom player, int id, object key, T data)
        {
            List<Action<T>> actions;
            lock (_subscribers)
            {
                if (!_subscribers.TryGetValue(Tuple.Create(id, player, key), out actions))
                    return;
                actions = new List<Action<T>>(actions);
            }

            actions.ForEach(x => x(data));
        }
    }
}
