using System;
using System.Net;
using JalriVo;
using PacketDotNet;
using SharpPcap;
using ZenreVex.Common;

namespace ZenreVex.Live
{
    /// <summary>
    /// Captures the TCP traffic of every network device of the machine and reports each segment
    /// that carries data: its end points, payload, capture time and sequence number.
    /// </summary>
    public class TcpPacketCapture
    {
        public event EventHandler<PacketReceivedEventArgs> PacketReceived;

        public void Start()
        {
            foreach (var device in CaptureDeviceList.Instance)
            {
                try
                {
                    device.OnPacketArrival += OnPacketArrival;
                    device.Open(DeviceModes.Promiscuous);
                    device.Filter = "tcp";
                    device.StartCapture();
                }
                catch (Exception e)
                {
                    // A device that can't be opened is left out; the others still capture.
                    LogSessions.PokerMaster.LogException($"Can't capture on {device.Name}", e, Gurock.SmartInspect.Level.Warning);
                }
            }
        }

        private void OnPacketArrival(object sender, PacketCapture e)
        {
            var rawCapture = e.GetPacket();
            var tcp = Packet.ParsePacket(rawCapture.LinkLayerType, rawCapture.Data).Extract<TcpPacket>();
            if (tcp?.PayloadData == null || tcp.PayloadData.Length == 0)
            {
                return;
            }

            var ip = (IPPacket)tcp.ParentPacket;
            PacketReceived?.Invoke(this, new PacketReceivedEventArgs
            {
                Source = new IPEndPoint(ip.SourceAddress, tcp.SourcePort),
                Destination = new IPEndPoint(ip.DestinationAddress, tcp.DestinationPort),
                Bytes = tcp.PayloadData,
                // Local time: the packet reassembly ages its fragments against DateTime.Now.
                CreatedTimeStamp = rawCapture.Timeval.Date.ToLocalTime(),
                SequenceNumber = tcp.SequenceNumber
            });
        }
    }
}
