namespace CalsaLia.PokerMasterCore
{
    /// <summary>
    /// Joins captured TCP segments into packets.
    /// </summary>
    public interface IPokerMasterConcatService
    {
        /// <summary>
        /// The packet that this segment completes, or null.
        /// </summary>
        Packets.SCPacket TryParse(JalriVo.PacketReceivedEventArgs e);
    }
}
