using System.Linq;
using ClientServerCommon;
using ZenreVex.Poker;

namespace ZenreVex
{
	public partial class LicenseProvider
	{
        /// <summary>
        /// A subscription bound to nicknames covers a nickname only when it is on the allowed list
        /// and not on the prohibited one.
        /// </summary>
        public static bool IsAllowedFor(Rooms room, string nickname, SubscriptionInfo subscriptionInfo)
        {
            NicknameRoom key = nickname.ToNicknameRoom(room);
            lock (_listLocker)
            {
                return AllowedNicknames.Contains(key) && !ProhibitedNickanmes.Contains(key);
            }
        }
    }
}
