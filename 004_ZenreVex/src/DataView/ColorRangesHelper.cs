/*
 * Returns the color of the first range, in list order, that contains the stat value, or null when
 * the value is missing or no range matches.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

using ZenreVex.Common;
using ZenreVex.Model;

namespace ZenreVex.DataView {
    public class ColorRangesHelper {
        public static string GetColor(List<ColorRange> colorRanges, double? statValue) {
            if (!statValue.HasValue) {
                return null;
            }

            return colorRanges.FirstOrDefault(x => x.Range.Contains(statValue.Value))?.Color;
        }
    }
}
