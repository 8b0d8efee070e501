/*
 * Carries the board cards dealt on one street as a dynamic message for a given game and table
 * window, and keeps the raw message text alongside.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Common;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    public class DealMessageData: IDynamicMessageData
    {
        public Streets Street;
        /// <summary>
        /// The list starts empty so callers can add cards without creating it, but the public field
        /// can still be set to null.
        /// </summary>
        public List<Card> NewBoardCards = new List<Card>();

        #region Implementation of IDynamicMessageData

        private DynamicMessageTypes _type;
        public DynamicMessageTypes Type { [MethodImpl(MethodImplOptions.NoInlining)] get { return _type; } [MethodImpl(MethodImplOptions.NoInlining)] set { _type = value; } }
        private long _gameNumber;
        public long GameNumber { [MethodImpl(MethodImplOptions.NoInlining)] get { return _gameNumber; } [MethodImpl(MethodImplOptions.NoInlining)] set { _gameNumber = value; } }
        private System.IntPtr _tableHwnd;
        public System.IntPtr TableHwnd { [MethodImpl(MethodImplOptions.NoInlining)] get { return _tableHwnd; } [MethodImpl(MethodImplOptions.NoInlining)] set { _tableHwnd = value; } }
        private string _originalMessage;

        public string OriginalMessage { [MethodImpl(MethodImplOptions.NoInlining)] get { return _originalMessage; } [MethodImpl(MethodImplOptions.NoInlining)] set { _originalMessage = value; } }

        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // The null-conditional stops ToString from throwing when NewBoardCards is null,
            // because string.Format prints a null argument as empty. Cards are joined through
            // AggregateToStr, using each card's own ToString.
            return string.Format("Deal, {0}, {1}, {2}:{3}", GameNumber, TableHwnd, Street,
                                 NewBoardCards?.AggregateToStr(x => x.ToString()));
        }
    }
}
