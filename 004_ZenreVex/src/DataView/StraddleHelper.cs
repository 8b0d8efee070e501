/*
 * Decides which of two players acts later preflop: a straddler acts last, otherwise the player
 * with the lower Position value does.
 */
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
	public class StraddleHelper
	{
		public static bool ActsLastPreflop(bool hasStraddle, PlayerInHand firstPlayer, PlayerInHand secondPlayer)
		{
			if (!hasStraddle)
				return firstPlayer.Position < secondPlayer.Position;

			// When both players posted a straddle, the first one wins.
			if (firstPlayer.PostedStraddle)
				return true;

			if (secondPlayer.PostedStraddle)
				return false;

			return firstPlayer.Position < secondPlayer.Position;
		}
	}
}
