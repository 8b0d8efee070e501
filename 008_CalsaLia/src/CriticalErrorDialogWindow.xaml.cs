/*
 * Code behind the critical error dialog; it only loads its XAML.
 */
namespace CalsaLia
{
    public partial class CriticalErrorDialogWindow
    {
        public CriticalErrorDialogWindow()
        {
            InitializeComponent();
        }
    }
}
