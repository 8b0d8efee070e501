using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// Edits the two ends of a Range. DefaultValue is the range that stands for "no condition":
    /// a caller stores only the ends that differ from it. GetModel gives a new Range, so the range
    /// the view model was made from stays as it was.
    /// </summary>
    public class RangeViewModel : ViewModelBase<Range>
    {
        private double left;
        private double right;
        private bool isRightInfinityPossible = true;

        public RangeViewModel(Range model) : this(model, null)
        {
        }

        public RangeViewModel(Range model, Range defaultValue) : base(model)
        {
            DefaultValue = defaultValue ?? Range.ZeroToInf;
        }

        public Range DefaultValue { get; }

        public double Left
        {
            get => left;
            set
            {
                left = value;
                RaisePropertyChanged(nameof(Left));
                RaisePropertyChanged(nameof(IsDefault));
            }
        }

        public double Right
        {
            get => right;
            set
            {
                right = value;
                RaisePropertyChanged(nameof(Right));
                RaisePropertyChanged(nameof(IsDefault));
            }
        }

        /// <summary>
        /// False where the upper end must be a number, e.g. a count of players.
        /// </summary>
        public bool IsRightInfinityPossible
        {
            get => isRightInfinityPossible;
            set
            {
                isRightInfinityPossible = value;
                if (!value && double.IsPositiveInfinity(Right))
                    Right = DefaultValue.Right;
                RaisePropertyChanged(nameof(IsRightInfinityPossible));
            }
        }

        public bool IsDefault => Left.IsAlmostEqual(DefaultValue.Left) && Right.IsAlmostEqual(DefaultValue.Right);

        public RangeViewModel DisableRightInfinity()
        {
            IsRightInfinityPossible = false;
            return this;
        }

        public override void SetModel(Range model)
        {
            Left = model?.Left ?? 0;
            Right = model?.Right ?? double.PositiveInfinity;
        }

        public override Range GetModel(Range model)
        {
            return new Range(Left, Right);
        }
    }
}
