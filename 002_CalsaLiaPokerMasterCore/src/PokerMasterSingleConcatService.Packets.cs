/*
 * Keeps, per source and destination pair, the one SCPacket still being joined from segments; the
 * constructor only stores the logger.
 */
using System.Collections.Generic;

namespace CalsaLia.PokerMasterCore
{
    public partial class PokerMasterSingleConcatService
    {
        /// <summary>
        /// One unfinished packet per connection.
        /// </summary>
        readonly Dictionary<Services.SourceDestination, Services.ConcatingPacket<Packets.SCPacket>> _packetsBytes =
            new Dictionary<Services.SourceDestination, Services.ConcatingPacket<Packets.SCPacket>>();

        public PokerMasterSingleConcatService(ILoggerPM log)
        {
            this.log = log;
        }
    }
}
