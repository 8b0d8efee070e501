/*
 * Reassembles server-to-client packets per endpoint pair, keeping one ConcatingPacketsSet for each
 * pair so that several unfinished packets can exist at once. TryParse finds or creates the pair's
 * set, sends the fragment to AddStartingPacket or AddPartialPacket depending on the header check,
 * and removes the entry once it parses; otherwise it prunes expired entries. The static helpers
 * describe the wire format: a starting fragment begins with the bytes fe 00 00, carries its length
 * in bytes 3 and 4, and has a protobuf body after the first 5 bytes. These helpers are also used
 * by PokerMasterSingleConcatService. Calls are serialized by a lock because the sets are shared
 * state.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace CalsaLia.PokerMasterCore.Services
{

    public partial class PokerMasterPacketConcatService : IPokerMasterConcatService
    {
        readonly ILoggerPM log;
        object thisLock = new object();

        /// <summary>
        /// Creates the set on the first fragment seen from a pair; sets are added to _packetsBytes
        /// here but never removed.
        /// </summary>
        ConcatingPacketsSet<Packets.SCPacket> GetSet(Services.SourceDestination src)
        {
            if(!_packetsBytes.TryGetValue(src, out var set))
            {
                _packetsBytes.Add(src, set = new ConcatingPacketsSet<Packets.SCPacket>(log));
            }
            return set;
        }

        public Packets.SCPacket TryParse(JalriVo.PacketReceivedEventArgs e)
        {
            lock (thisLock)
            {
                Packets.SCPacket pokerPacket = null;

                Services.SourceDestination src = new Services.SourceDestination()
                {
                    IPSource = e.IPSource,
                    PortSource = e.Source.Port,
                    IPDestination = e.IPDestination,
                    PortDestination = e.Destination.Port,
                };

                // _packetsBytes[src] below returns this same set.
                var concatingPacketSet = GetSet(src);

                ConcatingPacket<Packets.SCPacket> currentPacket;

                if (IsStartingPacket(e.Bytes))
                {
                    currentPacket = _packetsBytes[src].AddStartingPacket(e.Bytes, ReadPacketLength(e.Bytes), e.CreatedTimeStamp, e.SequenceNumber);
                }
                else
                {
                    currentPacket = _packetsBytes[src].AddPartialPacket(e.Bytes, e.CreatedTimeStamp, e.SequenceNumber);
                }

                // currentPacket is null when a partial fragment could not be placed, and then
                // nothing is parsed.
                if (currentPacket != null && currentPacket.TryParse(5, out var result))
                {
                    _packetsBytes[src].Remove(currentPacket);
                    pokerPacket = result;
                }
                else
                {
                    // Expired entries are pruned only on calls that do not complete a packet.
                    concatingPacketSet.RemoveExpiredPackets();
                }

                return pokerPacket;
            }
        }

        /// <summary>
        /// Bytes 3 and 4 hold a big-endian length, for example 0x01 0x2C gives 300. BitConverter
        /// reads host order, so the pair is reversed on little-endian machines. The value is unsigned
        /// 16-bit. Buffers shorter than 5 bytes give 0.
        /// </summary>
        public static int ReadPacketLength(byte[] bytes)
        {
            if (bytes == null || bytes.Length < 5)
                return 0;

            byte[] _packageSize = new byte[]{bytes[3], bytes[4]};
            if (BitConverter.IsLittleEndian)
                Array.Reverse(_packageSize);

            return BitConverter.ToUInt16(_packageSize, 0);
        }

        public static bool IsStartingPacket(byte[] bytes)
        {
            // At least 5 bytes are required so that ReadPacketLength can read the length field;
            // for example fe 00 00 01 2C is a starting header declaring 300 bytes.
            return bytes != null && bytes.Length >= 5 && StartsWith(bytes, new byte[] {0xfe, 0x00, 0x00});
        }

        public static bool StartsWith(byte[] bytes, byte[] byteSequence)
        {
            // An empty byteSequence matches any non-null array, since the loop below never runs.
            if (bytes == null || bytes.Length < byteSequence.Length)
                return false;

            for (int i = 0; i < byteSequence.Length; ++i)
            {
                if (byteSequence[i] != bytes[i])
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Returns the index of the next starting marker at or after startingIndex, or null when
        /// there is none.
        /// </summary>
        public static int? FindStartingPosition(byte[] bytes, int startingIndex)
        {
            return FindBytePattern(bytes, new byte[] { 0xfe, 0x00, 0x00 }, startingIndex);
        }

        /// <summary>
        /// Returns null rather than throwing when the body cannot be deserialized; the stream is
        /// disposed either way.
        /// </summary>
        public static Packets.SCPacket TryParseSCPacket(byte[] bytes)
        {
            using (var stream = new MemoryStream(bytes))
            {
                stream.Seek(5, System.IO.SeekOrigin.Begin); // magic number. skip 5 bytes
                Packets.SCPacket packet;

                try
                {
                    packet = ProtoBuf.Serializer.Deserialize<Packets.SCPacket>(stream); // may throw exception
                }
                catch (Exception)
                {
                    // Every exception type is caught, so a malformed body and any other
                    // deserialization failure both give null.
                    return null;
                }
                
                return packet;
            }
        }

        /// <summary>
        /// Find a byte pattern in a byte array
        /// </summary>
        /// <param name="bytes">Array being searched</param>
        /// <param name="pattern">Array to look for</param>
        /// <param name="startingIndex">Position to start search (defaults to 0)</param>
        /// <returns>Index of start of pattern, or Null if not found</returns>
        static int? FindBytePattern(byte[] bytes, byte[] pattern, int startingIndex = 0)
        {
            // When bytes is shorter than pattern the upper bound is below startingIndex, the loop
            // never runs and null is returned.
            for (int i = startingIndex; i <= bytes.Length - pattern.Length; i++)
            {
                bool found = true;
                for (int j = 0; j < pattern.Length; j++)
                {
                    if (pattern[j] != bytes[i + j])
                    {
                        found = false;
                        break;
                    }
                }

                if (found)
                    return i;
            }

            return null;
        }

    }
}
