/*
 * Two kinds of three-of-a-kind; Trips, with value 0, is the default.
 */
namespace ZenreVex.Poker;

public enum TripsTypes
{
    Trips = 0,
    Set = 1
}
