using System;

namespace Common
{
    /// <summary>
    /// The other trackers' databases that hands can be imported from.
    /// </summary>
    [Flags]
    public enum DatabaseTypes
    {
        H2N2 = 1,
        H2N3 = 2,
        HM1 = 4,
        HM2 = 8,
        PT4 = 16
    }
}
