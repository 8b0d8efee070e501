/*
 * Holds one seated player's fixed, pre-action facts: seat, nickname, position, starting stack,
 * hero flag and the kinds of blind posted. It converts to and from the parser's PlayerInHand and
 * to PlayerSeatInfoLive, keeping the same fields apart from naming. Blind queries read these flags
 * against a HandInfo for the amounts. Equality and hashing cover all eleven fields, while IsSame
 * matches on seat alone.
 */
namespace ZenreVex.Live
{
    using System;

    using ZenreVex.ParseAndProcess;
    using ZenreVex.Poker;

    using JalriVo;

    public class PlayerInfo : IEquatable<PlayerInfo>
    {
        public int SeatNmb;

        public string Nickname;

        public Positions Position;

        public bool IsDealer;

        public double InitialStacksize;

        public bool PostedBigBlind;

        public bool PostedSmallBlind;

        public bool PostedBigBlindOutOfQueue;

        public bool PostedSmallBlindOutOfQueue;

        public bool PostedStraddle;

        public bool IsHero;

        /// <summary>
        /// True for any forced post, in queue or out of queue, including a straddle.
        /// </summary>
        public bool IsBlindPoster => PostedBigBlind || PostedSmallBlind || PostedBigBlindOutOfQueue || PostedSmallBlindOutOfQueue
                                    || PostedStraddle;

        /// <summary>
        /// Once the hand has a straddle, only the straddler counts as the biggest blind, so a
        /// big-blind poster then gets false.
        /// </summary>
        public bool IsPostedBiggestBlind(HandInfo handInfo)
        {
            if (handInfo.HasStraddle)
            {
                return PostedStraddle;
            }

            if (PostedBigBlind)
            {
                return true;
            }

            if (PostedBigBlindOutOfQueue)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Flags are tested big blind first, then small blind, then straddle, so a player with
        /// several flags gets the first match. The amount is capped at what remains after the ante
        /// and floored at zero. For example, BBAmount 2, stack 1.5 and ante 0.5 give min(2, 1.0) =
        /// 1.0. With a stack of 0.3 the cap is -0.2, and the floor turns it into 0.
        /// </summary>
        public double BlindAmount(HandInfo hand)
        {
            double result;

            if (PostedBigBlind || PostedBigBlindOutOfQueue)
            {
                result = hand.BBAmount;
            }
            else if (PostedSmallBlind || PostedSmallBlindOutOfQueue)
            {
                result = hand.SBAmount;
            }
            else if (PostedStraddle)
            {
                result = hand.Straddle;
            }
            else
            {
                result = 0;
            }

            return Math.Max(0, Math.Min(result, this.InitialStacksize - hand.Ante));
        }

        /// <summary>
        /// InitialStacksize becomes Stacksize. Position is not carried over to the seat info.
        /// </summary>
        public PlayerSeatInfoLive ToPlayerSeatInfoLive()
        {
            return new PlayerSeatInfoLive
                       {
                           SeatNmb = SeatNmb,
                           Nickname = Nickname,
                           Stacksize = InitialStacksize,
                           IsDealer = IsDealer,
                           PostedSmallBlind = PostedSmallBlind,
                           PostedBigBlindOutOfQueue = PostedBigBlindOutOfQueue,
                           PostedBigBlind = PostedBigBlind,
                           PostedSmallBlindOutOfQueue = PostedSmallBlindOutOfQueue,
                           PostedStraddle = PostedStraddle,
                           IsHero = IsHero
                       };
        }

        /// <summary>
        /// The PlayerInHand is built with a null constructor argument. The in-queue blind flags map
        /// to its PostedBigBlindFirst and PostedSmallBlindFirst.
        /// </summary>
        public PlayerInHand ToPlayerInHand()
        {
            return new PlayerInHand(null)
                       {
                           Nickname = Nickname,
                           SeatNmb = SeatNmb,
                           Position = Position,
                           IsDealer = IsDealer,
                           InitialStacksize = InitialStacksize,
                           PostedBigBlindFirst = PostedBigBlind,
                           PostedSmallBlindFirst = PostedSmallBlind,
                           PostedBigBlindOutOfQueue = PostedBigBlindOutOfQueue,
                           PostedSmallBlindOutOfQueue = PostedSmallBlindOutOfQueue,
                           PostedStraddle = PostedStraddle,
                           IsHero = IsHero
                       };
        }

        /// <summary>
        /// Reverse of ToPlayerInHand, reading the First-suffixed flags back into the plain blind
        /// flags.
        /// </summary>
        public static PlayerInfo FromPlayerInHand(PlayerInHand player)
        {
            return new PlayerInfo
                       {
                           SeatNmb = player.SeatNmb,
                           Nickname = player.Nickname,
                           Position = player.Position,
                           IsDealer = player.IsDealer,
                           InitialStacksize = player.InitialStacksize,
                           PostedBigBlindOutOfQueue = player.PostedBigBlindOutOfQueue,
                           PostedBigBlind = player.PostedBigBlindFirst,
                           PostedSmallBlindOutOfQueue = player.PostedSmallBlindOutOfQueue,
                           PostedSmallBlind = player.PostedSmallBlindFirst,
                           PostedStraddle = player.PostedStraddle,
                           IsHero = player.IsHero
                       };
        }

        /// <summary>
        /// Copies all eleven fields, so the copy compares equal to the source until either one is
        /// changed.
        /// </summary>
        public PlayerInfo Clone()
        {
            return new PlayerInfo
            {
                SeatNmb = SeatNmb,
                Nickname = Nickname,
                Position = Position,
                IsDealer = IsDealer,
                InitialStacksize = InitialStacksize,
                PostedStraddle = PostedStraddle,
                PostedBigBlindOutOfQueue = PostedBigBlindOutOfQueue,
                PostedBigBlind = PostedBigBlind,
                PostedSmallBlindOutOfQueue = PostedSmallBlindOutOfQueue,
                PostedSmallBlind = PostedSmallBlind,
                IsHero = IsHero
            };
        }

        /// <summary>
        /// Matches on seat number only, so two records for the same seat with different stacks or
        /// flags still count as the same player. other must not be null, or the member access
        /// throws.
        /// </summary>
        public bool IsSame(PlayerInfo other)
        {
            return SeatNmb == other.SeatNmb;
        }

        public override string ToString()
        {
            return $"Seat {SeatNmb}: {Nickname} ({InitialStacksize}) {(Position == Positions.UndefinedPos ? "UndefinedPos" : Position.ToString())}";
        }

        /// <summary>
        /// Compares every field, unlike IsSame. Using double.Equals for the stack means two NaN
        /// stacks compare equal.
        /// </summary>
        public bool Equals(PlayerInfo other)
        {
            if (ReferenceEquals(null, other))
            {
                return false;
            }
            if (ReferenceEquals(this, other))
            {
                return true;
            }
            return SeatNmb == other.SeatNmb && string.Equals(Nickname, other.Nickname) && Position == other.Position
                   && IsDealer == other.IsDealer && InitialStacksize.Equals(other.InitialStacksize)
                   && PostedBigBlind == other.PostedBigBlind && PostedSmallBlind == other.PostedSmallBlind
                   && PostedBigBlindOutOfQueue == other.PostedBigBlindOutOfQueue && PostedSmallBlindOutOfQueue == other.PostedSmallBlindOutOfQueue
                   && PostedStraddle == other.PostedStraddle && IsHero == other.IsHero;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // The exact-type check keeps an instance of a derived class from ever equalling a
            // PlayerInfo.
            if (obj.GetType() != this.GetType())
            {
                return false;
            }

            return Equals((PlayerInfo)obj);
        }

        public override int GetHashCode()
        {
            // Overflow wraps here instead of throwing. Each field is folded in by multiplying by
            // 397 and XOR-ing. These are the same fields Equals compares, so equal objects hash
            // alike. The fields are public and mutable, so a change after use as a hash key
            // changes the hash.
            unchecked
            {
                var hashCode = this.SeatNmb;
                hashCode = (hashCode * 397) ^ (Nickname != null ? Nickname.GetHashCode() : 0);
                hashCode = (hashCode * 397) ^ (int)Position;
                hashCode = (hashCode * 397) ^ IsDealer.GetHashCode();
                hashCode = (hashCode * 397) ^ InitialStacksize.GetHashCode();
                hashCode = (hashCode * 397) ^ PostedBigBlind.GetHashCode();
                hashCode = (hashCode * 397) ^ PostedSmallBlind.GetHashCode();
                hashCode = (hashCode * 397) ^ PostedBigBlindOutOfQueue.GetHashCode();
                hashCode = (hashCode * 397) ^ PostedSmallBlindOutOfQueue.GetHashCode();
                hashCode = (hashCode * 397) ^ PostedStraddle.GetHashCode();
                hashCode = (hashCode * 397) ^ IsHero.GetHashCode();
                return hashCode;
            }
        }
    }
}
