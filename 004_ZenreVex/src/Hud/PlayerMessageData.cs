/*
 * Describes one player at a table: nickname, seat, position, starting stack and whether the player
 * sits out.
 */
using System.Runtime.CompilerServices;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    public class PlayerMessageData
    {
        public string Nickname;
        public int SeatNmb;
        public Positions Position;
        public double InitialStacksize; 
        public bool IsSittingOut;

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
            // The sitting-out suffix is appended only when the flag is set; otherwise the null
            // argument formats as empty.
            return string.Format("{0}, {1}, {2}, {3}{4}", Nickname,SeatNmb, InitialStacksize, Position, IsSittingOut?", seating out":null);
        }
    }
}
