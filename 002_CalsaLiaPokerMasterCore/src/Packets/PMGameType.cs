/*
 * Table game kinds; PacketsExtensions.IsOmaha and IsTourney group these values.
 */
namespace CalsaLia.PokerMasterCore.Packets
{
    public enum PMGameType
    {
        Holdem = 0,
        Omaha = 1,
        HoldemTourney = 2,
        OmahaTourney = 3
    }
}
