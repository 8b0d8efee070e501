using System.Windows;
using Common;

namespace ZenreVex.Common
{
    /// <summary>
    /// The program's questions and messages to the user.
    /// </summary>
    public interface IMessageDialogService
    {
        void ShowOkDialog(string message);

        /// <summary>
        /// isError shows the question as an error rather than a warning.
        /// </summary>
        MessageBoxResult ShowYesNoCancelDialog(string message, bool isError);
    }

    /// <summary>
    /// Shows messages through message boxes, on the UI thread whatever thread asks.
    /// </summary>
    public class MessageBoxDialogService
    {
        public void ShowOkDialog(string message)
        {
            DispatcherHelper.Invoke(() => MessageBox.Show(message, "CalsaLia", MessageBoxButton.OK));
        }
    }

    /// <summary>
    /// Asks through message boxes too. Kept apart from MessageBoxDialogService, whose members
    /// name no WPF type, so that code which only shows messages loads without WPF.
    /// </summary>
    public class MessageDialogService : MessageBoxDialogService, IMessageDialogService
    {
        public MessageBoxResult ShowYesNoCancelDialog(string message, bool isError)
        {
            var result = MessageBoxResult.Cancel;
            DispatcherHelper.Invoke(() => result = MessageBox.Show(message, "CalsaLia", MessageBoxButton.YesNoCancel, isError ? MessageBoxImage.Error : MessageBoxImage.Warning));
            return result;
        }
    }
}
