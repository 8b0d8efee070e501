/*
 * Wraps a BaseStatsRange for editing as three RangeViewModel children (VPIP, PFR, hands), each
 * with change notification; SetModel builds the children from the model and GetModel builds a new
 * model back from them.
 */
using Common;
using ZenreVex.Common;

namespace ZenreVex.RangeResearch
{
    /// <summary>
    /// The report's ranges of VPIP, PFR and hands.
    /// </summary>
    public class BaseStatsRangeViewModel : ViewModelBase<BaseStatsRange>
    {
        private RangeViewModel vpip;
        private RangeViewModel pfr;
        private RangeViewModel hands;

        /// <summary>
        /// With setModel false the three children stay null until SetModel runs, and GetModel reads
        /// all three, so it needs SetModel first.
        /// </summary>
        public BaseStatsRangeViewModel(BaseStatsRange model, bool setModel = true, object parent = null)
        {
            Model = model;
            Parent = parent;
            if (setModel)
                SetModel(model);
        }

        public RangeViewModel Vpip
        {
            get { return vpip; }
            set
            {
                vpip = value;
                RaisePropertyChanged("Vpip");
            }
        }

        public RangeViewModel Pfr
        {
            get { return pfr; }
            set
            {
                pfr = value;
                RaisePropertyChanged("Pfr");
            }
        }

        public RangeViewModel Hands
        {
            get { return hands; }
            set
            {
                hands = value;
                RaisePropertyChanged("Hands");
            }
        }

        public override void SetModel(BaseStatsRange model)
        {
            // A null model or null range falls back to 0-100 for VPIP and PFR and to 0-infinity
            // for hands, the values BaseStatsRange.IsDefault counts as default.
            Vpip = new RangeViewModel(model?.Vpip ?? Range.ZeroTo100, Range.ZeroTo100);
            Pfr = new RangeViewModel(model?.Pfr ?? Range.ZeroTo100, Range.ZeroTo100);
            Hands = new RangeViewModel(model?.Hands ?? Range.ZeroToInf, Range.ZeroToInf);
        }

        public override BaseStatsRange GetModel(BaseStatsRange model)
        {
            // The model argument is not read; a fresh BaseStatsRange is returned each call.
            return new BaseStatsRange {Vpip = Vpip.GetModel(), Pfr = Pfr.GetModel(), Hands = Hands.GetModel()};
        }
    }
}
