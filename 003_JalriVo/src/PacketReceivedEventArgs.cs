using System;
using System.Net;

namespace JalriVo {
    /// <summary>
    /// One captured TCP segment: its end points, payload, capture time and TCP sequence number.
    /// </summary>
    public class PacketReceivedEventArgs : EventArgs {
        public IPEndPoint Source;
        public IPEndPoint Destination;
        public byte[] Bytes;
        public DateTime CreatedTimeStamp;
        public uint SequenceNumber;

        public IPAddress IPSource => Source.Address;

        public IPAddress IPDestination => Destination.Address;
    }
}
