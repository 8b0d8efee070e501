using System;

namespace ConvertFrom2_0Lib.Old
{
    /// <summary>
    /// A colour marker as 2.0 stored it (XML).
    /// </summary>
    [Serializable]
    public class ColorMarker
    {
        public Guid Id;
        public string Color;
        public string Description;
        public bool IsReg;
    }
}
