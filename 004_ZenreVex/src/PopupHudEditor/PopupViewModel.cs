using System.Collections.ObjectModel;
using System.Linq;
using Common;
using ZenreVex.Model;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// A popup in the editor: its stat pages, one of which is being edited.
    /// </summary>
    public class PopupViewModel : ViewModelBase<Popup>
    {
        StatPageViewModel selectedStatPage;

        public PopupViewModel(Popup model, object parent)
        {
            Parent = parent;
            Model = model;
            SetModel(model);
        }

        public ObservableCollection<StatPageViewModel> StatPages { get; private set; }

        public StatPageViewModel SelectedStatPage
        {
            get { return selectedStatPage; }
            set
            {
                selectedStatPage = value;
                RaisePropertyChanged(nameof(SelectedStatPage));
            }
        }

        /// <summary>
        /// A popup without pages gets an empty one, so there is always a page to edit.
        /// </summary>
        public override void SetModel(Popup model)
        {
            if (model.StatPages.Count == 0)
                model.StatPages.Add(new StatPage());
            StatPages = new ObservableCollection<StatPageViewModel>(model.StatPages.Select(x => new StatPageViewModel(x, this)));
            SelectedStatPage = StatPages[0];
            RaisePropertyChanged(nameof(StatPages));
        }

        public override Popup GetModel(Popup model)
        {
            model.StatPages = StatPages.Select(x => x.GetModel()).ToList();
            return model;
        }
    }
}
