/*
 * Connects stack-size publishers to subscribers by player and room; both sides pass 0 and null, so
 * they match on nickname and room alone.
 */
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using System;

namespace ZenreVex.DataView
{
	public class PlayerStacksizeDataChangedEventAggregator : PlayerDataEventAggregator<PlayerInHand>
	{
		public void Subscribe(NicknameRoom player, Action<PlayerInHand> action)
		{
			base.Subscribe(0, player, null, action);
		}

		public void OnStacksizeDataChanged(PlayerInHand playerInHand, Rooms room)
		{
			base.OnDataChanged(playerInHand.Nickname.ToNicknameRoom(room), 0, null, playerInHand);
		}
	}
}
