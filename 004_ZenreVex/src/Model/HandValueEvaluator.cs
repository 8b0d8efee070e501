/*
 * Turns Hold'em pocket cards and a street's board into HandValues flags. GetHandValueMask rates
 * the combined cards with HandMaskEvaluator and maps the made hand through ToHandValue, which uses
 * ToPairValue for one pair. Before the river it then adds draw flags from DrawEvaluate_Holdem.
 */
using System.Collections.Generic;
using System.Linq;
using HandEvaluator;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    /// <summary>
    /// Finds the HandValues of Hold'em pocket cards on the board as it stands on a street.
    /// </summary>
    public static class HandValueEvaluator
    {
        /// <summary>
        /// Without the board (withBoard false), a made hand no better than the board's own counts as
        /// high card, so only what the pocket cards add is told. Draws are told on the flop and
        /// turn, backdoor flush draws on the flop only. None when the street is not dealt.
        /// </summary>
        public static HandValues GetHandValueMask(List<Card> pocketCards, Board board, Streets street, bool withBoard)
        {
            if (street == Streets.Preflop || board.IsEmptyOnStreet(street))
                return HandValues.None;

            // The street's number is used as the count of board cards dealt by it, so cards of
            // later streets are left out.
            List<Card> boardCards = board.Cards.Take((int)street).ToList();
            ulong boardMask = boardCards.ToHoldemHandCardsMask();
            PokerHands handType = HandMaskEvaluator.GetHandType(boardMask | pocketCards.ToHoldemHandCardsMask());
            // E.g. board K-K-7 with A-Q rates Pair both with and without the pocket cards. Without
            // the board that gives HighCard; with it, ToPairValue returns PairOnBoard.
            HandValues result = !withBoard && handType == HandMaskEvaluator.GetHandType(boardMask)
                ? HandValues.HighCard
                : ToHandValue(handType, pocketCards, boardCards);

            if (street == Streets.River)
                return result;

            DrawEvaluationResult draws = new DrawEvaluate_Holdem(pocketCards, boardCards).Evaluate();
            // A flush or better leaves out flush draws, and a straight or better leaves out
            // straight draws. Otherwise a made value and draws are combined, e.g. TopPair |
            // FlushDraw.
            if (handType < PokerHands.Flush && draws.FlushDraw)
                result |= HandValues.FlushDraw;
            if (handType < PokerHands.Flush && draws.Backdoor && street == Streets.Flop)
                result |= HandValues.BackdoorFlushDraw;
            if (handType < PokerHands.Straight && draws.StraightDraw)
                result |= HandValues.StraightDraw;
            if (handType < PokerHands.Straight && draws.Gutshot)
                result |= HandValues.Gutshot;
            return result;
        }

        private static HandValues ToHandValue(PokerHands handType, List<Card> pocketCards, List<Card> boardCards)
        {
            switch (handType)
            {
                case PokerHands.Pair:
                    return ToPairValue(pocketCards, boardCards);
                case PokerHands.TwoPair:
                    return HandValues.TwoPair;
                case PokerHands.Trips:
                    // Trips made with a pocket pair are a set; with one pocket card they are
                    // trips.
                    return pocketCards.IsPair() ? HandValues.Set : HandValues.Trips;
                case PokerHands.Straight:
                    return HandValues.Straight;
                case PokerHands.Flush:
                    return HandValues.Flush;
                case PokerHands.FullHouse:
                    return HandValues.FullHouse;
                case PokerHands.FourOfAKind:
                    return HandValues.Quads;
                case PokerHands.StraightFlush:
                    return HandValues.StraightFlush;
                default:
                    return HandValues.HighCard;
            }
        }

        private static HandValues ToPairValue(List<Card> pocketCards, List<Card> boardCards)
        {
            int top = boardCards.Max(x => x.Rank);
            int bottom = boardCards.Min(x => x.Rank);
            // A pocket pair is checked first, since its rank can't be on the board here (that
            // would rate Trips). With board Q-8-4, 99 is MiddlePair, AA Overpair and 22 Underpair.
            if (pocketCards.IsPair())
            {
                int pairRank = pocketCards[0].Rank;
                return pairRank > top ? HandValues.Overpair : pairRank < bottom ? HandValues.Underpair : HandValues.MiddlePair;
            }

            // No pocket card matches the board, so the pair is the board's own. This is reached
            // only with withBoard true; otherwise the earlier check already gave HighCard.
            Card paired = pocketCards.FirstOrDefault(x => boardCards.ContainsCardNumber(x.Rank));
            if (paired == null)
                return HandValues.PairOnBoard;
            return paired.Rank == top ? HandValues.TopPair : paired.Rank == bottom ? HandValues.BottomPair : HandValues.MiddlePair;
        }
    }
}
