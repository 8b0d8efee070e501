/*
 * Keeps the last viewed news id as protobuf field 1, so the base class can persist it.
 */
using Common;
using ProtoBuf;

namespace ZenreVex.NewsFeed
{
    [ProtoContract]
    public class ConfigNewsFeed : SingleFileObject<ConfigNewsFeed>
    {
        private static ConfigNewsFeed instance;

        /// <summary>
        /// Created and loaded on first access, then reused by every later read.
        /// </summary>
        public static ConfigNewsFeed I => instance ?? (instance = new ConfigNewsFeed().Load());
        private int lastViewedNewsId;

        [ProtoMember(1)]
        public int LastViewedNewsId
        {
            get => this.lastViewedNewsId;
            set => this.lastViewedNewsId = value;
        }
    }
}
