/*
 * Carries one player action from a hand as a dynamic message: who acted, the kind of action and
 * the bet size. It is tied to a game number and a table window handle, and keeps the raw message
 * text alongside.
 */
using System.Runtime.CompilerServices;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    public class ActionMessageData: IDynamicMessageData
    {
        public string Nickname;
        public ActionTypes ActionType;
        public double BetAmount;

        #region Implementation of IDynamicMessageData

        /// <summary>
        /// These backing fields serve the IDynamicMessageData members, and the properties only pass
        /// values through without any checks.
        /// </summary>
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
            // Game number, handle and nickname are separated by semicolons, while nickname,
            // ActionType and BetAmount are separated by spaces.
            return string.Format("{0};{1};{2} {3} {4}", GameNumber, TableHwnd, Nickname, ActionType, BetAmount);
        }
    }
}
