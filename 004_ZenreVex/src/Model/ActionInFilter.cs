/*
 * Describes one action condition of a hand filter: its action type, whether it is the player's or
 * a villain's, a position set, a player id, a dictionary of numeric parameters and optional stat
 * ranges, all stored with protobuf-net. Parameters are set through chained SetPar calls. The UI
 * reads the condition back as WPF Run inlines through GetDescriptionInlines, which wraps
 * GetDetailsInlines. Overlaps compares two conditions, but before it can compare their parameters
 * each side must call PrepareToOverlapCheking so that OverlapHelper holds a helper built from
 * Pars. OverlapHelper is not a proto member, and SetPar and RemovePar do not rebuild it.
 */
using System;
using System.Collections.Generic;
using System.Windows.Documents;
using Common;
using ZenreVex.Common;
using ZenreVex.DataView;
using ZenreVex.Poker;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// Serialized by protobuf-net by member number; Positions itself is ignored and is persisted
    /// through PositionsDeprecated and PositionsUpdated, so members 4 and 8 keep their numbers for
    /// stored filters to load.
    /// </summary>
    [ProtoContract]
    public class ActionInFilter
    {
        /// <summary>
        /// Every position flag including Straddle; it serves as the "no restriction" value for the
        /// Positions getter, and GetDetailsInlines prints no position line when Positions equals
        /// it.
        /// </summary>
        private const Positions AllPositions = Positions.Straddle | Positions.UTG | Positions.UTG1 | Positions.UTG2
                                               | Positions.MP | Positions.MP1 | Positions.MP2 | Positions.CO
                                               | Positions.BTN | Positions.SB | Positions.BB;

        /// <summary>
        /// Passed as the tolerance argument to every numeric range comparison in Overlaps.
        /// </summary>
        private const double OverlapInaccuracy = 1e-5;

        [ProtoMember(1)]
        public ActionTypes Type;
        /// <summary>
        /// Boolean parameters are stored as 1 or 0 by SetPar(par, bool), so a key that is present
        /// with the value 0 still counts for ContainsFishRegPars and makes IsDefault false.
        /// </summary>
        [ProtoMember(2)]
        public Dictionary<ActionParameters, double> Pars;

        /// <summary>
        /// if false then it's villain's action
        /// </summary>
        [ProtoMember(3)]
        public bool IsPlayersAction;
        // ReSharper disable once InconsistentNaming
        [ProtoMember(4, IsRequired = true)]
        public Positions PositionsDeprecated;
        /// <summary>
        /// Any entry makes Overlaps return false. Entries whose FilterId is not a valid Filter id
        /// are left out of the description, but they still count there.
        /// </summary>
        [ProtoMember(5)]
        public List<FilterStatRange> StatRanges;
        /// <summary>
        /// In this class it only adds the footnote in GetDetailsInlines, and only when StatRanges
        /// is non-empty.
        /// </summary>
        [ProtoMember(6)]
        public bool IsStatRangesAppliedToLeftVillains;
        /// <summary>
        /// 0 means no player restriction: Overlaps and GetDetailsInlines both skip the id when it
        /// is 0, and IsDefault requires it to be 0.
        /// </summary>
        [ProtoMember(7)]
        public int PlayerId;

        /// <summary>
        /// Effective position set built from two stored members: PositionsUpdated wins when it has
        /// a value. Otherwise PositionsDeprecated is read, with both 0 and the full set lacking
        /// Straddle mapped to AllPositions.
        /// </summary>
        [ProtoIgnore]
        public Positions Positions
        {
            get
            {
                if (PositionsUpdated != null)
                    return PositionsUpdated.Value;
                // Example: a stored PositionsDeprecated of UTG through BB without Straddle reads
                // back as AllPositions, so Straddle is included; any other subset, such as BTN|CO,
                // is returned unchanged.
                if (PositionsDeprecated == (Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP
                                             | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB
                                             | Positions.BB) || PositionsDeprecated == 0)
                    return AllPositions;
                return PositionsDeprecated;
            }
            set
            {
                // Zeroing the deprecated member makes PositionsUpdated the only source once the
                // setter has run; together with a null PositionsUpdated, this 0 reads back as
                // AllPositions.
                PositionsDeprecated = 0;
                // The full set is stored as null rather than as a value, which keeps IsDefault
                // true. Example: setting AllPositions gives PositionsDeprecated 0 and
                // PositionsUpdated null, and the getter returns AllPositions; setting BTN stores
                // BTN in PositionsUpdated.
                PositionsUpdated = value == (Positions.UTG | Positions.UTG1 | Positions.UTG2 | Positions.MP
                             | Positions.MP1 | Positions.MP2 | Positions.CO | Positions.BTN | Positions.SB
                             | Positions.BB | Positions.Straddle) ? (Positions?) null : value;
            }
        }

        /// <summary>
        /// Null makes the getter fall back to PositionsDeprecated; any value here overrides it.
        /// </summary>
        [ProtoMember(8)]
        public Positions? PositionsUpdated;

        /// <summary>
        /// For protobuf-net, which fills the stored members after it.
        /// </summary>
        private ActionInFilter() : this(ActionTypes.None, false)
        {
        }

        /// <summary>
        /// When pars is given it is assigned by reference, so the caller's dictionary and this
        /// filter share one instance.
        /// </summary>
        public ActionInFilter(ActionTypes type, bool isPlayersAction, Dictionary<ActionParameters, double> pars = null)
        {
            Pars = new Dictionary<ActionParameters, double>();
            // Starts with the full set, which the getter returns as it is; PositionsUpdated stays
            // null, so a new instance passes the position part of IsDefault.
            PositionsDeprecated = AllPositions;
            StatRanges = new List<FilterStatRange>();

            Type = type;
            IsPlayersAction = isPlayersAction;
            if (pars != null) Pars = pars;
        }

        public static ActionInFilterBuilder Build()
        {
            return new ActionInFilterBuilder();
        }

        /// <summary>
        /// Inverse view of IsPlayersAction; setting it rewrites that field, so only one flag is
        /// stored.
        /// </summary>
        public bool IsVillainsAction
        {
            get { return !IsPlayersAction; }
            set { IsPlayersAction = !value; }
        }

        public bool IsRaise => Type == ActionTypes.Raise;

        /// <summary>
        /// Only key presence is checked, so any of the three keys counts whatever its value,
        /// including 0.
        /// </summary>
        public bool ContainsFishRegPars =>
            Pars.ContainsKey(ActionParameters.IsFish)
            || Pars.ContainsKey(ActionParameters.IsReg)
            || Pars.ContainsKey(ActionParameters.IsFishOrAtLeast2RegsLeft);

        public string GetTitle()
        {
            return (IsPlayersAction ? "Player " : "Villain ") + Type.ToLongAbbrWithS();
        }

        /// <summary>
        /// Ignores Type, IsPlayersAction, IsStatRangesAppliedToLeftVillains and
        /// PositionsDeprecated. Positions count as default whenever PositionsUpdated is null, which
        /// is what the setter stores for the full set.
        /// </summary>
        public bool IsDefault()
        {

            return Pars.Count == 0
                   && StatRanges.Count == 0
                   && PositionsUpdated == null
                   && PlayerId == 0;
        }

        /// <summary>
        /// Lazy sequence: the title Run first, then every detail Run with conf.Indent prepended to
        /// its text. Each enumeration reads the current fields again.
        /// </summary>
        public IEnumerable<Inline> GetDescriptionInlines()
        {
            var conf = ConfigFilterDescription.I;
            {
                // The font comes from the shared ConfigFilterDescription instance and depends on
                // whether this is the player's or the villain's action.
                yield return new Run(GetTitle()).WithFontOptions(IsPlayersAction ? conf.PlayersActionFont : conf.VillainsActionFont);
            }
            foreach (var run in GetDetailsInlines())
            {
                // Changes the Text of the Run produced by GetDetailsInlines instead of wrapping
                // it, so the indent sits inside the same styled Run.
                run.Text = conf.Indent + run.Text;
                yield return run;
            }
        }

        /// <summary>
        /// Yields only what narrows the condition, in a fixed order: positions, player id,
        /// parameter descriptions, stat ranges, then the footnote.
        /// </summary>
        public IEnumerable<Run> GetDetailsInlines()
        {
            var conf = ConfigFilterDescription.I;
            // Nothing is printed for the full set, so an unrestricted filter shows no position
            // line.
            if (Positions != AllPositions)
            {
                yield return new Run(Properties.Poker.Position +": "+ Positions.ToStringRepresentation()).WithFontOptions(conf.DetailsFont);
            }
            if (PlayerId != 0)
            {
                yield return new Run("Player Id = " + PlayerId).WithFontOptions(conf.DetailsFont);
            }
            // Parameter text comes from AutoDescriptionHelper, which is given a per-parameter
            // describer as a lambda.
            foreach (var description in AutoDescriptionHelper.GetDescription(Pars, x => AutoDescriptionHelper.GetDescription(x)))
            {
                yield return description;
            }
            if (StatRanges.Count > 0)
            {
                foreach (var range in StatRanges)
                {
                    // Ranges whose FilterId is not a valid Filter entity id are skipped here, but
                    // they still count for the footnote below and in Overlaps.
                    if (!range.FilterId.IsValidEntityId<Filter>())
                        continue;
                    yield return new Run($"{range.GetDescription()}").WithFontOptions(conf.DetailsFont);
                }
            }
            // The footnote depends on StatRanges.Count, not on how many ranges were actually
            // shown, so it appears even when every range above was skipped.
            if (StatRanges.Count > 0 && IsStatRangesAppliedToLeftVillains)
                yield return new Run("*" + Properties.PopupHudEditor.StatRangesAppliedToLeftVillains)
                    .WithFontOptions(conf.FootnoteFont);
        }

        /// <summary>
        /// Stores both bounds as two separate parameters and returns this for chaining; left and
        /// right are neither checked nor ordered here.
        /// </summary>
        public ActionInFilter SetBetSizing(double left, double right)
        {
            return SetPar(ActionParameters.AmountInBBLeft, left).SetPar(ActionParameters.AmountInBBRight, right);
        }

        /// <summary>
        /// A later call for the same key replaces the earlier value; returning this lets calls be
        /// chained.
        /// </summary>
        public ActionInFilter SetPar(ActionParameters par, double value)
        {
            Pars.AddOrSet(par, value);
            return this;
        }

        /// <summary>
        /// Booleans are encoded as 1 or 0. Passing false keeps the key present with 0 rather than
        /// removing it, so use RemovePar to clear a condition.
        /// </summary>
        public ActionInFilter SetPar(ActionParameters par, bool value = true)
        {
            Pars.AddOrSet(par, value? 1 : 0);
            return this;
        }

        /// <summary>
        /// if parameter doesn't exist - nothing happens
        /// </summary>
        public void RemovePar(ActionParameters par)
        {
            // OverlapHelper is not rebuilt here, so call PrepareToOverlapCheking again before the
            // next Overlaps.
            Pars.RemoveIfExists(par);
        }

        /// <summary>
        /// Must run on both filters before Overlaps reaches their parameters, and again after Pars
        /// changes. OverlapHelper is only assigned here, so SetPar and RemovePar do not update it.
        /// </summary>
        public ActionInFilter PrepareToOverlapCheking()
        {
            OverlapHelper = new ActionParametersHelper(Pars).Build();
            return this;
        }

        /// <summary>
        /// Null until PrepareToOverlapCheking runs; it has no proto member number, so a
        /// deserialized filter starts without one.
        /// </summary>
        public ActionParametersHelper OverlapHelper { get; private set; }

        /// <summary>
        /// Decides whether this condition leaves room for other, cheapest checks first. The test is
        /// one-sided: a flag or range that this filter leaves unset constrains nothing, while one
        /// it sets must be matched by other. Example: a filter with no Pars returns true for any
        /// other with the same type and side, overlapping positions and a matching id, yet the
        /// reverse call returns false when other has Pars and no stat ranges.
        /// </summary>
        public bool Overlaps(ActionInFilter other)
        {
            // Type and side must match exactly; a player's condition never overlaps a villain's.
            if (Type != other.Type)
                return false;

            if (IsPlayersAction != other.IsPlayersAction)
                return false;

            // Uses the effective Positions of both sides, so stored legacy values are normalized
            // before the sets are compared.
            if (this.Positions.Overlaps(other.Positions) == false)
                return false;

            // Only this filter's id constrains: a 0 here accepts any id on other, while a non-zero
            // id requires the same id.
            if (PlayerId != 0)
            {
                if (PlayerId != other.PlayerId)
                    return false;
            }

            // Any stat range makes this filter report no overlap, whatever other contains.
            if (StatRanges.Count > 0)
                return false;

            // No parameters means no further restriction, so the remaining checks cannot fail.
            if (Pars.Count == 0)
                return true;

            // This side has parameters and other has none, so other is treated as not matching
            // them.
            if (other.Pars.Count == 0)
                return false;

            // From here on OverlapHelper must be non-null on both filters, as set by
            // PrepareToOverlapCheking. Both sides must agree on whether fish or reg parameters are
            // present at all.
            if (OverlapHelper.ContainsRegFishPars != other.OverlapHelper.ContainsRegFishPars)
                return false;

            #region Helper Overlaps

            // Every flag block follows one rule: a null flag on this side is skipped; a set flag
            // needs an equal value on other, and a null on other compares unequal to it, so the
            // check fails.
            if (OverlapHelper.IsFirstNonFoldActionOnStreet != null)
            {
                var res = OverlapHelper.IsFirstNonFoldActionOnStreet == other.OverlapHelper.IsFirstNonFoldActionOnStreet;
                if (false == res)
                    return false;
            }

            if (OverlapHelper.IsLastNonFoldActionOnStreet != null)
            {
                var res = OverlapHelper.IsLastNonFoldActionOnStreet == other.OverlapHelper.IsLastNonFoldActionOnStreet;
                if (false == res)
                    return false;
            }

            if (OverlapHelper.IsInPositionToEveryone != null)
            {
                var res = OverlapHelper.IsInPositionToEveryone == other.OverlapHelper.IsInPositionToEveryone;
                if (false == res)
                    return false;
            }

            if (OverlapHelper.IsFirstPlayersActionOnStreet != null)
            {
                var res = OverlapHelper.IsFirstPlayersActionOnStreet == other.OverlapHelper.IsFirstPlayersActionOnStreet;
                if (false == res)
                    return false;
            }

            if (OverlapHelper.IsLastPlayersActionOnStreet != null)
            {
                var res = OverlapHelper.IsLastPlayersActionOnStreet == other.OverlapHelper.IsLastPlayersActionOnStreet;
                if (false == res)
                    return false;
            }

            if (OverlapHelper.IsHeroByNickname != null)
            {
                var res = OverlapHelper.IsHeroByNickname == other.OverlapHelper.IsHeroByNickname;
                if (false == res)
                    return false;
            }

            // OnlyAllin and ExcludeAllin are separate flags, each matched on its own against
            // other.
            if (OverlapHelper.OnlyAllin != null)
            {
                var res = OverlapHelper.OnlyAllin == other.OverlapHelper.OnlyAllin;
                if (false == res)
                    return false;
            }

            if (OverlapHelper.ExcludeAllin != null)
            {
                var res = OverlapHelper.ExcludeAllin == other.OverlapHelper.ExcludeAllin;
                if (false == res)
                    return false;
            }

            // IsReg, IsFish and IsFishOrAtLeast2RegsLeft are the three keys behind
            // ContainsFishRegPars; the earlier check compared only their presence, and these
            // blocks compare their values.
            if (OverlapHelper.IsReg != null)
            {
                var res = OverlapHelper.IsReg == other.OverlapHelper.IsReg;
                if (false == res)
                    return false;
            }

            if (OverlapHelper.IsFish != null)
            {
                var res = OverlapHelper.IsFish == other.OverlapHelper.IsFish;
                if (false == res)
                    return false;
            }

            if (OverlapHelper.IsFishOrAtLeast2RegsLeft != null)
            {
                var res = OverlapHelper.IsFishOrAtLeast2RegsLeft == other.OverlapHelper.IsFishOrAtLeast2RegsLeft;
                if (false == res)
                    return false;
            }

            if (OverlapHelper.IsRaisePossible != null)
            {
                var res = OverlapHelper.IsRaisePossible == other.OverlapHelper.IsRaisePossible;
                if (false == res)
                    return false;
            }

            if (OverlapHelper.IsHeroLeftInHand != null)
            {
                var res = OverlapHelper.IsHeroLeftInHand == other.OverlapHelper.IsHeroLeftInHand;
                if (false == res)
                    return false;
            }

            // IsNotHeroByNickname is checked apart from IsHeroByNickname, so setting both requires
            // other to match both.
            if (OverlapHelper.IsNotHeroByNickname != null)
            {
                var res = OverlapHelper.IsNotHeroByNickname == other.OverlapHelper.IsNotHeroByNickname;
                if (false == res)
                    return false;
            }

            if (OverlapHelper.IsCallAllinPossible != null)
            {
                var res = OverlapHelper.IsCallAllinPossible == other.OverlapHelper.IsCallAllinPossible;
                if (false == res)
                    return false;
            }

            if (OverlapHelper.IsCallNotAllinPossible != null)
            {
                var res = OverlapHelper.IsCallNotAllinPossible == other.OverlapHelper.IsCallNotAllinPossible;
                if (false == res)
                    return false;
            }

            if (OverlapHelper.IsRaiseNotAllinPossible != null)
            {
                var res = OverlapHelper.IsRaiseNotAllinPossible == other.OverlapHelper.IsRaiseNotAllinPossible;
                if (false == res)
                    return false;
            }

            if (OverlapHelper.IsOutOfPositionToEveryone != null)
            {
                var res = OverlapHelper.IsOutOfPositionToEveryone == other.OverlapHelper.IsOutOfPositionToEveryone;
                if (false == res)
                    return false;
            }

            // IsFirstRaiseOnStreet and IsFirstRaiseOnStreetPossible are distinct flags and are
            // compared separately.
            if (OverlapHelper.IsFirstRaiseOnStreet != null)
            {
                var res = OverlapHelper.IsFirstRaiseOnStreet == other.OverlapHelper.IsFirstRaiseOnStreet;
                if (false == res)
                    return false;
            }

            if (OverlapHelper.IsInPositionPostflopToAllVpiped != null)
            {
                var res = OverlapHelper.IsInPositionPostflopToAllVpiped == other.OverlapHelper.IsInPositionPostflopToAllVpiped;
                if (false == res)
                    return false;
            }

            if (OverlapHelper.IsOutOfPositionPostflopToAllVpiped != null)
            {
                var res = OverlapHelper.IsOutOfPositionPostflopToAllVpiped == other.OverlapHelper.IsOutOfPositionPostflopToAllVpiped;
                if (false == res)
                    return false;
            }

            if (OverlapHelper.IsFirstRaiseOnStreetPossible != null)
            {
                var res = OverlapHelper.IsFirstRaiseOnStreetPossible == other.OverlapHelper.IsFirstRaiseOnStreetPossible;
                if (false == res)
                    return false;
            }

            // PostedStraddle and NotPostedStraddle are independent helper members; each one that
            // is set must equal its counterpart on other.
            if (OverlapHelper.PostedStraddle != null)
            {   
                var res = OverlapHelper.PostedStraddle == other.OverlapHelper.PostedStraddle;
                if (false == res)
                    return false;
            }

            if (OverlapHelper.NotPostedStraddle != null)
            {   
                var res = OverlapHelper.NotPostedStraddle == other.OverlapHelper.NotPostedStraddle;
                if (false == res)
                    return false;
            }

            // IsLimp and IsNotLimp follow the same pairing, each compared only against its own
            // counterpart.
            if (OverlapHelper.IsLimp != null)
            {   
                var res = OverlapHelper.IsLimp == other.OverlapHelper.IsLimp;
                if (false == res)
                    return false;
            }

            if (OverlapHelper.IsNotLimp != null)
            {   
                var res = OverlapHelper.IsNotLimp == other.OverlapHelper.IsNotLimp;
                if (false == res)
                    return false;
            }

            if (OverlapHelper.HadLimpOpp != null)
            {
                var res = OverlapHelper.HadLimpOpp == other.OverlapHelper.HadLimpOpp;
                if (false == res)
                    return false;
            }

            // Range blocks test other for null before calling Overlaps, so an unset range on other
            // fails whenever this side sets one. Otherwise the two ranges must overlap with
            // OverlapInaccuracy as the tolerance. Example: if this filter limits AmountInBBRange
            // and other sets only AmountToPotRange, the result is false here.
            if (OverlapHelper.AmountInBBRange != null)
            {
                if (other.OverlapHelper.AmountInBBRange == null)
                    return false;
                var res = OverlapHelper.AmountInBBRange.Overlaps(other.OverlapHelper.AmountInBBRange,
                    OverlapInaccuracy);
                if (false == res)
                    return false;
            }

            if (OverlapHelper.AmountToPotRange != null)
            {
                if (other.OverlapHelper.AmountToPotRange == null)
                    return false;
                var res = OverlapHelper.AmountToPotRange.Overlaps(other.OverlapHelper.AmountToPotRange,
                    OverlapInaccuracy);
                if (false == res)
                    return false;
            }

            if (OverlapHelper.AmountToInitialPotRange != null)
            {
                if (other.OverlapHelper.AmountToInitialPotRange == null)
                    return false;
                var res = OverlapHelper.AmountToInitialPotRange.Overlaps(other.OverlapHelper.AmountToInitialPotRange,
                    OverlapInaccuracy);
                if (false == res)
                    return false;
            }

            // The BB, M and pot based ranges are separate helper members, so a condition limited
            // in BB does not match one limited only in M.
            if (OverlapHelper.AmountInMRange != null)
            {
                if (other.OverlapHelper.AmountInMRange == null)
                    return false;
                var res = OverlapHelper.AmountInMRange.Overlaps(other.OverlapHelper.AmountInMRange,
                    OverlapInaccuracy);
                if (false == res)
                    return false;
            }

            if (OverlapHelper.AmountToPrevActionRange != null)
            {
                if (other.OverlapHelper.AmountToPrevActionRange == null)
                    return false;
                var res = OverlapHelper.AmountToPrevActionRange.Overlaps(other.OverlapHelper.AmountToPrevActionRange,
                    OverlapInaccuracy);
                if (false == res)
                    return false;
            }

            if (OverlapHelper.PotBeforeActionRange != null)
            {
                if (other.OverlapHelper.PotBeforeActionRange == null)
                    return false;
                var res = OverlapHelper.PotBeforeActionRange.Overlaps(other.OverlapHelper.PotBeforeActionRange,
                    OverlapInaccuracy);
                if (false == res)
                    return false;
            }

            if (OverlapHelper.StacksizeToInitPotRange != null)
            {
                if (other.OverlapHelper.StacksizeToInitPotRange == null)
                    return false;
                var res = OverlapHelper.StacksizeToInitPotRange.Overlaps(other.OverlapHelper.StacksizeToInitPotRange,
                    OverlapInaccuracy);
                if (false == res)
                    return false;
            }

            if (OverlapHelper.StacksizeInBBRange != null)
            {
                if (other.OverlapHelper.StacksizeInBBRange == null)
                    return false;
                var res = OverlapHelper.StacksizeInBBRange.Overlaps(other.OverlapHelper.StacksizeInBBRange,
                    OverlapInaccuracy);
                if (false == res)
                    return false;
            }

            if (OverlapHelper.StacksizeInMRange != null)
            {
                if (other.OverlapHelper.StacksizeInMRange == null)
                    return false;
                var res = OverlapHelper.StacksizeInMRange.Overlaps(other.OverlapHelper.StacksizeInMRange,
                    OverlapInaccuracy);
                if (false == res)
                    return false;
            }

            if (OverlapHelper.EffStacksizeInBBRange != null)
            {
                if (other.OverlapHelper.EffStacksizeInBBRange == null)
                    return false;
                var res = OverlapHelper.EffStacksizeInBBRange.Overlaps(other.OverlapHelper.EffStacksizeInBBRange,
                    OverlapInaccuracy);
                if (false == res)
                    return false;
            }

            if (OverlapHelper.EffStacksizeInMRange != null)
            {
                if (other.OverlapHelper.EffStacksizeInMRange == null)
                    return false;
                var res = OverlapHelper.EffStacksizeInMRange.Overlaps(other.OverlapHelper.EffStacksizeInMRange,
                    OverlapInaccuracy);
                if (false == res)
                    return false;
            }

            if (OverlapHelper.EffStacksizeToInitPotRange != null)
            {
                if (other.OverlapHelper.EffStacksizeToInitPotRange == null)
                    return false;
                var res = OverlapHelper.EffStacksizeToInitPotRange.Overlaps(other.OverlapHelper.EffStacksizeToInitPotRange,
                    OverlapInaccuracy);
                if (false == res)
                    return false;
            }

            if (OverlapHelper.EffStacksizeToPrevActionRange != null)
            {
                if (other.OverlapHelper.EffStacksizeToPrevActionRange == null)
                    return false;
                var res = OverlapHelper.EffStacksizeToPrevActionRange.Overlaps(other.OverlapHelper.EffStacksizeToPrevActionRange,
                    OverlapInaccuracy);
                if (false == res)
                    return false;
            }

            if (OverlapHelper.EffStacksizeToPotRange != null)
            {
                if (other.OverlapHelper.EffStacksizeToPotRange == null)
                    return false;
                var res = OverlapHelper.EffStacksizeToPotRange.Overlaps(other.OverlapHelper.EffStacksizeToPotRange,
                    OverlapInaccuracy);
                if (false == res)
                    return false;
            }

            if (OverlapHelper.EffStacksizeAmongVpipedInBBRange != null)
            {
                if (other.OverlapHelper.EffStacksizeAmongVpipedInBBRange == null)
                    return false;
                var res = OverlapHelper.EffStacksizeAmongVpipedInBBRange.Overlaps(other.OverlapHelper.EffStacksizeAmongVpipedInBBRange,
                    OverlapInaccuracy);
                if (false == res)
                    return false;
            }

            if (OverlapHelper.EffStacksizeAmongVpipedInMRange != null)
            {
                if (other.OverlapHelper.EffStacksizeAmongVpipedInMRange == null)
                    return false;
                var res = OverlapHelper.EffStacksizeAmongVpipedInMRange.Overlaps(other.OverlapHelper.EffStacksizeAmongVpipedInMRange,
                    OverlapInaccuracy);
                if (false == res)
                    return false;
            }

            if (OverlapHelper.PossibleCallRangeInBBRange != null)
            {
                if (other.OverlapHelper.PossibleCallRangeInBBRange == null)
                    return false;
                var res = OverlapHelper.PossibleCallRangeInBBRange.Overlaps(other.OverlapHelper.PossibleCallRangeInBBRange,
                    OverlapInaccuracy);
                if (false == res)
                    return false;
            }

            if (OverlapHelper.PossibleRaiseRangeInBBRange != null)
            {
                if (other.OverlapHelper.PossibleRaiseRangeInBBRange == null)
                    return false;
                var res = OverlapHelper.PossibleRaiseRangeInBBRange.Overlaps(other.OverlapHelper.PossibleRaiseRangeInBBRange,
                    OverlapInaccuracy);
                if (false == res)
                    return false;
            }

            if (OverlapHelper.PossibleBetAmountInBBRange != null)
            {
                if (other.OverlapHelper.PossibleBetAmountInBBRange == null)
                    return false;
                var res = OverlapHelper.PossibleBetAmountInBBRange.Overlaps(other.OverlapHelper.PossibleBetAmountInBBRange,
                    OverlapInaccuracy);
                if (false == res)
                    return false;
            }

            if (OverlapHelper.PossibleCallRangeInMRange != null)
            {
                if (other.OverlapHelper.PossibleCallRangeInMRange == null)
                    return false;
                var res = OverlapHelper.PossibleCallRangeInMRange.Overlaps(other.OverlapHelper.PossibleCallRangeInMRange,
                    OverlapInaccuracy);
                if (false == res)
                    return false;
            }

            if (OverlapHelper.PossibleRaiseRangeInMRange != null)
            {
                if (other.OverlapHelper.PossibleRaiseRangeInMRange == null)
                    return false;
                var res = OverlapHelper.PossibleRaiseRangeInMRange.Overlaps(other.OverlapHelper.PossibleRaiseRangeInMRange,
                    OverlapInaccuracy);
                if (false == res)
                    return false;
            }

            if (OverlapHelper.PossibleBetAmountInMRange != null)
            {
                if (other.OverlapHelper.PossibleBetAmountInMRange == null)
                    return false;
                var res = OverlapHelper.PossibleBetAmountInMRange.Overlaps(other.OverlapHelper.PossibleBetAmountInMRange,
                    OverlapInaccuracy);
                if (false == res)
                    return false;
            }

            if (OverlapHelper.PossibleCallRangeToPotRange != null)
            {
                if (other.OverlapHelper.PossibleCallRangeToPotRange == null)
                    return false;
                var res = OverlapHelper.PossibleCallRangeToPotRange.Overlaps(other.OverlapHelper.PossibleCallRangeToPotRange,
                    OverlapInaccuracy);
                if (false == res)
                    return false;
            }

            if (OverlapHelper.PossibleRaiseRangeToPotRange != null)
            {
                if (other.OverlapHelper.PossibleRaiseRangeToPotRange == null)
                    return false;
                var res = OverlapHelper.PossibleRaiseRangeToPotRange.Overlaps(other.OverlapHelper.PossibleRaiseRangeToPotRange,
                    OverlapInaccuracy);
                if (false == res)
                    return false;
            }

            if (OverlapHelper.PossibleBetAmountToPotRange != null)
            {
                if (other.OverlapHelper.PossibleBetAmountToPotRange == null)
                    return false;
                var res = OverlapHelper.PossibleBetAmountToPotRange.Overlaps(other.OverlapHelper.PossibleBetAmountToPotRange,
                    OverlapInaccuracy);
                if (false == res)
                    return false;
            }

            if (OverlapHelper.PossibleCallRangeToInitialPotRange != null)
            {
                if (other.OverlapHelper.PossibleCallRangeToInitialPotRange == null)
                    return false;
                var res = OverlapHelper.PossibleCallRangeToInitialPotRange.Overlaps(other.OverlapHelper.PossibleCallRangeToInitialPotRange,
                    OverlapInaccuracy);
                if (false == res)
                    return false;
            }

            if (OverlapHelper.RangePossibleRaiseRangeToInitialPot != null)
            {
                if (other.OverlapHelper.RangePossibleRaiseRangeToInitialPot == null)
                    return false;
                var res = OverlapHelper.RangePossibleRaiseRangeToInitialPot.Overlaps(other.OverlapHelper.RangePossibleRaiseRangeToInitialPot,
                    OverlapInaccuracy);
                if (false == res)
                    return false;
            }

            if (OverlapHelper.PossibleBetAmountToInitialPotRange != null)
            {
                if (other.OverlapHelper.PossibleBetAmountToInitialPotRange == null)
                    return false;
                var res = OverlapHelper.PossibleBetAmountToInitialPotRange.Overlaps(other.OverlapHelper.PossibleBetAmountToInitialPotRange,
                    OverlapInaccuracy);
                if (false == res)
                    return false;
            }

            if (OverlapHelper.PossibleCallRangeToPrevActionRange != null)
            {   
                if (other.OverlapHelper.PossibleCallRangeToPrevActionRange == null)
                    return false;
                var res = OverlapHelper.PossibleCallRangeToPrevActionRange.Overlaps(other.OverlapHelper.PossibleCallRangeToPrevActionRange,
                    OverlapInaccuracy);
                if (false == res)
                    return false;
            }

            if (OverlapHelper.PossibleRaiseRangeToPrevActionRange != null)
            {
                if (other.OverlapHelper.PossibleRaiseRangeToPrevActionRange == null)
                    return false;
                var res = OverlapHelper.PossibleRaiseRangeToPrevActionRange.Overlaps(other.OverlapHelper.PossibleRaiseRangeToPrevActionRange,
                    OverlapInaccuracy);
                if (false == res)
                    return false;
            }

            if (OverlapHelper.PossibleBetAmountToPrevActionRange != null)
            {
                if (other.OverlapHelper.PossibleBetAmountToPrevActionRange == null)
                    return false;
                var res = OverlapHelper.PossibleBetAmountToPrevActionRange.Overlaps(other.OverlapHelper.PossibleBetAmountToPrevActionRange,
                    OverlapInaccuracy);
                if (false == res)
                    return false;
            }

            if (OverlapHelper.BetSizeToEffStackRange != null)
            {
                if (other.OverlapHelper.BetSizeToEffStackRange == null)
                    return false;
                var res = OverlapHelper.BetSizeToEffStackRange.Overlaps(other.OverlapHelper.BetSizeToEffStackRange,
                    OverlapInaccuracy);
                if (false == res)
                    return false;
            }

            if (OverlapHelper.PossibleCallRangeToEffStacksizeRange != null)
            {
                if (other.OverlapHelper.PossibleCallRangeToEffStacksizeRange == null)
                    return false;
                var res = OverlapHelper.PossibleCallRangeToEffStacksizeRange.Overlaps(other.OverlapHelper.PossibleCallRangeToEffStacksizeRange,
                    OverlapInaccuracy);
                if (false == res)
                    return false;
            }

            if (OverlapHelper.PossibleRaiseRangeToEffStacksizeRange != null)
            {
                if (other.OverlapHelper.PossibleRaiseRangeToEffStacksizeRange == null)
                    return false;
                var res = OverlapHelper.PossibleRaiseRangeToEffStacksizeRange.Overlaps(other.OverlapHelper.PossibleRaiseRangeToEffStacksizeRange,
                    OverlapInaccuracy);
                if (false == res)
                    return false;
            }

            // Player count range is compared with the same OverlapInaccuracy tolerance as the
            // amount ranges.
            if (OverlapHelper.PlayersLeftInHandRange != null)
            {
                if (other.OverlapHelper.PlayersLeftInHandRange == null)
                    return false;
                var res = OverlapHelper.PlayersLeftInHandRange.Overlaps(other.OverlapHelper.PlayersLeftInHandRange,
                    OverlapInaccuracy);
                if (false == res)
                    return false;
            }

            #endregion

            // Reached only when every condition this side sets found a compatible value on other.
            return true;
        }

        /// <summary>
        /// Example: a player's Raise with two parameters gives "Player Raise (2)"; with no
        /// parameters the null interpolates as empty text, leaving a trailing space.
        /// </summary>
        public override string ToString()
        {
            return $"{(IsPlayersAction ? "Player" : "Villain")} {Type} {(Pars.Count > 0 ? "(" + Pars.Count + ")" : null)}";
        }
    }
}
