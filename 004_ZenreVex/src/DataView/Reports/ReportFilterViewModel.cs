using Common;

namespace ZenreVex.DataView.Reports
{
    /// <summary>
    /// The report filter being edited.
    /// </summary>
    public class ReportFilterViewModel : ViewModelBase<ReportFilter>
    {
        public ReportFilterViewModel(ReportFilter model, bool showTournamentFilter)
        {
            ShowTournamentFilter = showTournamentFilter;
            Model = model;
            SetModel(model);
        }

        /// <summary>
        /// Whether the tournament settings (buy-in, rebuys...) are offered.
        /// </summary>
        public bool ShowTournamentFilter { get; }

        public ReportHandDataFilterViewModel ReportHandDataFilter { get; } = new ReportHandDataFilterViewModel();

        public override void SetModel(ReportFilter model)
        {
            ReportHandDataFilter.Model = model.ReportHandDataFilter;
            ReportHandDataFilter.SetModel(model.ReportHandDataFilter);
        }

        /// <summary>
        /// A new filter: a copy of the given one with the edits written into it.
        /// </summary>
        public override ReportFilter GetModel(ReportFilter model)
        {
            var filter = model.CloneByProto();
            ReportHandDataFilter.GetModel(filter.ReportHandDataFilter);
            return filter;
        }
    }

    /// <summary>
    /// The hand settings of the report filter being edited.
    /// </summary>
    public class ReportHandDataFilterViewModel : ViewModelBase<ReportHandDataFilter>
    {
        public ReportHandDataActionFilterViewModel ActionFilter { get; } = new ReportHandDataActionFilterViewModel();

        public override void SetModel(ReportHandDataFilter model)
        {
            ActionFilter.Model = model.ActionFilter;
            ActionFilter.SetModel(model.ActionFilter);
        }

        public override ReportHandDataFilter GetModel(ReportHandDataFilter model)
        {
            model.ActionFilter = ActionFilter.GetModel(model.ActionFilter);
            return model;
        }
    }
}
