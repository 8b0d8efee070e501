/*
 * Carries the parsed start of a hand: blinds, ante, seat count, optional hero name and the seated
 * players, alongside the fields every dynamic message shares.
 */
namespace ZenreVex.Hud
{
    using global::Common;

    using ZenreVex.Poker;

    using System;
    using System.Collections.Generic;

    public class StartHandMessageData : IDynamicMessageData
    {
        public DynamicMessageTypes Type { get; set; }

        public long GameNumber { get; set; }

        public IntPtr TableHwnd { get; set; }

        public double SBAmount;

        public double BBAmount;

        public double Ante;

        public int TableSize;

        public string Heroname;

        public List<PlayerMessageData> Players = new List<PlayerMessageData>();

        public string OriginalMessage { get; set; }

        /// <summary>
        /// Writes one header line and then each player on its own line. The ante part appears only
        /// when the ante is above zero, for example "0.5/1 ante 0.1".
        /// </summary>
        public override string ToString()
        {
            return string.Format(
                "StartHand, {0}, {1}, {2}/{3}{4}, {5}max, {6}\n{7}",
                GameNumber,
                TableHwnd,
                SBAmount,
                BBAmount,
                Ante > 0 ? " ante " + Ante : null,
                TableSize,
                Heroname,
                Players.AggregateToStr(x => x.ToString(), "\n"));
        }
    }
}
