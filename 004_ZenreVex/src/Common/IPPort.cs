/*
 * Holds an address as text plus a port, can be parsed from or formatted as "ip:port", and compares
 * itself to an IPEndPoint by the address's string form.
 */
namespace ZenreVex.Common
{
    using System;
    using System.Net;
    using global::Common;

    public struct IPPort : IEquatable<IPEndPoint>
    {
        public string Ip;
        public int Port;

        public IPPort(IPEndPoint endPoint)
        {
            Ip = endPoint.Address.ToString();
            Port = endPoint.Port;
        }

        /// <summary>
        /// A default value, or a parse of text with no colon, leaves Port at 0, and that counts as
        /// empty.
        /// </summary>
        public bool IsEmpty => Port == 0;

        public static IPPort Parse(string ipPort)
        {
            IPPort i = default;
            int index = ipPort.LastIndexOf(":", StringComparison.Ordinal);
            if (index < 0)
            {
                i.Ip = ipPort;
                return i;
            }

            i.Ip = ipPort.Substring(0, index);
            i.Port = ipPort.Substring(index + 1, ipPort.Length - index - 1).ToInt();

            return i;
        }

        public override string ToString()
        {
            return $"{Ip}:{Port}";
        }

        public bool Equals(IPEndPoint endPoint)
        {
            if (endPoint == null)
            {
                throw new ArgumentNullException(nameof(endPoint));
            }

            // The address text must match exactly, so both sides have to format the address the
            // same way.
            return endPoint.Address.ToString() == Ip && endPoint.Port == Port;
        }
    }
}
