using System.Collections.Generic;
using System.Linq;
using ProtoBuf;

namespace ClientServerCommon
{
    /// <summary>
    /// The filter packs bought for life and those subscribed to.
    /// </summary>
    [ProtoContract]
    public class PurchasedPacksInfo
    {
        [ProtoMember(1)]
        public List<string> PurchasedPacksIds = new List<string>();

        [ProtoMember(2)]
        public List<SubscribedPackInfo> SubscribedPacks = new List<SubscribedPackInfo>();

        /// <summary>
        /// The lifetime packs and the subscribed ones with days left.
        /// </summary>
        public IEnumerable<string> GetActivePacksIds()
        {
            return PurchasedPacksIds.Concat(SubscribedPacks.Where(x => x.DaysLeft > 0).Select(x => x.PackId));
        }
    }

    [ProtoContract]
    public class SubscribedPackInfo
    {
        [ProtoMember(1)]
        public string PackId;

        [ProtoMember(2)]
        public int DaysLeft;
    }
}
