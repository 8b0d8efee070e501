using System.Windows;
using ProtoBuf;
using ZenreVex.Hud;

namespace ZenreVex.PokerMaster
{
    /// <summary>
    /// Settings of the PokerMaster add-on.
    /// </summary>
    [ProtoContract]
    public class ConfigPokerMaster : global::Common.SingleFileObject<ConfigPokerMaster>
    {
        public static ConfigPokerMaster I => _instance ?? (_instance = new ConfigPokerMaster().Load());
        private static ConfigPokerMaster _instance;

        /// <summary>
        /// The user has had a PokerMaster subscription.
        /// </summary>
        [ProtoMember(1)]
        public bool IsRelevantToUser;

        /// <summary>
        /// The seat's HUD origin on the PokerMaster table, as fractions of its size.
        /// </summary>
        public Point GetHudOrigin(int tableSize, int seatNmb)
        {
            return HudOriginsProvider.GetOrigin(seatNmb, tableSize);
        }
    }
}
