/*
 * Holds the parsed result of one tournament summary for protobuf-net serialisation: identifier,
 * room, buy-in and rake, currency, field size, start date, satellite flag, per-player results and
 * a unique name. Members mix public fields and properties over private fields, and both kinds are
 * serialised when they carry a ProtoMember tag. The one derived value, the buy-in including rake,
 * is computed on each read and is not stored.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;

namespace ZenreVex.ParseAndProcess.Entities
{
    [ProtoContract]
    public class TournamentSummaryParseData
    {
        private long _tournamentId;

        private Poker.Rooms _room;

        private double _buyIn;

        private double _rake;

        private Poker.Currencies _currency;

        private int _totalPlayers;

        private DateTime? _startDate;

        /// <summary>
        /// Null until assigned, because the class never creates the list itself.
        /// </summary>
        [ProtoMember(9)]
        public List<PlayerTournamentSummaryParseData> PlayerDatas;

        [ProtoMember(10)]
        public bool IsImportedFromPT4;

        private bool _isSatellite;

        [ProtoMember(12)]
        public string UniqueTournamentName;

        /// <summary>
        /// Tags run 1 to 7 and 9 to 12 across properties and fields; each number must stay bound to
        /// the same member so data serialised earlier still reads back.
        /// </summary>
        [ProtoMember(1)]
        public long TournamentId
        {
            get
            {
                return this._tournamentId;
            }
            set
            {
                this._tournamentId = value;
            }
        }

        [ProtoMember(2)]
        public Poker.Rooms Room
        {
            get
            {
                return this._room;
            }
            set
            {
                this._room = value;
            }
        }

        [ProtoMember(3)]
        public double BuyIn
        {
            get
            {
                return this._buyIn;
            }
            set
            {
                this._buyIn = value;
            }
        }

        /// <summary>
        /// Has no tag, so it is not serialised; it is summed on each read, e.g. BuyIn 10 and Rake 1
        /// give 11.
        /// </summary>
        public double BuyInWithRake
        {
            get
            {
                return this.BuyIn + this.Rake;
            }
        }

        [ProtoMember(4)]
        public double Rake
        {
            get
            {
                return this._rake;
            }
            set
            {
                this._rake = value;
            }
        }

        [ProtoMember(5)]
        public Poker.Currencies Currency
        {
            get
            {
                return this._currency;
            }
            set
            {
                this._currency = value;
            }
        }

        [ProtoMember(6)]
        public int TotalPlayers
        {
            get
            {
                return this._totalPlayers;
            }
            set
            {
                this._totalPlayers = value;
            }
        }

        [ProtoMember(7)]
        public DateTime? StartDate
        {
            get
            {
                return this._startDate;
            }
            set
            {
                this._startDate = value;
            }
        }

        [ProtoMember(11)]
        public bool IsSatellite
        {
            get
            {
                return this._isSatellite;
            }
            set
            {
                this._isSatellite = value;
            }
        }
    }
}
