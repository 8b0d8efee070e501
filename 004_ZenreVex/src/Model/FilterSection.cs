/*
 * Turns dictionaries of enum keys mapped to double values into typed filter fields: nullable
 * flags, Range bounds and a position. EnumParametersHelper holds the dictionary and reads it
 * through GetBool, GetDouble and GetRange. ActionParametersHelper and
 * HandOptionsParametersOverlayHelper call these helpers to fill their public fields. Those fields
 * are filled only inside Build, which returns the same object so it can be chained after the
 * constructor. Before Build runs, every nullable field is null and ContainsRegFishPars is false.
 * Build reads the dictionary once, so a later change to the dictionary is not reflected until
 * Build is called again.
 */
using ZenreVex.Common;
using ZenreVex.Poker;
using System.Collections.Generic;
using Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// Exposes each action parameter as a field. A null field means the dictionary had no key for
    /// it, except the PossibleBetAmount ranges, which are never null.
    /// </summary>
    public class ActionParametersHelper : EnumParametersHelper<ActionParameters>
    {
        public bool? IsFirstNonFoldActionOnStreet;

        public bool? IsLastNonFoldActionOnStreet;

        public bool? IsInPositionToEveryone;

        public bool? IsFirstPlayersActionOnStreet;

        public bool? IsLastPlayersActionOnStreet;

        public bool? IsHeroByNickname;

        public bool? OnlyAllin;

        public bool? ExcludeAllin;

        public bool? IsReg;

        public bool? IsFish;

        public bool? IsFishOrAtLeast2RegsLeft;

        public bool? IsRaisePossible;

        public bool? IsHeroLeftInHand;

        public bool? IsNotHeroByNickname;

        public bool? IsCallAllinPossible;

        public bool? IsCallNotAllinPossible;

        public bool? IsRaiseNotAllinPossible;

        public bool? IsOutOfPositionToEveryone;

        public bool? IsFirstRaiseOnStreet;

        public bool? IsInPositionPostflopToAllVpiped;

        public bool? IsOutOfPositionPostflopToAllVpiped;

        public bool? IsFirstRaiseOnStreetPossible;

        /// <summary>
        /// Unlike the nullable flags around it, this is plain bool. Build sets it from key presence
        /// alone.
        /// </summary>
        public bool ContainsRegFishPars;

        public bool? PostedStraddle;

        public bool? NotPostedStraddle;

        public bool? IsLimp;

        public bool? IsNotLimp;

        public bool? HadLimpOpp;

        /// <summary>
        /// Each Range is null when neither its Left nor its Right key is present; see GetRange for
        /// the defaults used when only one is present.
        /// </summary>
        public Range AmountInBBRange;
        public Range AmountToPotRange;
        public Range AmountToInitialPotRange;
        public Range AmountInMRange;
        public Range AmountToPrevActionRange;
        public Range PotBeforeActionRange;
        public Range StacksizeToInitPotRange;
        public Range StacksizeInBBRange;
        public Range StacksizeInMRange;

        public Range EffStacksizeInBBRange;
        public Range EffStacksizeInMRange;
        public Range EffStacksizeToInitPotRange;
        public Range EffStacksizeToPrevActionRange;
        public Range EffStacksizeToPotRange;

        public Range EffStacksizeAmongVpipedInBBRange;
        public Range EffStacksizeAmongVpipedInMRange;

        public Range PossibleCallRangeInBBRange;
        public Range PossibleRaiseRangeInBBRange;
        public Range PossibleBetAmountInBBRange;

        public Range PossibleCallRangeInMRange;
        public Range PossibleRaiseRangeInMRange;
        public Range PossibleBetAmountInMRange;

        public Range PossibleCallRangeToPotRange;
        public Range PossibleRaiseRangeToPotRange;
        public Range PossibleBetAmountToPotRange;

        public Range PossibleCallRangeToInitialPotRange;
        public Range RangePossibleRaiseRangeToInitialPot;
        public Range PossibleBetAmountToInitialPotRange;

        public Range PossibleCallRangeToPrevActionRange;
        public Range PossibleRaiseRangeToPrevActionRange;
        public Range PossibleBetAmountToPrevActionRange;

        public Range BetSizeToEffStackRange;

        public Range PossibleCallRangeToEffStacksizeRange;
        public Range PossibleRaiseRangeToEffStacksizeRange;

        public Range PlayersLeftInHandRange;

        /// <summary>
        /// Stores the dictionary reference through the base constructor; no field is filled until
        /// Build is called.
        /// </summary>
        public ActionParametersHelper(Dictionary<ActionParameters, double> pars)
            : base(pars)
        {
        }

        /// <summary>
        /// Fills every field from the current dictionary and returns this. Calling it again
        /// overwrites all fields with fresh values.
        /// </summary>
        public ActionParametersHelper Build()
        {
            IsFirstNonFoldActionOnStreet = GetBool(ActionParameters.IsFirstNonFoldActionOnStreet);
            IsLastNonFoldActionOnStreet = GetBool(ActionParameters.IsLastNonFoldActionOnStreet);
            IsInPositionToEveryone = GetBool(ActionParameters.IsInPositionToEveryone);
            IsFirstPlayersActionOnStreet = GetBool(ActionParameters.IsFirstPlayersActionOnStreet);
            IsLastPlayersActionOnStreet = GetBool(ActionParameters.IsLastPlayersActionOnStreet);
            IsHeroByNickname = GetBool(ActionParameters.IsHeroByNickname);
            OnlyAllin = GetBool(ActionParameters.OnlyAllin);
            ExcludeAllin = GetBool(ActionParameters.ExcludeAllin);
            IsReg = GetBool(ActionParameters.IsReg);
            IsFish = GetBool(ActionParameters.IsFish);
            IsFishOrAtLeast2RegsLeft = GetBool(ActionParameters.IsFishOrAtLeast2RegsLeft);
            IsRaisePossible = GetBool(ActionParameters.IsRaisePossible);
            IsHeroLeftInHand = GetBool(ActionParameters.IsHeroLeftInHand);
            IsNotHeroByNickname = GetBool(ActionParameters.IsNotHeroByNickname);
            IsCallAllinPossible = GetBool(ActionParameters.IsCallAllinPossible);
            IsCallNotAllinPossible = GetBool(ActionParameters.IsCallNotAllinPossible);
            IsRaiseNotAllinPossible = GetBool(ActionParameters.IsRaiseNotAllinPossible);
            IsOutOfPositionToEveryone = GetBool(ActionParameters.IsOutOfPositionToEveryone);
            IsFirstRaiseOnStreet = GetBool(ActionParameters.IsFirstRaiseOnStreet);
            IsInPositionPostflopToAllVpiped = GetBool(ActionParameters.IsInPositionPostflopToAllVpiped);
            IsOutOfPositionPostflopToAllVpiped = GetBool(ActionParameters.IsOutOfPositionPostflopToAllVpiped);
            IsFirstRaiseOnStreetPossible = GetBool(ActionParameters.IsFirstRaiseOnStreetPossible);
            PostedStraddle = GetBool(ActionParameters.PostedStraddle);
            NotPostedStraddle = GetBool(ActionParameters.NotPostedStraddle);
            IsLimp = GetBool(ActionParameters.IsLimp);
            IsNotLimp = GetBool(ActionParameters.IsNotLimp);
            HadLimpOpp = GetBool(ActionParameters.HadLimpOpp);


            // This tests whether the keys are present, not their values. A dictionary holding
            // IsReg = 0 still sets this to true even though IsReg itself becomes false.
            ContainsRegFishPars = Pars.ContainsKey(ActionParameters.IsReg) || Pars.ContainsKey(ActionParameters.IsFish) || Pars.ContainsKey(ActionParameters.IsFishOrAtLeast2RegsLeft);

            AmountInBBRange = GetRange(ActionParameters.AmountInBBLeft, ActionParameters.AmountInBBRight);
            AmountToPotRange = GetRange(ActionParameters.AmountToPotLeft, ActionParameters.AmountToPotRight);
            AmountToInitialPotRange = GetRange(ActionParameters.AmountToInitialPotLeft, ActionParameters.AmountToInitialPotRight);
            AmountInMRange = GetRange(ActionParameters.AmountInMLeft, ActionParameters.AmountInMRight);
            AmountToPrevActionRange = GetRange(ActionParameters.AmountToPrevActionLeft, ActionParameters.AmountToPrevActionRight);
            PotBeforeActionRange = GetRange(ActionParameters.PotBeforeActionLeft, ActionParameters.PotBeforeActionRight);
            StacksizeToInitPotRange = GetRange(ActionParameters.StacksizeToInitPotLeft, ActionParameters.StacksizeToInitPotRight);
            StacksizeInBBRange = GetRange(ActionParameters.StacksizeInBBLeft, ActionParameters.StacksizeInBBRight);
            StacksizeInMRange = GetRange(ActionParameters.StacksizeInMLeft, ActionParameters.StacksizeInMRight);

            EffStacksizeInBBRange = GetRange(ActionParameters.EffStacksizeInBBLeft, ActionParameters.EffStacksizeInBBRight);
            EffStacksizeInMRange = GetRange(ActionParameters.EffStacksizeInMLeft, ActionParameters.EffStacksizeInMRight);
            EffStacksizeToInitPotRange = GetRange(ActionParameters.EffStacksizeToInitPotLeft, ActionParameters.EffStacksizeToInitPotRight);
            EffStacksizeToPrevActionRange = GetRange(ActionParameters.EffStacksizeToPrevActionLeft, ActionParameters.EffStacksizeToPrevActionRight);
            EffStacksizeToPotRange = GetRange(ActionParameters.EffStacksizeToPotLeft, ActionParameters.EffStacksizeToPotRight);

            EffStacksizeAmongVpipedInBBRange = GetRange(ActionParameters.EffStacksizeAmongVpipedInBBLeft,
                ActionParameters.EffStacksizeAmongVpipedInBBRight);
            EffStacksizeAmongVpipedInMRange = GetRange(ActionParameters.EffStacksizeAmongVpipedInMLeft,
                ActionParameters.EffStacksizeAmongVpipedInMRight);

            PossibleCallRangeInBBRange = GetRange(ActionParameters.PossibleCallRangeInBBLeft,
                ActionParameters.PossibleCallRangeInBBRight);
            PossibleRaiseRangeInBBRange = GetRange(
                ActionParameters.PossibleRaiseRangeInBBLeft, ActionParameters.PossibleRaiseRangeInBBRight);
            // Unlike GetRange, this reads only a Left key and always builds a Range. With no key
            // the result is [0, +infinity), so the field is never null. For example,
            // PossibleBetAmountInBBLeft = 3 gives [3, +infinity). The other PossibleBetAmount
            // fields below follow the same pattern.
            PossibleBetAmountInBBRange = new Range(GetDouble(ActionParameters.PossibleBetAmountInBBLeft) ?? 0, double.PositiveInfinity);

            PossibleCallRangeInMRange = GetRange(ActionParameters.PossibleCallRangeInMLeft,
                ActionParameters.PossibleCallRangeInMRight);
            PossibleRaiseRangeInMRange = GetRange(
                ActionParameters.PossibleRaiseRangeInMLeft, ActionParameters.PossibleRaiseRangeInMRight);
            PossibleBetAmountInMRange = new Range(GetDouble(ActionParameters.PossibleBetAmountInMLeft) ?? 0, double.PositiveInfinity);

            PossibleCallRangeToPotRange = GetRange(ActionParameters.PossibleCallRangeToPotLeft,
                ActionParameters.PossibleCallRangeToPotRight);
            PossibleRaiseRangeToPotRange = GetRange(
                ActionParameters.PossibleRaiseRangeToPotLeft, ActionParameters.PossibleRaiseRangeToPotRight);
            PossibleBetAmountToPotRange = new Range(GetDouble(ActionParameters.PossibleBetAmountToPotLeft) ?? 0, double.PositiveInfinity);

            PossibleCallRangeToInitialPotRange = GetRange(ActionParameters.PossibleCallRangeToInitialPotLeft,
                ActionParameters.PossibleCallRangeToInitialPotRight);
            // The field name differs in word order from its siblings, but it is filled from the
            // PossibleRaiseRangeToInitialPot Left and Right keys like they are.
            RangePossibleRaiseRangeToInitialPot = GetRange(
                ActionParameters.PossibleRaiseRangeToInitialPotLeft, ActionParameters.PossibleRaiseRangeToInitialPotRight);
            PossibleBetAmountToInitialPotRange = new Range(GetDouble(ActionParameters.PossibleBetAmountToInitialPotLeft) ?? 0, double.PositiveInfinity);

            PossibleCallRangeToPrevActionRange = GetRange(ActionParameters.PossibleCallRangeToPrevActionLeft,
                ActionParameters.PossibleCallRangeToPrevActionRight);
            PossibleRaiseRangeToPrevActionRange = GetRange(
                ActionParameters.PossibleRaiseRangeToPrevActionLeft, ActionParameters.PossibleRaiseRangeToPrevActionRight);
            PossibleBetAmountToPrevActionRange = new Range(GetDouble(ActionParameters.PossibleBetAmountToPrevActionLeft) ?? 0, double.PositiveInfinity);

            // These three are plain GetRange pairs, so each is null when neither of its keys is
            // present.
            BetSizeToEffStackRange = GetRange(ActionParameters.BetSizeToEffStackLeft, ActionParameters.BetSizeToEffStackRight);
            PossibleCallRangeToEffStacksizeRange = GetRange(ActionParameters.PossibleCallRangeToEffStacksizeLeft, ActionParameters.PossibleCallRangeToEffStacksizeRight);
            PossibleRaiseRangeToEffStacksizeRange = GetRange(ActionParameters.PossibleRaiseRangeToEffStacksizeLeft, ActionParameters.PossibleRaiseRangeToEffStacksizeRight);

            PlayersLeftInHandRange = GetRange(ActionParameters.PlayersLeftInHandLeft, ActionParameters.PlayersLeftInHandRight);

            return this;
        }
    }

    /// <summary>
    /// Reads hand-level options such as blinds, straddle, game type and position. Each field is
    /// null when its key is absent, except the two hidden ranges.
    /// </summary>
    public class HandOptionsParametersOverlayHelper : EnumParametersHelper<HandOptionParameters>
    {
        public Range BigBlindRange;
        public bool? HeroOnBB;

        public bool? HeroOnSB;

        public bool? HeroOnSbOrBB;

        public Range ChipsumRange;

        public Range PlayersInHandRange;

        public bool? IsZoom;

        public Range AnteRange;

        public bool? IsFishOnBB;

        public bool? IsFishOnSB;

        public bool? IsFishOnSBorBB;

        public bool? IsRegsOnBlinds;

        public bool? IsSomebodyPostedBlindsOutOfQueue;

        public bool? IsHeroOnStraddle;

        public bool? HasStraddle;

        public bool? HasNoStraddle;

        public bool? IsFishOnStraddle;

        public bool? IsRegOnStraddle;

        public bool? IsOmaha;

        public bool? IsHoldem;

        public Range BBHiddenRange;

        public Range BuyInHiddenRange;

        public Positions? PlayersPosition;

        /// <summary>
        /// Recomputed on every read from the dictionary. Build copies its result into
        /// PlayersPosition once.
        /// </summary>
        public Positions? _playersPosition
        {
            get
            {
                double play;
                // The double is cast to int first, which truncates toward zero, so 2.9 becomes 2.
                // That int is then cast to Positions with no check that it names a defined member.
                return Pars.TryGetValue(HandOptionParameters.PlayersPosition, out play) ? (Positions)(int)play : (Positions?)null;
            }
        }

        public HandOptionsParametersOverlayHelper(Dictionary<HandOptionParameters, double> pars) : base(pars)
        {
        }

        /// <summary>
        /// Fills the fields from the current dictionary and returns this for chaining.
        /// </summary>
        public HandOptionsParametersOverlayHelper Build()
        {
            {
                // IsHoldem and IsOmaha come from separate keys, so both can be true, both false or
                // both null.
                IsHoldem = GetBool(HandOptionParameters.IsHoldem);

                AnteRange = GetRange(HandOptionParameters.AnteLeft, HandOptionParameters.AnteRight);

                IsFishOnBB = GetBool(HandOptionParameters.FishOnBB);
                IsFishOnSB = GetBool(HandOptionParameters.FishOnSB);
                IsFishOnSBorBB = GetBool(HandOptionParameters.FishOnSBorBB);
                IsRegsOnBlinds = GetBool(HandOptionParameters.RegsOnBlinds);
                IsSomebodyPostedBlindsOutOfQueue = GetBool(HandOptionParameters.SomebodyPostedBlindsOutOfQueue);
                HasStraddle = GetBool(HandOptionParameters.HasStraddle);
                HasNoStraddle = GetBool(HandOptionParameters.HasNoStraddle);
                IsFishOnStraddle = GetBool(HandOptionParameters.IsFishOnStraddle);
                IsRegOnStraddle = GetBool(HandOptionParameters.IsRegOnStraddle);
                IsHeroOnStraddle = GetBool(HandOptionParameters.HeroOnStraddle);

                // This is not built through GetRange: the lower bound is fixed at 0 and only MaxBb
                // is read. Without MaxBb the range is [0, +infinity), so it is never null. With
                // MaxBb = 100 it is [0, 100]. BuyInHiddenRange below works the same way with
                // MaxBuyIn.
                BBHiddenRange = new Range(0, GetDouble(HandOptionParameters.MaxBb) ?? double.PositiveInfinity);
                BuyInHiddenRange = new Range(0, GetDouble(HandOptionParameters.MaxBuyIn) ?? double.PositiveInfinity);


                // Copies the value computed by the _playersPosition getter at this moment.
                PlayersPosition = _playersPosition;

                BigBlindRange = GetRange(HandOptionParameters.BBLeft, HandOptionParameters.BBRight);
                HeroOnBB = GetBool(HandOptionParameters.HeroOnBb);
                HeroOnSB = GetBool(HandOptionParameters.HeroOnSB);
                HeroOnSbOrBB = GetBool(HandOptionParameters.HeroOnSBOrBB);
                ChipsumRange = GetRange(HandOptionParameters.ChipsumLeft, HandOptionParameters.ChipsumRight);
                PlayersInHandRange = GetRange(HandOptionParameters.PlayersInHandLeft, HandOptionParameters.PlayersInHandRight);
                IsZoom = GetBool(HandOptionParameters.IsZoom);
                IsOmaha = GetBool(HandOptionParameters.IsOmaha);
            }

            return this;
        }
    }

    /// <summary>
    /// Shared reader for an enum-keyed dictionary of doubles, in which flags and numeric bounds are
    /// all stored as doubles.
    /// </summary>
    public class EnumParametersHelper<T>
    {
        /// <summary>
        /// Holds the caller's dictionary reference without copying it, so the caller's later edits
        /// show on the next read.
        /// </summary>
        protected readonly Dictionary<T, double> Pars;

        public EnumParametersHelper(Dictionary<T, double> pars)
        {
            Pars = pars;
        }

        /// <summary>
        /// Returns null when the key is absent. A stored value counts as true only when
        /// IsAlmostEqual says it matches 1.0, so values such as 0 or 2 give false.
        /// </summary>
        protected bool? GetBool(T par)
        {
            double value;

            if (Pars.TryGetValue(par, out value))
                return value.IsAlmostEqual(1.0);

            return null;
        }

        /// <summary>
        /// Combines a Left key and a Right key into one Range, or returns null when both are
        /// missing.
        /// </summary>
        protected Range GetRange(T parLeft, T parRight)
        {
            // Returns a value only when at least one bound is present. A caller can therefore tell
            // "no constraint" (null) apart from an open range.
            if (!Pars.ContainsKey(parLeft) && !Pars.ContainsKey(parRight))
                return null;
            // A missing Left becomes 0 and a missing Right becomes +infinity. With only Right = 50
            // the result is Range(0, 50); with only Left = 10 it is Range(10, +infinity).
            return new Range(GetDouble(parLeft) ?? 0, GetDouble(parRight) ?? double.PositiveInfinity);
        }

        /// <summary>
        /// Returns the raw stored value, or null when the key is absent. Callers use ?? to supply
        /// the missing bound.
        /// </summary>
        protected double? GetDouble(T par)
        {
            double value;

            if (Pars.TryGetValue(par, out value))
                return value;

            return null;
        }
    }
}
