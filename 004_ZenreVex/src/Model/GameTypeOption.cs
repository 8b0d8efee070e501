namespace ZenreVex.Model
{
    /// <summary>
    /// The game type a hand is counted under; Unrecognized when none fits.
    /// </summary>
    [ProtoBuf.ProtoContract]
    public class GameTypeOption
    {
        public static readonly GameTypeOption Unrecognized = new GameTypeOption();

        [ProtoBuf.ProtoMember(1)]
        public int Id;

        /// <summary>
        /// The hands it takes.
        /// </summary>
        [ProtoBuf.ProtoMember(2)]
        public Poker.GameType GameType;

        public FishRegOption FishRegOption = new FishRegOption();

        /// <summary>
        /// The HUD profile its tables show; 0 for none chosen.
        /// </summary>
        [ProtoBuf.ProtoMember(3)]
        public int HudProfileId;
    }
}
