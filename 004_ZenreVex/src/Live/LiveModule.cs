using System;
using System.IO;
using System.Linq;
using CalsaLia.PokerMasterCore;
using CalsaLia.PokerMasterCore.Packets;
using CalsaLia.PokerMasterCore.Services;
using JalriVo;
using Common;
using ZenreVex.Common;
using ZenreVex.Hud;
using ZenreVex.PokerMaster;
using ZenreVex.Poker;

namespace ZenreVex.Live
{
    /// <summary>
    /// Starts the live tables: captures the traffic of the PokerMaster client, joins it into
    /// packets, reads the table states from them, follows each hand through the states and writes
    /// every finished hand as hand-history text.
    /// </summary>
    public class LiveModule
    {
        private readonly IPokerMasterConcatService _concatService = new PokerMasterPacketConcatService(LogSessions.PokerMaster);
        private readonly PokerMasterGameFlowManager _gameFlowManager = new PokerMasterGameFlowManager();
        private readonly IHandToHhConverter _hhConverter = new WPNHandToHhConverter();
        private readonly ILiveHandsSaver _hhSaver = new LiveHhSaver { Directory = Path.Combine(Environment.CurrentDirectory, "LiveHandHistories") };

        public void Initialize()
        {
            var capture = new TcpPacketCapture();
            capture.PacketReceived += OnPacketReceived;
            capture.Start();
        }

        /// <summary>
        /// A segment may end one packet and start the next, or hold several: the part from each
        /// packet start is joined on its own.
        /// </summary>
        private void OnPacketReceived(object sender, PacketReceivedEventArgs e)
        {
            for (int start = 0, end; start < e.Bytes.Length; start = end)
            {
                end = PokerMasterPacketConcatService.FindStartingPosition(e.Bytes, start + 1) ?? e.Bytes.Length;
                OnPacketPartReceived(new PacketReceivedEventArgs
                {
                    Source = e.Source, Destination = e.Destination, Bytes = e.Bytes.Skip(start).Take(end - start).ToArray(),
                    CreatedTimeStamp = e.CreatedTimeStamp, SequenceNumber = e.SequenceNumber
                });
            }
        }

        /// <summary>
        /// Each state of a hand goes to the HUD, over the table window found for it.
        /// </summary>
        private static void ShowInHud(ParseAndProcess.Hand hand)
        {
            var hudManager = Workflow.Get<HudManager>();
            if (hudManager == null || hand == null)
                return;

            if (hand.TableHwnd == IntPtr.Zero)
                hand.TableHwnd = Workflow.Get<IFindTable>()?.FindTable(hand) ?? IntPtr.Zero;
            if (hand.TableHwnd != IntPtr.Zero)
                hudManager.OnLiveHandReceived(hand);
        }

        private void OnPacketPartReceived(PacketReceivedEventArgs e)
        {
            try
            {
                var packet = _concatService.TryParse(e);
                if (packet?.Body == null)
                {
                    return;
                }

                SCGameRoomStateChange scState;
                using (var stream = new MemoryStream(packet.Body))
                {
                    scState = ProtoBuf.Serializer.Deserialize<SCGameRoomStateChange>(stream);
                }

                if (scState?.HandStateInfo?.TableInfo == null)
                {
                    return;
                }

                foreach (var result in _gameFlowManager.HandleSCState(scState))
                {
                    ShowInHud(result.Hand);
                    if (result.IsHandCompleted)
                    {
                        var hand = result.Hand;
                        _hhSaver.SaveLiveHh(_hhConverter.Convert(hand), hand.DatePlayed, hand.TableName, hand.Room.FullName());
                        Workflow.Get<HandsOnTableProvider>()?.OnHandFinished(hand);
                        Workflow.Get<TablesPsdCache>()?.AddHand(hand);
                    }
                }
            }
            catch (Exception ex)
            {
                LogSessions.PokerMaster.LogExceptionUnique("Live packet not handled", ex);
            }
        }
    }
}
