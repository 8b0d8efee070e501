/*
 * Holds one player's live state within a hand: stack, current-street bet, cards, winnings, and the
 * last action both overall and on this street. The two action-type properties throw on read until
 * a value is known, and assigning one marks it known.
 */
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using JalriVo;
using System;

namespace ZenreVex.Live
{
    public class PlayerFrame
    {
        /// <summary>
        /// Stack without showdown winnings; e.g. Stacksize 150 with PotWon 40 gives 110, and a null
        /// PotWon leaves Stacksize unchanged.
        /// </summary>
        public double StacksizeExceptPotWon => PotWon.HasValue ? Stacksize - PotWon.Value : Stacksize;

        public PlayerInfo Player;
        public double Stacksize;
        public double BetAmount;
        public LiveActionType LastAction;
        public LiveActionType LastActionOnStreet;
        public IPocketCards PocketCards;
        /// <summary>
        /// Null means no win recorded; PlayerFramesSet.FromHand sets it, and ReturnedBet, only for
        /// complete hands.
        /// </summary>
        public double? PotWon;

        public double? ReturnedBet;

        /// <summary>
        /// Starts from the player's own seat record, then overwrites stack and cards, with cards
        /// null when unknown.
        /// </summary>
        public PlayerSeatInfoLive ToPlayerSeatInfoLive()
        {
            var playerSeatInfoLive = Player.ToPlayerSeatInfoLive();
            playerSeatInfoLive.Stacksize = Stacksize;
            playerSeatInfoLive.PocketCards = PocketCards?.AbbreviationAhJs;
            return playerSeatInfoLive;
        }

        /// <summary>
        /// Reading throws InvalidOperationException while the action is unknown; assigning, even
        /// null, marks it known and clears IsUndefinedAmongBetRaise.
        /// </summary>
        public ActionTypes? LastActionType
        {
            get
            {
                if (!LastAction.IsKnown) throw new InvalidOperationException("LastActionType is not known");
                return LastAction.ActionType;
            }
            set
            {
                LastAction.IsKnown = true;
                LastAction.IsUndefinedAmongBetRaise = false;
                LastAction.ActionType = value;
            }
        }

        public ActionTypes? LastActionOnStreetType
        {
            get
            {
                if (!LastActionOnStreet.IsKnown) throw new InvalidOperationException("LastActionOnStreetType is not known");
                return LastActionOnStreet.ActionType;
            }
            set
            {
                LastActionOnStreet.IsKnown = true;
                LastActionOnStreet.IsUndefinedAmongBetRaise = false;
                LastActionOnStreet.ActionType = value;
            }
        }

        /// <summary>
        /// Reads through LastActionType, so it throws instead of returning false when the last
        /// action is unknown.
        /// </summary>
        public bool IsFolded
        {
            get
            {
                return LastActionType == ActionTypes.Fold;
            }
        }

        public PlayerFrame Clone()
        {
            return new PlayerFrame
            {
                Player = Player.Clone(),
                Stacksize = Stacksize,
                BetAmount = BetAmount,
                LastActionOnStreet = LastActionOnStreet,
                PocketCards = PocketCards,
                LastAction = LastAction,
                PotWon = PotWon,
                ReturnedBet = ReturnedBet
            };
        }

        public override string ToString()
        {
            var str = $"{Player} LastAction:{LastAction.ToString().ToUpper()} on Street:{LastActionOnStreet.ToString().ToUpper()} BetAmount:{BetAmount}  ({Stacksize})";
            // A null or zero value compares false with > 0, so it is left out.
            if (PotWon > 0)
                str += $" PotWon={PotWon}";
            if (ReturnedBet > 0)
                str += $" ReturnedBet={ReturnedBet}";
            return str;
        }
    }
}
