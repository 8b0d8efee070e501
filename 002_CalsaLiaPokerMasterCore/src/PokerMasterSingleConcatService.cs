/*
 * Reassembles server-to-client packets for each source/destination endpoint pair, holding at most
 * one unfinished packet per pair in _packetsBytes. A starting fragment whose declared length
 * equals its own size is parsed at once; any other starting fragment is stored, and later
 * non-starting fragments from the same pair are appended until the stored packet parses, when its
 * entry is removed. The header checks and the direct parse come from the static helpers of
 * PokerMasterPacketConcatService. A single lock serializes every call because all of them share
 * the stored entries.
 */
using System.Collections.Generic;

namespace CalsaLia.PokerMasterCore
{
    public partial class PokerMasterSingleConcatService : IPokerMasterConcatService
    {
        readonly ILoggerPM log;
        readonly object thisLock = new object();

        public Packets.SCPacket TryParse(JalriVo.PacketReceivedEventArgs e)
        {
            lock (thisLock)
            {
                Packets.SCPacket pokerPacket = null;

                // The key holds both addresses and both ports, so each direction of each
                // connection gets its own buffer.
                Services.SourceDestination src = new Services.SourceDestination(e.IPSource, e.Source.Port, e.IPDestination, e.Destination.Port);

                bool isStarting = Services.PokerMasterPacketConcatService.IsStartingPacket(e.Bytes);
                int packetLength = isStarting ? Services.PokerMasterPacketConcatService.ReadPacketLength(e.Bytes) : 0;

                // The declared length is compared with the whole buffer, header included: a
                // 300-byte starting fragment whose bytes 3 and 4 read 300 parses here, while a
                // 120-byte one is stored to wait for more.
                if (isStarting && packetLength == e.Bytes.Length)
                {
                    pokerPacket = Services.PokerMasterPacketConcatService.TryParseSCPacket(e.Bytes);
                }
                else if (!isStarting && _packetsBytes.ContainsKey(src))
                {
                    var concatingPacket = _packetsBytes[src];
                    concatingPacket.Add(e.Bytes);

                    // If parsing fails the entry stays in place and the next fragment from this
                    // pair is appended to it.
                    if (concatingPacket.TryParse(5, out Packets.SCPacket p))
                    {
                        _packetsBytes.Remove(src);
                        pokerPacket = p;
                    }
                    else
                    {
                        pokerPacket = null;
                    }
                }
                else
                {
                    if (isStarting)
                    {
                        // A new starting fragment replaces the unfinished one, so the bytes
                        // gathered so far are discarded.
                        if (_packetsBytes.ContainsKey(src))
                        {
                            log?.LogWarning("Trying to parse starting packet while previous packet has not been fully received.");
                            _packetsBytes.Remove(src);
                        }
                        
                        _packetsBytes.Add(src,   new Services.ConcatingPacket<Packets.SCPacket>( 
                            e.Bytes, Services.PokerMasterPacketConcatService.ReadPacketLength(e.Bytes), e.CreatedTimeStamp, e.SequenceNumber));
                    }
                    else
                    {
                        // A non-starting fragment with no stored entry for its pair is logged and
                        // dropped, and null is returned.
                        log?.LogWarning(string.Format("Trying to parse partial packet #{0} while starting packet has not been received yet", e.SequenceNumber));
                    }
                }

                return pokerPacket;
            }
        }
    }
}
