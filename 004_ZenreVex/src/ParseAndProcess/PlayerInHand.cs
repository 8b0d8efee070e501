using System.Collections.Generic;
using ZenreVex.Omaha;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// One seat of a hand: what was read for the player, and the figures Process adds.
    /// </summary>
    public class PlayerInHand
    {
        public PlayerInHand(Hand hand)
        {
        }

        public string Nickname;
        public int SeatNmb;
        public Positions Position;
        public int PositionIndex;
        public bool IsDealer;
        public bool IsHero;
        public bool IsReg;
        public bool IsSittingOut;
        public bool IsWaitForBB;
        public bool IsFirstToActInHand;

        /// <summary>
        /// The position anchor: the player who posted the big blind in turn.
        /// </summary>
        public bool IsHeroBigBlind => PostedBigBlindFirst;

        /// <summary>
        /// The fallback anchor when no big blind was posted: the button, two seats before the big
        /// blind (one heads-up).
        /// </summary>
        public bool IsHeroSmallBlind => IsDealer;

        public IPocketCards PocketCards;
        public bool IsCardsKnown => PocketCards != null;
        public PocketCardsHoldem PocketCardsHoldem => PocketCards as PocketCardsHoldem;
        public PocketCardsOmaha PocketCardsOmaha => PocketCards as PocketCardsOmaha;
        public int PreflopCardsNmb;

        public double PostedAnteAmount;
        public double PostedBigBlindAmount;
        public double PostedSmallBlindAmount;
        public bool PostedBigBlindFirst;
        public bool PostedSmallBlindFirst;
        public bool PostedBigBlindOutOfQueue;
        public bool PostedSmallBlindOutOfQueue;
        public bool PostedStraddle;

        public double InitialStacksize;
        public double InitialStacksizeInBB;
        public double InitialStacksizeInM;
        public double InitialStacksizeDynamic;
        public double InitialStacksizeInBBDynamic;
        public double Stacksize;
        public double StacksizeDynamic;
        public double StacksizeInBBDynamic;
        public double StacksizeOnHandsEnd;

        public double EffInitialStacksize;
        public double EffInitialStacksizeInBB;
        public double EffInitialStacksizeInM;
        public double EffInitialStackVsHero;
        public double EffInitialStackVsHeroInBB;
        public double EffInitialStackVsHeroInM;
        public double EffStackAmongNextPlayers;
        public double EffStackAmongNextPlayersInBB;
        public double EffStackAmongNextPlayersInM;
        public double EffStackOnFirstAction;
        public double EffStackAmongVpipedOnFirstAction;
        public double EffStacksizeInBBDynamic;
        public double? EffStacksizeVsHeroInBBDynamic;
        public double EstimatedInitialStackInNextHand;
        public double EstimatedInitialStackInNextHandInBB;
        public double EstimatedInitialStackInNextHandInM;
        public double EstimatedEffInitialStackInNextHand;
        public double EstimatedEffInitialStackInNextHandInBB;
        public double EstimatedEffInitialStackInNextHandInM;
        public Positions EstimatedPositionInNextHand;

        public double InvestmentInHand;
        /// <summary>
        /// What stayed in the pot: the investment less the bet returned.
        /// </summary>
        public double EffInvestmentInHand => InvestmentInHand - ReturnedBet;
        public double UncalledBet;
        public double ReturnedBet;
        public double PotWonAtSd;
        public double AmountWonInHand;
        public double AmountWonFromHero;
        public double RakePaid;
        public double MaxPotToWin;

        public double AllInEvInHand;
        public double AllInEvDiff;
        public double WinAllInChance;
        public string AllinHand;
        public Streets? AllinStreet;
        public Streets? AlmostAllinStreet;

        public bool IsFolded;
        public bool FoldedBeforeShowdown;
        public bool DidVpip;
        public bool OpenRaisedPreflop;
        public bool Did3betPreflop;
        public bool CalledOpenRaisePreflop;
        public bool Called3betPreflop;
        public bool SawFlop;
        public bool WentToSd;
        public bool IsWinner;

        public bool IsInPositionToHero;
        public bool IsInPosistionToHeroPreflop;
        public bool IsInPositionToHeroInNextHand;
        public bool IsInPosistionToHeroPreflopNextHand;
        public bool IsInPositionFlop;
        public bool IsOutOfPositionFlop;

        public Streets LastActionStreet;
        public Streets LastSeenStreet;
        public PreflopActionFacing PreflopActionFacing;
        /// <summary>
        /// The player's actions on each street, one letter an action (ActionTypes.ToShortAbr).
        /// </summary>
        public Dictionary<Streets, string> ActionStamps = new Dictionary<Streets, string>();
        public string TwoSortHiActionStamp;
        public PreflopActionRows PreflopActionRow;
        public PostflopActionRows FlopActionRow;
        public PostflopActionRows TurnActionRow;
        public PostflopActionRows RiverActionRow;

        public PlayerTournamentInfo TournamentInfo = new PlayerTournamentInfo();

        public string GetActionStamp(Streets street)
        {
            string stamp;
            return ActionStamps.TryGetValue(street, out stamp) ? stamp : null;
        }

        /// <summary>
        /// The preflop stamp, taken when two players reach the flop.
        /// </summary>
        public string GetTwoSortHiActionStamp()
        {
            return GetActionStamp(Streets.Preflop);
        }

        /// <summary>
        /// The forced chips the player puts in before acting: ante, blinds in turn, blinds out of
        /// queue and the straddle.
        /// </summary>
        public double AmountToInvestIntoBlinds(Hand hand)
        {
            return PostedAnteAmount + PostedBigBlindAmount + PostedSmallBlindAmount +
                   (PostedSmallBlindOutOfQueue ? hand.SBAmount : 0) +
                   (PostedBigBlindOutOfQueue ? hand.BBAmount : 0) +
                   (PostedStraddle ? hand.Straddle : 0);
        }
    }

    /// <summary>
    /// A player's tournament result as far as this hand tells it.
    /// </summary>
    public class PlayerTournamentInfo
    {
        public int Place;
        public double Prize;
        public bool LeftTournament;
        public double Bounty;
        public double RebuyAmount;
        public int RebuysCount;
    }
}
