using System;
using System.Collections.ObjectModel;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Common;

namespace ZenreVex.DataView.Reports
{
    /// <summary>
    /// The recent report filter files, the last used first; picking one applies it.
    /// </summary>
    public class ReportLastFiltersDialogViewModel : ObservableObject
    {
        public event Action<ReportFilterFileInfo> FilterSelected;

        public ObservableCollection<ReportLastFilterViewModel> LastFilters { get; } = new ObservableCollection<ReportLastFilterViewModel>();

        public ICommand SelectFilterCommand => new RelayCommand<ReportLastFilterViewModel>(x => FilterSelected?.Invoke(x.Model));

        /// <summary>
        /// The newly active file goes to the top; null (a custom filter) leaves the list as it is.
        /// </summary>
        public void HandleActiveFilterSwitched(ReportFilterFileInfo filter)
        {
            if (filter != null)
                PutOnTop(filter);
        }

        public void HandleFiltersLoaded(List<ReportFilterFileInfo> filters)
        {
            for (var i = filters.Count - 1; i >= 0; i--)
                PutOnTop(filters[i]);
        }

        /// <summary>
        /// The file saved under a new path takes the place of its entry under the previous path.
        /// </summary>
        public void HandleFilterFileNameChanged(ReportFilterFileInfo filter, string previousPath)
        {
            var previous = LastFilters.FirstOrDefault(x => x.Model.FileName == previousPath);
            if (previous != null)
                LastFilters[LastFilters.IndexOf(previous)] = new ReportLastFilterViewModel(filter);
        }

        private void PutOnTop(ReportFilterFileInfo filter)
        {
            foreach (var item in LastFilters.Where(x => x.Model.FileName == filter.FileName).ToList())
                LastFilters.Remove(item);

            LastFilters.Insert(0, new ReportLastFilterViewModel(filter));
        }
    }

    public class ReportLastFilterViewModel
    {
        public ReportLastFilterViewModel(ReportFilterFileInfo model)
        {
            Model = model;
        }

        public ReportFilterFileInfo Model { get; }
    }
}
