using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Input;
using Common;

namespace ZenreVex.DataView.Reports
{
    /// <summary>
    /// Saves the applied report filter under a name, and opens saved filter files.
    /// </summary>
    public class ReportFilterFileDialogViewModel : ObservableObject
    {
        private readonly IActiveReportFilterProvider _activeFilterProvider;
        private string _name;

        public ReportFilterFileDialogViewModel(IActiveReportFilterProvider activeFilterProvider)
        {
            _activeFilterProvider = activeFilterProvider;
        }

        public event Action<ReportFilterSavedAsEventArgs> FilterSaved;

        public event Action<List<ReportFilterFileInfo>> FiltersLoaded;

        /// <summary>
        /// The name to save the filter under.
        /// </summary>
        public string Name
        {
            get => _name;
            set
            {
                _name = value;
                RaisePropertyChanged();
            }
        }

        public ICommand SaveCommand => new RelayCommand(() => SaveAs(ReportFilterFileInfo.GetPath(Name)), () => !string.IsNullOrWhiteSpace(Name));

        public ICommand LoadCommand => new RelayCommand<string>(x => Load(new[] { x }));

        /// <summary>
        /// Writes the applied filter (the default one when none is applied) to the file.
        /// </summary>
        public void SaveAs(string path)
        {
            var previousPath = _activeFilterProvider.ActiveFilterFilePath;
            var fileInfo = new ReportFilterFileInfo(path, _activeFilterProvider.ActiveFilter?.CloneByProto() ?? new ReportFilter());
            fileInfo.Save();

            FilterSaved?.Invoke(new ReportFilterSavedAsEventArgs(fileInfo, previousPath));
        }

        /// <summary>
        /// Reads the files, skipping those that cannot be read; the first one read becomes the
        /// active filter.
        /// </summary>
        public void Load(IEnumerable<string> paths)
        {
            FiltersLoaded?.Invoke(paths.Select(ReportFilterFileInfo.Load).Where(x => x != null).ToList());
        }
    }
}
