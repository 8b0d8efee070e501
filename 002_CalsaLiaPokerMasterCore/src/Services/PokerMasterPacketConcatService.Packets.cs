/*
 * Keeps one ConcatingPacketsSet of SCPacket per source and destination pair; the constructor only
 * stores the logger.
 */
using System.Collections.Generic;

namespace CalsaLia.PokerMasterCore.Services
{
    public partial class PokerMasterPacketConcatService
    {
        readonly Dictionary<SourceDestination, ConcatingPacketsSet<Packets.SCPacket>> _packetsBytes =
            new Dictionary<SourceDestination, ConcatingPacketsSet<Packets.SCPacket>>();

        public PokerMasterPacketConcatService(ILoggerPM log)
        {
            this.log = log;
        }
    }
}
