/*
 * Mirrors a GameType filter as bindable flags and ranges for editing, and enforces exclusive
 * choices as they are set. Game family (Holdem, Omaha), betting structure (no limit, limit, pot
 * limit, no-limit-or-pot-limit) and format (cash, tourney) each act like radio groups. Setting one
 * flag true clears its partners, while setting one false leaves the others untouched, so a group
 * may end with none selected. SetModel loads the model into these properties and into new range
 * and room wrappers, and GetModel writes them back into the passed model.
 */
using Common;
using ZenreVex.Common;
using System.Collections.Generic;
using ZenreVex.Poker;

namespace ZenreVex.Config
{
    public class GameTypeViewModel : ViewModelBase<GameType>
    {
        /// <summary>
        /// Because the setters enforce exclusivity, assignment order decides conflicts in the
        /// model: if IsOmaha and IsHoldem are both true, IsHoldem is assigned later and clears
        /// IsOmaha; if IsNoLimit and IsLimit are both true, IsLimit wins; IsTourney wins over
        /// IsCash.
        /// </summary>
        public override void SetModel(GameType model)
        {
            IsOmaha = model.IsOmaha;
            IsNoLimit = model.IsNoLimit;
            IsLimit = model.IsLimit;
            IsPotLimit = model.IsPotLimit;
            IsNoLimitOrPotLimit = model.IsNoLimitOrPotLimit;
            IsCash = model.IsCash;
            IsTourney = model.IsTourney;
            IsZoom = model.IsZoom;
            IsCap = model.IsCap;

            HasStraddle = model.HasStraddlePoster;

            // The player-count and table-size ranges turn off IsRightInfinityPossible, unlike the
            // BB amount and ante ranges built below.
            PlayersInHandRange = new RangeViewModel(model.PlayersInHandRange, null) { IsRightInfinityPossible = false };
            TableSizeRange = new RangeViewModel(model.TableSizeRange, null) { IsRightInfinityPossible = false };

            IsHoldem = model.IsHoldem;

            BBAmountRange = new RangeViewModel(model.BBAmountRange, null);
            Ante = new RangeViewModel(model.AnteRange, null);

            Room = new NullableItem<Rooms?>(model.Room);
        }

        /// <summary>
        /// Writes into and returns the given instance, copying each range wrapper's GetModel result
        /// and the Room wrapper's Value, so SetModel must have created those wrappers first.
        /// </summary>
        public override GameType GetModel(GameType model)
        {
            model.IsNoLimit = IsNoLimit;
            model.IsLimit = IsLimit;
            model.IsPotLimit = IsPotLimit;
            model.IsCash = IsCash;
            model.IsTourney = IsTourney;
            model.IsZoom = IsZoom;
            model.IsCap = IsCap;

            model.PlayersInHandRange = PlayersInHandRange.GetModel();
            model.TableSizeRange = TableSizeRange.GetModel();

            model.BBAmountRange = BBAmountRange.GetModel();
            model.AnteRange = Ante.GetModel();

            model.IsNoLimitOrPotLimit = this.IsNoLimitOrPotLimit;

            model.HasStraddlePoster = HasStraddle;
            model.IsOmaha = IsOmaha;
            model.IsHoldem = IsHoldem;

            model.Room = this.Room.Value;

            return model;
        }

        /// <summary>
        /// Choices offered for Room, announced to the view on each assignment; SetModel does not
        /// populate it.
        /// </summary>
        List<NullableItem<Rooms?>> availableRooms;

        public List<NullableItem<Rooms?>> AvailableRooms
        {
            get { return availableRooms; }
            set
            {
                availableRooms = value;
                RaisePropertyChanged("AvailableRooms");
            }
        }

        bool isHoldem;

        public bool IsHoldem
        {
            get { return isHoldem; }
            set
            {
                // IsOmaha is cleared before the field is stored. Setting IsOmaha to false does not
                // cascade back, so the two setters cannot recurse endlessly.
                if (value == true)
                    IsOmaha = false;

                isHoldem = value;
                RaisePropertyChanged("IsHoldem");
            }
        }

        bool isOmaha;

        public bool IsOmaha
        {
            get { return isOmaha; }
            set
            {
                if (value == true)
                    IsHoldem = false;

                isOmaha = value;
                RaisePropertyChanged("IsOmaha");
            }
        }

        bool isNoLimit;

        public bool IsNoLimit
        {
            get { return isNoLimit; }
            set
            {
                // The field is stored first, then the other betting flags are cleared. Each of
                // those is set to false, which triggers no further clearing, so the recursion
                // stops after one level. Example: with IsLimit true, setting IsNoLimit true leaves
                // isNoLimit true and isLimit false.
                isNoLimit = value;

                if (value == true)
                {
                    IsPotLimit = false;
                    IsLimit = false;
                    IsNoLimitOrPotLimit = false;
                }

                RaisePropertyChanged("IsNoLimit");
            }
        }

        bool isLimit;

        public bool IsLimit
        {
            get { return isLimit; }
            set
            {
                isLimit = value;

                if (value == true)
                {
                    IsPotLimit = false;
                    IsNoLimit = false;
                    IsNoLimitOrPotLimit = false;
                }

                RaisePropertyChanged("IsLimit");
            }
        }

        bool isPotLimit;

        public bool IsPotLimit
        {
            get { return isPotLimit; }
            set
            {
                isPotLimit = value;

                if (value == true)
                {
                    IsLimit = false;
                    IsNoLimit = false;
                    IsNoLimitOrPotLimit = false;
                }

                RaisePropertyChanged("IsPotLimit");
            }
        }

        bool isCash;

        public bool IsCash
        {
            get { return isCash; }
            set
            {
                isCash = value;

                // Only a true value clears IsTourney; setting false leaves both formats false.
                if (value == true)
                {
                    IsTourney = false;
                }

                RaisePropertyChanged("IsCash");
            }
        }

        bool isTourney;

        public bool IsTourney
        {
            get { return isTourney; }
            set
            {
                isTourney = value;

                if (value == true)
                    IsCash = false;

                RaisePropertyChanged("IsTourney");
            }
        }

        /// <summary>
        /// HasStraddle, IsZoom and IsCap are independent flags with no exclusivity rules.
        /// </summary>
        bool hasStraddle;

        public bool HasStraddle
        {
            get { return hasStraddle; }
            set { hasStraddle = value; RaisePropertyChanged("HasStraddle"); }
        }

        bool isZoom;

        public bool IsZoom
        {
            get { return isZoom; }
            set { isZoom = value; RaisePropertyChanged("IsZoom"); }
        }

        bool isCap;

        public bool IsCap
        {
            get { return isCap; }
            set { isCap = value; RaisePropertyChanged("IsCap"); }
        }

        RangeViewModel playersInHandRange;
        public RangeViewModel PlayersInHandRange
        {
            get { return playersInHandRange; }
            set
            {
                playersInHandRange = value;
                RaisePropertyChanged("PlayersInHandRange");
            }
        }

        RangeViewModel tableSizeRange;

        public RangeViewModel TableSizeRange
        {
            get { return tableSizeRange; }
            set
            {
                tableSizeRange = value;
                RaisePropertyChanged("TableSizeRange");
            }
        }

        RangeViewModel bbAmountRange;

        public RangeViewModel BBAmountRange
        {
            get { return bbAmountRange; }
            set
            {
                bbAmountRange = value;
                RaisePropertyChanged("BBAmountRange");
            }
        }

        RangeViewModel ante;

        public RangeViewModel Ante
        {
            get { return ante; }
            set
            {
                ante = value;
                RaisePropertyChanged("Ante");
            }
        }

        /// <summary>
        /// Takes part in the betting-structure group: true clears the three specific structures,
        /// and each of their setters clears this flag when it becomes true.
        /// </summary>
        bool isNoLimitOrPotLimit;

        public bool IsNoLimitOrPotLimit
        {
            get { return isNoLimitOrPotLimit; }
            set
            {
                isNoLimitOrPotLimit = value;

                if (value == true)
                {
                    IsPotLimit = false;
                    IsLimit = false;
                    IsNoLimit = false;
                }

                RaisePropertyChanged("IsNoLimitOrPotLimit");
            }
        }

        /// <summary>
        /// Wraps a nullable room; GetModel copies Room.Value, which may be null, into the model.
        /// </summary>
        NullableItem<Rooms?> room;

        public NullableItem<Rooms?> Room
        {
            get { return room; }
            set
            {
                room = value;
                RaisePropertyChanged("Room");
            }
        }
    }
}
