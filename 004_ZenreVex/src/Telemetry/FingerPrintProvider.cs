using System;
using System.Linq;
using System.Net.NetworkInformation;
using System.Security.Cryptography;
using System.Text;

namespace ZenreVex.Telemetry
{
    /// <summary>
    /// An id of this machine: a hash of its name, processor count and network adapters'
    /// physical addresses.
    /// </summary>
    public class FingerPrintProvider
    {
        public string GetFingerPrint()
        {
            var addresses = NetworkInterface.GetAllNetworkInterfaces()
                .Where(x => x.NetworkInterfaceType != NetworkInterfaceType.Loopback)
                .Select(x => x.GetPhysicalAddress().ToString())
                .OrderBy(x => x);
            var source = Environment.MachineName + "|" + Environment.ProcessorCount + "|" + string.Join(",", addresses);
            using (var sha = SHA256.Create())
                return string.Concat(sha.ComputeHash(Encoding.UTF8.GetBytes(source)).Take(16).Select(x => x.ToString("X2")));
        }
    }
}
