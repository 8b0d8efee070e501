using System.Windows;

namespace Common.Helpers
{
    public static class ClipboardHelper
    {
        /// <summary>
        /// Puts the text on the system clipboard; null or empty text leaves it as it is.
        /// </summary>
        public static void Copy(string text)
        {
            if (string.IsNullOrEmpty(text))
                return;
            Clipboard.SetText(text);
        }
    }
}
