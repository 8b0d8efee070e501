/*
 * Edits a condition on a player's stat as a chosen filter and a range. SetModel turns the stored
 * filter id into a selector, which may allow no filter, and shows a stored null range as 0 to 100.
 * GetModel builds a new FilterStatRange from these two and does not change the one it is given.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.FilterEditor
{
    /// <summary>
    /// A condition on a player's stat: the filter whose stat it is and the stat's range.
    /// </summary>
    public class FilterStatRangeViewModel : ViewModelBase<FilterStatRange>
    {
        private SelectableMultiEntityViewModel<Filter> filter;
        private RangeViewModel range;

        public FilterStatRangeViewModel(FilterStatRange model, bool isFilterNullable)
        {
            // Must be set before SetModel, which passes it to the filter selector.
            IsFilterNullable = isFilterNullable;
            Model = model;
            SetModel(model);
        }

        public bool IsFilterNullable { get; }

        public SelectableMultiEntityViewModel<Filter> Filter
        {
            get => filter;
            set { filter = value; RaisePropertyChanged(nameof(Filter)); }
        }

        public RangeViewModel Range
        {
            get => range;
            set { range = value; RaisePropertyChanged(nameof(Range)); }
        }

        public override void SetModel(FilterStatRange model)
        {
            Filter = new SelectableMultiEntityViewModel<Filter>(model.FilterId.GetEntity<Filter>(), IsFilterNullable);
            // A null stored range is shown as 0 to 100, and the next GetModel writes that range
            // back instead of null.
            Range = new RangeViewModel(model.Range ?? ZenreVex.Range.ZeroTo100, ZenreVex.Range.ZeroTo100);
        }

        public override FilterStatRange GetModel(FilterStatRange model)
        {
            // Ignores the model passed in and gives a new object holding the selected filter's id
            // and the edited range.
            return new FilterStatRange { FilterId = Filter.GetId(), Range = Range.GetModel() };
        }
    }
}
