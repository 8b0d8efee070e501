using System.IO;
using Common;
using Microsoft.Win32;

namespace ZenreVex.Common
{
    /// <summary>
    /// The user's choice of files or of a folder; null when cancelled.
    /// </summary>
    public interface IFileDialogs
    {
        string ChooseDirectory(string initialDirectory);

        string[] ChooseFiles(bool isMultiselect, string initialDirectory);
    }

    /// <summary>
    /// The system's open-file dialog, shown on the UI thread; a folder is chosen by opening any
    /// name in it.
    /// </summary>
    public class FileDialogs : IFileDialogs
    {
        public string ChooseDirectory(string initialDirectory)
        {
            string directory = null;
            DispatcherHelper.Invoke(() =>
            {
                var dialog = new OpenFileDialog { InitialDirectory = initialDirectory, ValidateNames = false, CheckFileExists = false, CheckPathExists = true, FileName = "Folder" };
                if (dialog.ShowDialog() == true)
                    directory = Path.GetDirectoryName(dialog.FileName);
            });
            return directory;
        }

        public string[] ChooseFiles(bool isMultiselect, string initialDirectory)
        {
            string[] files = null;
            DispatcherHelper.Invoke(() =>
            {
                var dialog = new OpenFileDialog { InitialDirectory = initialDirectory, Multiselect = isMultiselect };
                if (dialog.ShowDialog() == true)
                    files = dialog.FileNames;
            });
            return files;
        }
    }
}
