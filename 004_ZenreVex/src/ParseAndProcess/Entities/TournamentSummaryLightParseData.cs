/*
 * Holds a tournament identifier, room, optional start date and raw summary text, each as a plain
 * get/set property. It is marked obsolete and, unlike the other summary types, carries no protobuf
 * attributes.
 */
using System;
using ProtoBuf;

namespace ZenreVex.ParseAndProcess.Entities
{
    [Obsolete]
    public class TournamentSummaryLightParseData
    {
        private long _tournamentId;

        private Poker.Rooms _room;

        /// <summary>
        /// Nullable, so a summary can be held without any start date.
        /// </summary>
        private DateTime? _dateStarted;

        /// <summary>
        /// Kept as one unparsed string; nothing here splits or checks it.
        /// </summary>
        private string _summaryText;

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

        public DateTime? DateStarted
        {
            get
            {
                return this._dateStarted;
            }

            set
            {
                this._dateStarted = value;
            }
        }

        public string SummaryText
        {
            get
            {
                return this._summaryText;
            }

            set
            {
                this._summaryText = value;
            }
        }
    }
}
