using System;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
	/// <summary>
	/// Hands a player's new dynamic display data (street, fold, who raised...) to the views that
	/// subscribed for that player.
	/// </summary>
	public class DisplayDataChangedEventAggregator : PlayerDataEventAggregator<PlayerDynamicDisplayData>
	{
		public void Subscribe(NicknameRoom player, Action<PlayerDynamicDisplayData> action)
		{
			base.Subscribe(0, player, null, action);
		}

		public void Publish(PlayerDynamicDisplayData displayData)
		{
			base.OnDataChanged(displayData.Player, 0, null, displayData);
		}
	}
}
