using System.Windows;

namespace ZenreVex.Common
{
    /// <summary>
    /// A cell content that is placed within its cell.
    /// </summary>
    public interface IHasAlignment
    {
        HorizontalAlignment HorizontalAlignment { get; set; }

        VerticalAlignment VerticalAlignment { get; set; }
    }
}
