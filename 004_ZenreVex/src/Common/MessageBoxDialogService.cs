using System.Windows;

namespace ZenreVex.Common
{
    /// <summary>
    /// Shows messages to the user in WPF's message box.
    /// </summary>
    public class MessageBoxDialogService
    {
        public void ShowOkDialog(string message)
        {
            MessageBox.Show(message);
        }
    }
}
