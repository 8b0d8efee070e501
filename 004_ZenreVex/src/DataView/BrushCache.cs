using System.Collections.Concurrent;
using System.Windows.Media;
using Common;

namespace ZenreVex.DataView
{
    /// <summary>
    /// Frozen brushes by colour string, so the views built for every HUD update share them.
    /// </summary>
    public class BrushCache
    {
        public static BrushCache Default = new BrushCache();

        private readonly ConcurrentDictionary<string, Brush> _brushes = new ConcurrentDictionary<string, Brush>();

        public Brush GetBrush(string color)
        {
            return _brushes.GetOrAdd(color, x => x.ToBrush());
        }
    }
}
