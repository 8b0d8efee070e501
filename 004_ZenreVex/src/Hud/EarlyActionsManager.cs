/*
 * Holds back messages for a game until that game's StartHand arrives. A StartHand marks the game
 * as started and hands out, then forgets, any held messages. A later message for a started game
 * returns true with no list. A message for a game that has not started is stored and returns
 * false. Both collections are static, and nothing here removes started games.
 */
namespace ZenreVex.Hud
{
    using global::Common;
    using System.Collections.Generic;

    public class EarlyActionsManager
    {
        private static Dictionary<long, List<IDynamicMessageData>> earlyActions = new Dictionary<long, List<IDynamicMessageData>>();
        private static HashSet<long> startedHands = new HashSet<long>();

        public static bool OnMessageReceived(IDynamicMessageData data, out List<IDynamicMessageData> earlyActions)
        {
            if (data.Type == DynamicMessageTypes.StartHand)
            {
                startedHands.Add(data.GameNumber);

                // When nothing was held, TryGetValue leaves earlyActions null.
                if (EarlyActionsManager.earlyActions.TryGetValue(data.GameNumber, out earlyActions))
                    EarlyActionsManager.earlyActions.Remove(data.GameNumber);

                return true;
            }

            earlyActions = null;

            if (startedHands.Contains(data.GameNumber))
                return true;

            EarlyActionsManager.earlyActions.AddOrAddToList(data.GameNumber, data);
            return false;
        }
    }
}
