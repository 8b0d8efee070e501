/*
 * Shows a player's stack in big blinds and keeps it current. The constructor fills the cell once,
 * then subscribes to the stack-size aggregator. Each published PlayerInHand replaces Data and
 * recomputes the text through the base Update. The text is clamped at zero and rounded coarser
 * above 10 big blinds.
 */
using Common;
using ZenreVex.Model;
using ZenreVex.Poker;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace ZenreVex.DataView
{
	public class StacksizeViewLogical : SystemStatViewLogical
	{
		private readonly SystemStatCellContent _statCellContent;
		private readonly StatisticsViewContext _context;

		/// <summary>
		/// Shows the player's stack now and again whenever the HUD reports his stack changed.
		/// </summary>
		public StacksizeViewLogical(SystemStatCellContent statCellContent, StatisticsViewData data, StatisticsViewContext context)
		{
			_statCellContent = statCellContent;
			_context = context;
			// Update runs before subscribing, so the cell has text even if no stack change is ever
			// published.
			Update(statCellContent, data, context);
			// The HUD publishes by the nickname at the table, which an alias's statistics do not carry.
			var player = data.PlayerInHand != null && data.CurrentHand != null
				? data.PlayerInHand.Nickname.ToNicknameRoom(data.CurrentHand.Room)
				: data.Player;
			Workflow.Get<PlayerStacksizeDataChangedEventAggregator>()?.Subscribe(player, UpdateBasedOnPlayer);
		}

		private void UpdateBasedOnPlayer(ParseAndProcess.PlayerInHand playerInHand)
		{
			string backup = null;

			// Only PlayerInHand and the alias key carry over; every other field of the earlier
			// Data is left at its default.
			Data = new StatisticsViewData { PlayerInHand = playerInHand, PlayerAliasKey = Data.PlayerAliasKey };

			backup = StatValueString;
			Update(_statCellContent, Data, _context);

			// RequiresUpdate stays false when the recomputed text equals the old one.
			RequiresUpdate = backup != StatValueString;
		}

		public override double? GetValue(StatisticsViewData data, StatisticsViewContext context)
		{
			if (data.PlayerInHand is null) return null;
			return Math.Max(0, data.PlayerInHand.StacksizeInBBDynamic);
		}

		public override string GetStatValueString(StatisticsViewData data, StatisticsViewContext context)
		{
			/* Extra rounding above 10 */
			double? s = GetValue(data, context);

			if (s != null)
			{
				// Subclasses override GetValue without a zero clamp, so negative values are
				// clamped here as well.
				s = Math.Max(0, s.Value);

				// Values above 10 go through Rounded(0) and the rest through Rounded(1). Invariant
				// culture keeps a dot as the decimal separator in any locale.
				s = ((s > 10)
					? s.Value.Rounded(0)
					: s.Value.Rounded(1));

				return s.Value.ToString(CultureInfo.InvariantCulture);
			}
			else
			{
				return "--";
			}
		}

		public override string StatName { get => "Stack size in big blinds"; }
	}
}
