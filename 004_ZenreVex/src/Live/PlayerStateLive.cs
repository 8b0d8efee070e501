using System;
using Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Live
{
    /// <summary>
    /// One player's state in a live hand as the extracted actions have left it: stack, bet on the
    /// street, last actions, shown cards and result.
    /// </summary>
    public class PlayerStateLive : IEquatable<PlayerStateLive>
    {
        public PlayerInfo PlayerInfo;

        public double Stacksize;
        public double BetAmount;

        public ActionTypes? LastAction;
        public ActionTypes? LastActionOnStreet;

        public IPocketCards PocketCards;

        public double? PotWon;
        public double? ReturnedBet;
        public double AmountWon;

        public int SeatNmb => PlayerInfo.SeatNmb;

        /// <summary>
        /// The position is kept on PlayerInfo; this reads it from there.
        /// </summary>
        public Positions Position => PlayerInfo.Position;

        public bool IsFolded => LastAction == ActionTypes.Fold;

        /// <summary>
        /// Can still act: not folded and not all-in.
        /// </summary>
        public bool IsActive => !IsFolded && Stacksize.IsGreaterZero();

        /// <summary>
        /// Before any action: the ante and the blind this player posted are off the stack, the
        /// blind is the bet.
        /// </summary>
        public static PlayerStateLive FromInitialPlayerFrame(PlayerFrame playerFrame, HandInfo handInfo)
        {
            var playerInfo = playerFrame.Player.Clone();
            var blindAmount = playerInfo.BlindAmount(handInfo);
            return new PlayerStateLive
            {
                PlayerInfo = playerInfo,
                Stacksize = Math.Max(0, playerInfo.InitialStacksize - handInfo.Ante) - blindAmount,
                BetAmount = blindAmount,
                PocketCards = playerFrame.PocketCards
            };
        }

        public static PlayerStateLive FromPlayerFrame(PlayerFrame playerFrame)
        {
            return new PlayerStateLive
            {
                PlayerInfo = playerFrame.Player,
                Stacksize = playerFrame.Stacksize,
                BetAmount = playerFrame.BetAmount,
                LastAction = playerFrame.LastAction.ActionType,
                LastActionOnStreet = playerFrame.LastActionOnStreet.ActionType,
                PocketCards = playerFrame.PocketCards,
                PotWon = playerFrame.PotWon,
                ReturnedBet = playerFrame.ReturnedBet
            };
        }

        public PlayerInHand ToPlayerInHand()
        {
            var player = PlayerInfo.ToPlayerInHand();
            player.PocketCards = PocketCards;
            player.PotWonAtSd = PotWon ?? 0;
            player.AmountWonInHand = AmountWon;
            return player;
        }

        public bool Equals(PlayerStateLive other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }

            return Equals(PlayerInfo, other.PlayerInfo) && Stacksize.IsAlmostEqual(other.Stacksize) && BetAmount.IsAlmostEqual(other.BetAmount)
                   && LastAction == other.LastAction && LastActionOnStreet == other.LastActionOnStreet;
        }

        public override string ToString()
        {
            return $"{PlayerInfo} LastAction:{LastAction} on Street:{LastActionOnStreet} BetAmount:{BetAmount} ({Stacksize})";
        }
    }
}
