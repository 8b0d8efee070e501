/*
 * Tracks several unfinished packets for one endpoint pair, so a new packet can begin before an
 * earlier one is complete. Starting fragments always open a new entry. A partial fragment goes to
 * the first entry that can be completed by it; otherwise to the only entry if it accepts the
 * fragment, or to the last of several that can take it. Callers drop a finished entry with Remove
 * and prune stale ones with RemoveExpiredPackets; the class does no locking of its own.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalsaLia.PokerMasterCore.Services
{
    public class ConcatingPacketsSet<T>
    {
        readonly ILoggerPM log;

        /// <summary>
        /// Public and mutable; entries are appended in arrival order, which is the order the later
        /// lookups rely on.
        /// </summary>
        public List<ConcatingPacket<T>> Packets;

        public ConcatingPacketsSet(ILoggerPM log)
        {
            this.log = log;
            Packets = new List<ConcatingPacket<T>>();
        }

        /// <summary>
        /// Entries are never merged here, so a repeated starting fragment opens a second entry
        /// beside the first.
        /// </summary>
        public ConcatingPacket<T> AddStartingPacket(byte[] body, int expectedLength, DateTime dateCreated, uint sequenceNumber)
        {
            var packet = new ConcatingPacket<T>(body, expectedLength, dateCreated, sequenceNumber);
            Packets.Add(packet);
            return packet;
        }

        /// <summary>
        /// Returns the entry that took the bytes, or null when none did; on null the bytes are not
        /// kept anywhere.
        /// </summary>
        public ConcatingPacket<T> AddPartialPacket(byte[] bytes, DateTime dateCreated, uint sequenceNumber)
        {
            Func<ConcatingPacket<T>, bool> findAcceptableStartingPacket = x => x.CanCompleteByPartialPacket(bytes, dateCreated, sequenceNumber);
            Func<ConcatingPacket<T>, bool> findUnfilledPacket = x => x.CanAddPartialPacket(bytes, dateCreated, sequenceNumber);

            if (Packets.Count == 0)
            {
                log.LogMessage("No initial concating packet has been received yet");
                return null; 
            }

            // An entry that this fragment can complete is preferred over any other candidate.
            var existingPacket = Packets.FirstOrDefault(findAcceptableStartingPacket);

            if (existingPacket != null)
            {
                existingPacket.Add(bytes);
                return existingPacket;
            }
            else
            {
                // With one entry only that entry is checked, and the fragment is dropped with a
                // warning if it does not accept it.
                if (Packets.Count == 1)
                {
                    var p = Packets[0];
                    if (p.CanAddPartialPacket(bytes, dateCreated, sequenceNumber))
                    {
                        p.Add(bytes);
                        return p;
                    }
                    else
                    {
                        log.LogWarning("Received packet which has body length higher than expected length of a single concating packet");
                    }
                }
                else if (Packets.Count > 1)
                {
                    var listRelatedPakets = Packets.Where(findUnfilledPacket).ToList();
                    if (listRelatedPakets.Count == 0)
                    {
                        log.LogWarning("Received packet length exceeds any of the  concating packets");
                    }
                    else
                    {
                        // Several candidates cannot be told apart, so the ambiguity is logged and
                        // the last match, the most recently added of them, is used.
                        if (listRelatedPakets.Count > 1)
                        {
                            log.LogWarning("Recevied packet with undefined concating packet");
                        }
                        listRelatedPakets.Last().Add(bytes);
                        return listRelatedPakets.Last();
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Default expiry is 3000 ms; the list is copied first so entries can be removed from
        /// Packets while iterating.
        /// </summary>
        public void RemoveExpiredPackets(int expirationPeriodMs = 3000)
        {
            var packets = Packets.ToList();

            foreach (var packet in packets)
            {
                if (packet.IsExpired(expirationPeriodMs))
                {
                    log.LogMessage($"Packet ({packet.CurrentLength}/{packet.ExpectedLength}) has been remove due to expiration time");
                    Packets.Remove(packet);
                }
            }
        }

        public void Remove(ConcatingPacket<T> packet)
        {
            Packets.Remove(packet);
        }

    }
}
