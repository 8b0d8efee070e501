/*
 * View models for the report filter editor. Summary chips each carry a text and an action that
 * resets one setting on the ReportFilter handed to it. Check boxes each wrap one preflop facing
 * spot or action row together with its selection, and they raise a property change on every set so
 * that bindings follow the selection.
 */
using System;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A chip of the report filter's summary: its text, and how removing it resets its setting.
    /// </summary>
    public class ReportFilterCellViewModel
    {
        public ReportFilterCellViewModel(string text, Action<ReportFilter> clearValueAction)
        {
            Text = text;
            ClearValueAction = clearValueAction;
        }

        public string Text { get; }

        /// <summary>
        /// The action gets the filter to change when it is called; the chip holds no filter of its
        /// own.
        /// </summary>
        public Action<ReportFilter> ClearValueAction { get; }
    }

    /// <summary>
    /// A check box of the report's action filter.
    /// </summary>
    public abstract class ReportCheckViewModel : global::Common.ObservableObject
    {
        private bool _isSelected;

        protected ReportCheckViewModel(bool isSelected)
        {
            _isSelected = isSelected;
        }

        public bool IsSelected
        {
            get { return _isSelected; }
            set
            {
                _isSelected = value;
                // Raised on every set, even when the value has not changed.
                RaisePropertyChanged();
            }
        }
    }

    public class PreflopActionFacingViewModel : ReportCheckViewModel
    {
        public PreflopActionFacingViewModel(PreflopActionFacing action, bool isSelected) : base(isSelected)
        {
            Action = action;
        }

        public PreflopActionFacing Action { get; }
    }

    public class PreflopActionRowViewModel : ReportCheckViewModel
    {
        public PreflopActionRowViewModel(PreflopActionRows row, bool isSelected) : base(isSelected)
        {
            Row = row;
        }

        public PreflopActionRows Row { get; }
    }

    public class PostflopActionRowViewModel : ReportCheckViewModel
    {
        public PostflopActionRowViewModel(PostflopActionRows row, bool isSelected) : base(isSelected)
        {
            Row = row;
        }

        public PostflopActionRows Row { get; }
    }
}
