using System.Windows.Input;
using Common;

namespace ZenreVex.PopupHudEditor
{
    /// <summary>
    /// Asks for the size of a new stats table and has the editor add it.
    /// </summary>
    public class AddTableDialogViewModel : ObservableObject
    {
        public AddTableDialogViewModel(IAddTable owner)
        {
            AddCommand = new RelayCommand(() => owner.AddTable(Columns, Rows), () => Columns > 0 && Rows > 0);
        }

        public int Columns { get; set; } = 2;

        public int Rows { get; set; } = 2;

        public ICommand AddCommand { get; }
    }
}
