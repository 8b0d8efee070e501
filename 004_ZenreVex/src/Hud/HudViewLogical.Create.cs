/*
 * Builds a table's HUD for one hand. A shared statistics context is cloned for each seated player,
 * and that player's statistics choose which profile panels are added. Only when a table area is
 * given are the menu and the showdown HUD also placed.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Entities;
using ZenreVex.Hud.Helpers;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
	public partial class HudViewLogical
	{
		/// <summary>
		/// The HUD of a table for the hand: for each seated player the profile's panels whose
		/// display options hit, placed at the player's seat (turned so that the hero sits on the
		/// preferred seat), the HUD menu, and the last showdown.
		/// </summary>
		public HudViewLogical(HudData hudData, HudTableArea hudArea, ISwitchProfileDialogObserver switchProfileDialogObserver)
		{
			// Everything below reads the hand from hudData, so a null here would fail later with a
			// less clear error.
			if (hudData == null)
				throw new ArgumentNullException(nameof(hudData));

			Hand hand = hudData.Hand;
			_hudDataCurrent = hudData;
			_hudArea = hudArea;
			// Logs go to the table manager's own session when there is one, else to the general
			// HUD session.
			_smartInspectSession = hudData.TableHudManager?.Log ?? LogSessions.Hud;
			_preflopChartsDetectionManager = Workflow.Get<PreflopChartsDetectionManager>();
			_heroIdProvider = new HeroIdProvider();
			_playerNoteProvider = Workflow.Get<PlayerNotesProvider>();
			_tablesPsdCache = Workflow.Get<TablesPsdCache>();
			_noteGroups = new List<NoteGroup>();
			DisplayDataChangedEventAggregator = Workflow.Get<DisplayDataChangedEventAggregator>();
			PlayerStacksizeDataChangedEventAggregator = Workflow.Get<PlayerStacksizeDataChangedEventAggregator>();
			_statisticsViewContext = new StatisticsViewContext
			{
				IsHud = true,
				IsReplayer = hudData.HandSource == HandSources.Replayer,
				IsLive = hand.IsLive,
				IsAnonimousTable = hand.IsAnonimousTable,
				IsDynamicHudEnabled = true,
				HeroId = _heroIdProvider.GetHeroId(hand),
				NoteGroups = _noteGroups,
				TableHudManager = hudData.TableHudManager
			};

			PlayerInHand preferredSeatPlayer = hudData.PlayerOnPrefferedSeat;
			int preferredSeat = ConfigRooms.I.GetPreferedSeat(hand.TableSize, hand.Room);
			// Offset turns the seats so the player found on the preferred seat shows there. For
			// example, with that player in seat 5 and preferred seat 2, Offset is 3. With no such
			// player, or a preferred seat of 0, Offset stays 0.
			Offset = preferredSeatPlayer != null && preferredSeat != 0 ? preferredSeatPlayer.SeatNmb - preferredSeat : 0;

			foreach (PlayerInHand player in hand.Players)
			{
				// Each player gets a clone, so the nickname and table-stats mode set here stay out
				// of the shared context that the menu uses later.
				StatisticsViewContext context = _statisticsViewContext.Clone()
					.WithPlayer(player.Nickname.ToNicknameRoom(hand.Room))
					.TableStatsMode(hudData.IsInTableStatsMode(player.Nickname));
				StatisticsViewData statisticsViewData = GetStatViewData(player, hudData, context.IsTableStatsMode);

				// Which panels show depends on the player's hand count, whether the player is a
				// regular, the game-type data and whether statistics are prohibited.
				foreach (StatPageItem statPageItem in hudData.GetStatPageItemsToShow(player, statisticsViewData.HandsCount,
					         !statisticsViewData.IsReg, statisticsViewData.GameTypeStatData, context.IsStatisticsProhibited))
					AddStatPageItem(statPageItem, player, hudData, statisticsViewData, context);
			}

			// Without a table area nothing can be positioned, so the menu and the showdown HUD are
			// left out. The players' panels are still added.
			if (_hudArea != null)
			{
				// The menu keys its saved offset with seat 0 and an empty panel id, and is told
				// apart from the showdown board by IsShowdown staying false.
				var hudMenu = new HudMenuLogical(_statisticsViewContext)
				{
					GameType = hudData.GameTypeOption,
					HudProfileId = hudData.HudProfile.Id,
					ISwitchProfileDialogObserver = switchProfileDialogObserver,
					HudDeltaParams = new HudDeltaParams(hand.Room, hand.TableSize, hudData.GameType, 0, Guid.Empty, _statisticsViewContext.IsReplayer),
					TableHwnd = hudData.TableHwnd,
					IsReplayer = _statisticsViewContext.IsReplayer
				};
				// The saved offset becomes the menu's top-left margin within the prescaled client
				// area and gaps.
				Point menuPosition = HudDeltaHelper.GetPosition(hudMenu.HudDeltaParams, _hudArea.PrescaledClientAreaSize,
					_hudArea.PrescaledGapX, _hudArea.PrescaledGapY);
				AddLogicalChild(hudMenu.WithMargin(menuPosition.X, menuPosition.Y, 0, 0).AlignTopLeft());

				if (hudData.ShowdownHudInfo != null)
					AddShowdownHudToAllSeats(hudData.ShowdownHudInfo, hudData, _hudArea);
			}
		}
	}
}
