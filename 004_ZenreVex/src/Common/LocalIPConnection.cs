/*
 * Records one socket's local and remote addresses together with its owning process and protocol.
 * It tests whether a packet's source and destination belong to that socket in either direction.
 */
namespace ZenreVex.Common
{
    using System.Net;

    public class LocalIPConnection
    {
        public IPPort LocalAddress;
        public IPPort OuterAddress;
        public int ProcessId;
        public NetworkProtocols Protocol;

        /// <summary>
        /// For IPPort arguments, the struct's default field-by-field equality is used, so the Ip
        /// text and the Port must both match.
        /// </summary>
        public bool Connects(IPPort source, IPPort destination)
        {
            // Outgoing
            if (LocalAddress.Equals(source) && OuterAddress.Equals(destination))
            {
                return true;
            }

            // Incoming
            if (LocalAddress.Equals(destination) && OuterAddress.Equals(source))
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// These calls go through IPPort.Equals(IPEndPoint), so a null source or destination ends
        /// in ArgumentNullException.
        /// </summary>
        public bool Connects(IPEndPoint source, IPEndPoint destination)
        {
            // Outgoing
            if (LocalAddress.Equals(source) && OuterAddress.Equals(destination))
            {
                return true;
            }

            // Incoming
            if (LocalAddress.Equals(destination) && OuterAddress.Equals(source))
            {
                return true;
            }

            return false;
        }

        public override string ToString()
        {
            return $"{Protocol} {LocalAddress} {OuterAddress} {ProcessId}";
        }
    }
}
