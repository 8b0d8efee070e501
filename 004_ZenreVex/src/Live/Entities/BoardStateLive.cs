using JalriVo;
using ZenreVex.ParseAndProcess.Helpers;
using ZenreVex.Poker;

namespace ZenreVex.Live.Entities
{
    /// <summary>
    /// The board of a live hand as far as it has been dealt; null before the flop.
    /// </summary>
    public class BoardStateLive
    {
        public Board Board;

        public void HandleDeal(DealLive action)
        {
            Board = new Board(action.Board);
        }

        public void CompareOrThrow(BoardStateLive other)
        {
            if (Board?.Cards.ToCardsString() != other.Board?.Cards.ToCardsString())
            {
                throw new InvalidHandLiveDataException($"Comparing two states has failed: Board {Board?.Cards.ToCardsString()} vs. {other.Board?.Cards.ToCardsString()}");
            }
        }
    }
}
