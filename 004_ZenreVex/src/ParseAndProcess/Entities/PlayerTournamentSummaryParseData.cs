/*
 * Carries one player's result in a tournament summary for protobuf-net serialisation: nickname,
 * finishing place, prize, entries count and two flags. Each property passes straight through to
 * its own backing field and checks no values.
 */
using ProtoBuf;

namespace ZenreVex.ParseAndProcess.Entities
{
    [ProtoContract]
    public class PlayerTournamentSummaryParseData
    {
        private string _nickname;
        private int _place;
        private double _prize;
        private int _entriesCount;
        private bool _isHero;
        private bool _isSatelliteWinner;

        /// <summary>
        /// Tag numbers 1 to 6 identify these members in the serialised bytes, so changing a number
        /// breaks reading data stored earlier.
        /// </summary>
        [ProtoMember(1)]
        public string Nickname
        {
            get { return _nickname; }
            set { _nickname = value; }
        }

        [ProtoMember(2)]
        public int Place
        {
            get
            {
                return _place;
            }
            set
            {
                _place = value;
            }
        }

		[ProtoMember(3)]
		public double Prize
        {
            get
            {
                return this._prize;
            }
            set
            {
                this._prize = value;
            }
        }

        /// <summary>
        /// IsRequired makes protobuf-net write this member even when it holds the default 0, while
        /// the other members are skipped at their defaults.
        /// </summary>
        [ProtoMember(4, IsRequired = true)]
        public int EntriesCount
        {
            get
            {
                return this._entriesCount;
            }
            set
            {
                this._entriesCount = value;
            }
        }

        [ProtoMember(5)]
		public bool IsHero
        {
            get
            {
                return this._isHero;
            }
            set
            {
                this._isHero = value;
            }
        }

        [ProtoMember(6)]
		public bool IsSatelliteWinner
        {
            get
            {
                return this._isSatelliteWinner;
            }
            set
            {
                this._isSatelliteWinner = value;
            }
        }
    }
}
