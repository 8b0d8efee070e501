/*
 * Holds the 2.0 colour markers as read from XML and converts them into today's settings, passing
 * each marker, in list order, through one shared ColorMarkersConverter.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace ConvertFrom2_0Lib.Old
{
    /// <summary>
    /// The colour-marker settings of 2.0 (XML).
    /// </summary>
    [Serializable]
    public class ConfigColorMarkers : IOldConvert<ZenreVex.Config.ConfigColorMarkers>
    {
        public List<ColorMarker> ColorMarkers = new List<ColorMarker>();

        public ZenreVex.Config.ConfigColorMarkers Convert()
        {
            var converter = new ColorMarkersConverter();
            return new ZenreVex.Config.ConfigColorMarkers { ColorMarkers = ColorMarkers.Select(converter.ConvertColorMarker).ToList() };
        }
    }
}
