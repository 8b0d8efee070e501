using System;
using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Hands a player's changed data to the views subscribed to that player, keyed by an id (e.g. a
    /// filter's), the player and an optional game type id. One aggregator lives with one HUD.
    /// </summary>
    public class PlayerDataEventAggregator<T>
    {
        private readonly Dictionary<(int id, NicknameRoom player, int? gameTypeOptionId), List<Action<T>>> _subscribers =
            new Dictionary<(int, NicknameRoom, int?), List<Action<T>>>();

        private readonly object _lock = new object();

        public void Subscribe(int id, NicknameRoom player, int? gameTypeOptionId, Action<T> action)
        {
            lock (_lock)
            {
                var key = (id, player, gameTypeOptionId);
                if (!_subscribers.TryGetValue(key, out var actions))
                    _subscribers[key] = actions = new List<Action<T>>();
                actions.Add(action);
            }
        }

        public void OnDataChanged(NicknameRoom player, int id, int? gameTypeOptionId, T data)
        {
            Action<T>[] actions;
            lock (_lock)
            {
                if (!_subscribers.TryGetValue((id, player, gameTypeOptionId), out var list))
                    return;
                actions = list.ToArray();
            }

            foreach (var action in actions)
                action(data);
        }
    }
}
