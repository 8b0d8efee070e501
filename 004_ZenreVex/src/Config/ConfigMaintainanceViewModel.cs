/*
 * Holds the filters maintenance view model as a bindable property, raising a change notification
 * each time the setter assigns a new instance.
 */
using Common;

namespace ZenreVex.Config
{
    public class ConfigMaintainanceViewModel : ObservableObject
    {
        FiltersMaintainaceViewModel filtersMaintainance;

        public FiltersMaintainaceViewModel FiltersMaintainance
        {
            get { return filtersMaintainance; }
            set
            {
                filtersMaintainance = value;

                RaisePropertyChanged("FiltersMaintainance");
            }
        }
    }
}
