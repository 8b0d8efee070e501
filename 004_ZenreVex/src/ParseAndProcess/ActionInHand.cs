/*
 * Holds one action together with every figure worked out for it, as public fields that the
 * processing step writes and later code reads. An action built from side-software messages starts
 * with only Nickname, Type, Amount and Street set, so the other fields keep their defaults until
 * Process runs. ActionParsedData sits beside it with the room's own reading of the action.
 */
using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// One action of a hand. Amount is as read (a raise as its room writes it); Process fills the
    /// rest.
    /// </summary>
    public class ActionInHand
    {
        public string Nickname;
        public ActionTypes Type;
        public Streets Street;
        public Positions Position;
        public int IndexOnStreet;
        public double Amount;
        /// <summary>
        /// Initialised here, so ParsedData is never null on a new action, even when the room states
        /// nothing.
        /// </summary>
        public ActionParsedData ParsedData = new ActionParsedData();

        public bool IsHero;
        public bool IsHeroLeftInHand;
        public bool IsHeroByConfigLeftInHand;
        public bool IsReg;
        public bool IsFish;
        public bool IsFishOrAtLeast2RegsLeft;
        public bool IsRegVsFishAction;
        public bool DoesOnlyUserLeftAsOpponent;
        /// <summary>
        /// A byte, so the count lies from 0 to 255.
        /// </summary>
        public byte PlayersLeftInHand;
        /// <summary>
        /// Has no initial value, unlike ParsedData, so it stays null until set.
        /// </summary>
        public List<string> VillainsLeftInHand;
        public bool PostedStraddle;
        public bool IsDynamicallyProcessed;

        public double Stacksize;
        public double StacksizeInBB;
        public double StacksizeInM;
        public double StacksizeToInitialPot;
        public double EffStacksize;
        public double EffStacksizeInBB;
        public double EffStacksizeInM;
        public double EffStacksizeToInitPot;
        public double EffStacksizeToPot;
        public double EffStacksizeToPrevAction;
        public double EffStacksizeAmongVpiped;
        public double EffStacksizeAmongVpipedInBB;
        public double EffStacksizeAmongVpipedInM;

        public double AmountEff;
        public double AmountEffInBB;
        public double AmountEffInM;
        public double AmountToCall;
        public double AmountInvestedByAction;
        public double AmountToEffectiveStack;
        public double AmountToInitialPot;
        public double AmountToPot;
        public double AmountToPrevAction;
        public double BetAmountEff;
        public double PotBeforeAction;
        public double EffPotBeforeAction;
        public double InitialPotOnStreet;
        public double InvestmentInHand;

        public Range PossibleBetAmountRange;
        /// <summary>
        /// Empty (0 to 0) until Process finds a raise possible.
        /// </summary>
        public Range PossibleRaiseAmountRange = new Range(0, 0);
        public bool IsRaisePossible;
        public bool IsRaiseNotAllinPossible;
        public bool IsCallAllinPossible;
        public bool IsCallNotAllinPossible;
        public bool IsAllin;
        public bool IsAlmostAllin;

        public bool HadLimpOpportunity;
        public bool IsLimp;
        public bool NotFoldHappedBefore;
        public bool IsNotFirstIn;
        public bool IsFirstRaiseActionOnStreet;
        public bool IsFirstRaiseActionOnStreetPossible;
        public bool IsFirstPlayersActionOnStreet;
        public bool IsLastPlayersActionOnStreet;
        public bool IsLastNotFoldActionOnStreet;

        public bool IsInPositionToPlayersLeft;
        public bool IsOutOfPositionToPlayersLeft;
        public bool IsInPositionToPlayersVpiped;
        public bool IsOutOfPositionToPlayersVpiped;

        public string PreviousActionStamp;
        public string ShortAbbr;
        /// <summary>
        /// These hold references to other actions, not copies, so a change to a linked action shows
        /// through here.
        /// </summary>
        public ActionInHand PreviousNonFoldAction;
        public ActionInHand NextPlayersAction;
        public PlayerInHand NextPlayerToAct;
        public ActionTypes? NextVpipedVillainsAction;

        /// <summary>
        /// Joins Street, Nickname, Type and Amount with spaces. Amount is formatted by the current
        /// culture, so the decimal separator can differ between machines.
        /// </summary>
        public override string ToString()
        {
            return $"{Street} {Nickname} {Type} {Amount}";
        }
    }

    /// <summary>
    /// What the hand history itself said of an action, where the room writes it.
    /// </summary>
    public class ActionParsedData
    {
        /// <summary>
        /// Each member is nullable, so null can mark that the history did not state that item.
        /// </summary>
        public ActionTypes? Type;
        public bool? IsAllin;
        public bool? IsCapped;
    }
}
