using System.Net;

namespace CalsaLia.PokerMasterCore.Services
{
    /// <summary>
    /// The two ends of a TCP connection, compared by value.
    /// </summary>
    public record struct SourceDestination(IPAddress IPSource, int PortSource, IPAddress IPDestination, int PortDestination);
}
