using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Hud
{
    /// <summary>
    /// The hands last played at a table window, the latest first.
    /// </summary>
    public interface IHandsOnTableProvider
    {
        IEnumerable<Hand> GetLastHandsOnTable(IntPtr tableHwnd);
    }

    /// <summary>
    /// Keeps the last hands finished at each table window, as many as the HUD menu lists.
    /// </summary>
    public class HandsOnTableProvider : IHandsOnTableProvider
    {
        private const int MaxHandsPerTable = 50;
        private readonly Dictionary<IntPtr, List<Hand>> _hands = new Dictionary<IntPtr, List<Hand>>();

        public void OnHandFinished(Hand hand)
        {
            if (hand.TableHwnd == IntPtr.Zero)
                return;

            lock (_hands)
            {
                if (!_hands.TryGetValue(hand.TableHwnd, out List<Hand> hands))
                    _hands[hand.TableHwnd] = hands = new List<Hand>();
                hands.RemoveAll(x => x.GameNumber == hand.GameNumber);
                hands.Insert(0, hand);
                if (hands.Count > MaxHandsPerTable)
                    hands.RemoveAt(hands.Count - 1);
            }
        }

        public void OnTableClosed(IntPtr tableHwnd)
        {
            lock (_hands)
                _hands.Remove(tableHwnd);
        }

        public IEnumerable<Hand> GetLastHandsOnTable(IntPtr tableHwnd)
        {
            lock (_hands)
                return _hands.TryGetValue(tableHwnd, out List<Hand> hands) ? hands.ToList() : new List<Hand>();
        }
    }
}
