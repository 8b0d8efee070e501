// Replaces Gurock.SmartInspect's viewer contexts (see SmartInspect.cs): text gathered for one
// custom log entry.
using System;
using System.Text;

namespace Gurock.SmartInspect
{
    public class ViewerContext
    {
        protected readonly StringBuilder Text = new StringBuilder();

        public void AppendLine(string line)
        {
            Text.AppendLine(line);
        }

        public void AppendText(string text)
        {
            Text.Append(text);
        }

        public override string ToString()
        {
            return Text.ToString();
        }
    }

    /// <summary>
    /// Key and value lines in named groups.
    /// </summary>
    public class InspectorViewerContext : ViewerContext
    {
        public void StartGroup(string group)
        {
            Text.AppendLine("[" + group + "]");
        }

        public void AppendKeyValue(string key, object value)
        {
            Text.AppendLine(key + "=" + value);
        }
    }

    /// <summary>
    /// Plain text.
    /// </summary>
    public class DataViewerContext : ViewerContext, IDisposable
    {
        public void Dispose()
        {
        }
    }

    public enum LogEntryType
    {
        Text
    }
}
