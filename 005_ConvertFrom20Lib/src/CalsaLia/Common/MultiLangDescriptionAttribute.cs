/*
 * Attribute holding English and Russian descriptions and detailed-description prefixes for
 * whatever it is applied to.
 */
using System;

namespace CalsaLia.Common
{
    public class MultiLangDescriptionAttribute : Attribute
    {
        public string EngDes { get; set; }
        public string RusDes { get; set; }
        public string EngDetailedDesPrefix { get; set; }
        public string RusDetailedDesPrevix { get; set; }
    }
}
