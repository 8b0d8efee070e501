/*
 * Keeps a table HUD's logical view tree in step with the latest hand snapshot. Update stores each
 * new HudData and compares every player's dynamic display data with the previous snapshot. It
 * publishes changes, hides or trims the items of folded players, and in replayer mode rebuilds
 * missing items; then it reports stack sizes and logs what is visible. Stat page items and
 * showdown overlays are placed from HudDeltaParams through HudDeltaHelper, and OnTableSizeChanged
 * recomputes those placements later. The other handlers read the stored current snapshot and
 * change Children, setting RequiresUpdate whenever the tree needs a redraw.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using Common;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Entities;
using ZenreVex.Hud.Controls;
using ZenreVex.Hud.Entities;
using ZenreVex.Hud.Helpers;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
	public partial class HudViewLogical : GridLogical
	{
		/// <summary>
		/// Seat shift applied through SeatNmbHelper.Offset before an item's position is computed in
		/// AddStatPageItem.
		/// </summary>
		public int Offset;
		/// <summary>
		/// Handed to every StatisticsViewData built by GetStatViewData.
		/// </summary>
		private readonly List<NoteGroup> _noteGroups;
		private readonly StatisticsViewContext _statisticsViewContext;
		/// <summary>
		/// Snapshot from the Update before the latest one; Update compares it with the new data to
		/// find players whose display data changed.
		/// </summary>
		private HudData _hudDataOld;
		private HudData _hudDataCurrent;
		/// <summary>
		/// Supplies the prescaled client size and gaps for positioning; AddStatPageItem logs a
		/// warning and adds nothing when it is null.
		/// </summary>
		private readonly HudTableArea _hudArea;
		private readonly SessionAdvanced _smartInspectSession;
		private readonly PreflopChartsDetectionManager _preflopChartsDetectionManager;
		private HeroIdProvider _heroIdProvider;
		private readonly PlayerNotesProvider _playerNoteProvider;
		/// <summary>
		/// Per-table statistics, keyed by window handle and zoom flag, read only in table-stats
		/// mode.
		/// </summary>
		private readonly TablesPsdCache _tablesPsdCache;
		public DisplayDataChangedEventAggregator DisplayDataChangedEventAggregator;
		public PlayerStacksizeDataChangedEventAggregator PlayerStacksizeDataChangedEventAggregator;
		
		/// <summary>
		/// Runs the constructor on a thread-pool task via Task.Factory.StartNew and awaits it, so
		/// construction does not run on the caller's thread.
		/// </summary>
		public static async Task<HudViewLogical> InitAsync(
			HudData hudData,
			HudTableArea hudArea,
			ISwitchProfileDialogObserver iSwitchProfileDialogObserver)
		{
			HudViewLogical hudViewLogical = await Task<HudViewLogical>
			   .Factory
			   .StartNew(() => new HudViewLogical(hudData, hudArea, iSwitchProfileDialogObserver));
			return hudViewLogical;
		}

		public void Update(HudData hudData)
		{
			if (hudData == null)
				throw new ArgumentNullException(nameof(hudData));

			// Exceptions inside the try are logged and swallowed, so LeaveMethod below still pairs
			// with this EnterMethod when the update fails.
			_smartInspectSession.EnterMethod("HudViewLogical.Update");
			try
			{
				// Rotate the snapshots before the loop, because the comparison below reads the
				// previous hand state from _hudDataOld.
				_hudDataOld = _hudDataCurrent;
				_hudDataCurrent = hudData;
				hudData.LogPlayerDynamicDisplayDatas(_smartInspectSession);

				foreach (PlayerDynamicDisplayData displayData in hudData.PlayerDynamicDisplayDatas)
				{
					// The hero is found by nickname match with the preferred-seat player; with no
					// preferred-seat player, nobody is treated as hero.
					bool isHeroDynamic = displayData.Player.Nickname == hudData.PlayerOnPrefferedSeat?.Nickname;
					// At the start of a hand the old snapshot describes the prior hand, so no
					// comparison is made: a null old entry makes every player count as changed.
					PlayerDynamicDisplayData oldDisplayData = _hudDataOld.IsInitialHandState
						? null
						: _hudDataOld.PlayerDynamicDisplayDatas?.FirstOrDefault(x =>
							object.Equals(x.Player.Nickname, displayData.Player.Nickname));

					if (_statisticsViewContext.IsRestrictionsApplied == false)
					{
						// A player missing from the old snapshot, or whose data differs, is
						// handled locally first and then published to subscribers.
						if (_statisticsViewContext.IsDynamicHudEnabled && (oldDisplayData == null || !displayData.Equals(oldDisplayData)))
						{
							OnDynamicDisplayDataChanged(displayData);
							DisplayDataChangedEventAggregator.Publish(displayData);
						}
					}

					if (_statisticsViewContext.IsStatisticsProhibited == false)
					{
						// Fold hiding applies only to hands that are neither live nor
						// live-unverified, or to hands that include the hero.
						if ((hudData.Hand.IsLive == false && hudData.Hand.IsLiveUnverified == false) ||
							hudData.Hand.HasHero)
						{
							// && binds tighter than ||: hide when the player folded with
							// HideHudIfFolded on, or when the hero folded with HideHudIfHeroFolded
							// on outside the replayer.
							if (displayData.IsFolded && ConfigHudGeneral.I.HideHudIfFolded ||
							    (displayData.IsHeroFolded && ConfigHudGeneral.I.HideHudIfHeroFolded &&
							     !_statisticsViewContext.IsReplayer))
							{
								// Copied with ToList because the loop removes entries from
								// Children while walking them.
								var children = Children.OfType<StatPageItemViewLogical>()
									.Where(x => x.Player.Equals(displayData.Player))
									.ToList();
								foreach (StatPageItemViewLogical child in children)
								{
									// Items without a stats table, or whose table keeps no cells
									// after a fold, are dropped; the others stay and only trim
									// their cells.
									if (!(child.FirstChild is StatsTableViewLogical statsTableViewLogical))
									{
										Children.Remove(child);
										continue;
									}

									if (!statsTableViewLogical.HasCellsToShowAfterFold())
									{
										Children.Remove(child);
										continue;
									}
									statsTableViewLogical.OnPlayerFolded();
								}

								// Set when any item matched, including items that were only
								// trimmed and not removed.
								if (children.Count > 0)
								{
									RequiresUpdate = true;
								}
							}
						}
					}

					// In the replayer a player who is not folded, for example after stepping back,
					// gets missing items recreated and fold-trimmed tables restored.
					if (_statisticsViewContext.IsReplayer &&
						displayData.IsFolded == false &&
						ConfigHudGeneral.I.HideHudIfFolded)
					{
						// An existing item's context is reused so that this player's table-stats
						// mode and alias key stay as they are; otherwise the base context is
						// cloned for the player.
						StatisticsViewContext statisticsViewContext =
						FindPlayerStatisticsViewData(displayData.Player) ??
						_statisticsViewContext
								.Clone()
								.WithPlayer(displayData.Player)
								.TableStatsMode(hudData.IsInTableStatsMode(displayData.Player.Nickname));

						StatisticsViewData statisticsViewData = GetStatViewData(
							hudData.Hand.FindPlayer(displayData.Player.Nickname), hudData,
							statisticsViewContext.IsTableStatsMode);

						foreach (StatPageItem statPageItem in hudData.HudProfile.Popup.StatPages
							.SelectMany(x => x.StatPageItems)
							.ToList())
						{
							// Inside this replayer-only block IsReplayer is true, so every item is
							// skipped for the hero.
							if (isHeroDynamic &&
								(statPageItem.ShowOnHero() == false || _statisticsViewContext.IsReplayer))
								continue;

							if (statisticsViewContext.IsStatisticsProhibited &&
								statPageItem.ShouldBeShownIfStatisticsProhibited == false)
								continue;

							// Items with display options must hit HitsOnHandStart in the initial
							// hand state; later they must hit both the initial and the dynamic
							// options. A null ContentFilterId is passed as 0.
							if (statPageItem.DisplayOptions != null)
							{
								if (hudData.Hand.IsInInitialState)
								{
									if (DisplayOptionsHelper.HitsOnHandStart(
										hudData.Hand,
										statisticsViewData.PlayerInHand,
										hudData.PlayerOnPrefferedSeat,
										statPageItem.DisplayOptions,
										statisticsViewData.HandsCount, !statisticsViewData.IsReg,
										statisticsViewData.GameTypeStatData,
										statPageItem.ContentFilterId ?? 0) == false)
										continue;
								}
								else
								{
									if (DisplayOptionsHelper.HitsInitialOptions(
										hudData.Hand,
										statisticsViewData.PlayerInHand,
										hudData.PlayerOnPrefferedSeat, statPageItem.DisplayOptions,
										statisticsViewData.HandsCount, !statisticsViewData.IsReg,
										statisticsViewData.GameTypeStatData, statPageItem.ContentFilterId ?? 0)
										== false)
										continue;
									if (DisplayOptionsHelper.HitsDynamicOptions(statPageItem.DisplayOptions,
										hudData.PlayerDynamicDisplayDatas
											.FirstOrDefault(x => x.Player.Equals(displayData.Player))) == false)
										continue;
								}
							}

							// An existing item is matched by reference to the same StatPageItem
							// and by player.
							StatPageItemViewLogical logicalChild =
								Children.OfType<StatPageItemViewLogical>()
									.FirstOrDefault(x => x.StatPageItem == statPageItem &&
									                     x.Player.Equals(displayData.Player));

							if (logicalChild == null)
							{
								AddStatPageItem(statPageItem, statisticsViewData.PlayerInHand,
									hudData,
									statisticsViewData, statisticsViewContext);
								RequiresUpdate = true;
								continue;
							}

							if (!(logicalChild.FirstChild is StatsTableViewLogical logicalStatsTable))
								continue;

							// Only tables that removed cells on a fold are rolled back; the others
							// are already complete.
							if (!logicalStatsTable.HasRemovedCellsDueToPlayerFold)
								continue;

							logicalStatsTable.OnPlayerFoldRollback(displayData);
						}
					}
				}

				// Stack-size data is pushed for every player on every Update, whether or not
				// anything changed.
				foreach (PlayerInHand player in hudData.Hand.Players)
				{
					PlayerStacksizeDataChangedEventAggregator.OnStacksizeDataChanged(player, hudData.Hand.Room);
				}

				// Only writes diagnostics, and only when the SmartInspect session is on.
				EnsureHudIsCorrect();
			}
			catch (Exception exc)
			{
				LogSessions.Hud.LogExceptionUnique("in HudViewLogical.Update", exc);
			}
			_smartInspectSession.LeaveMethod("HudViewLogical.Update");
		}

		/// <summary>
		/// An integrated alias takes precedence, so stats and notes of all nicknames under that
		/// alias are read together; otherwise the key is built from the nickname and room.
		/// </summary>
		private PlayerAliasKey CreatePlayerAliasKey(PlayerInHand playerInHand, Rooms room)
		{
			PlayerAlias playerAlias = AliasHelper.FindIntegratedAlias(playerInHand.Nickname, room);
			return playerAlias != null
				? new() { AliasId = playerAlias.Id }
				: playerInHand.Nickname.ToPlayerAliasKey(room);
		}

		private PlayerAliasKey CreatePlayerAliasKey(NicknameRoom nicknameRoom)
		{
			PlayerAlias playerAlias = AliasHelper.FindIntegratedAlias(nicknameRoom.Nickname, nicknameRoom.Room);
			return playerAlias != null
				? new() { AliasId = playerAlias.Id }
				: nicknameRoom.Nickname.ToPlayerAliasKey(nicknameRoom.Room);
		}

		/// <summary>
		/// A default playerAliasKey is replaced by one built from the player; callers that already
		/// have a key pass it in to avoid a second alias lookup.
		/// </summary>
		private StatisticsViewData GetStatViewData(PlayerInHand playerInHand, HudData hudData, bool isTableStatsMode,
													PlayerAliasKey playerAliasKey = default)
		{
			if(playerAliasKey.IsDefault())
				playerAliasKey = CreatePlayerAliasKey(playerInHand, hudData.Hand.Room);
			PlayerStatisticsData playerStatisticsData;
			if (isTableStatsMode)
			{
				// Table-stats mode reads only the statistics gathered at this table window, split
				// by zoom.
				playerStatisticsData = _tablesPsdCache.FindPsd(
					new TablePsdCacheId { TableHwnd = hudData.TableHwnd, IsZoom = hudData.GameType.IsZoom },
					playerInHand.Nickname);
			}
			else
			{
				playerStatisticsData = PsdCacheHelper.GetPsd(playerAliasKey);
			}
			// A player with no statistics yet (none at this table, or a newcomer) gets an empty
			// data set instead of null.
			if (playerStatisticsData == null)
			{
				playerStatisticsData = new PlayerStatisticsData();
				playerStatisticsData.Player = playerInHand.Nickname.ToNicknameRoom(hudData.Hand.Room);
			}
			StatisticsViewData statisticsViewData = new StatisticsViewData()
			{
				Psd = playerStatisticsData
			};
			// In table-stats mode the key names only this nickname, so alias-merged data does not
			// mix with per-table data.
			statisticsViewData.PlayerAliasKey = isTableStatsMode
				? PlayerAliasKey.FromSinglePlayer(playerInHand.Nickname, hudData.Hand.Room)
				: playerAliasKey;
			// Hands count and game-type data are both taken for the current hand's game type
			// option id.
			statisticsViewData.HandsCount = playerStatisticsData.GetHandsCount(hudData.Hand.GameTypeOption.Id);
			statisticsViewData.GameTypeStatData = playerStatisticsData.GetGameTypeDataFull(hudData.Hand.GameTypeOption.Id);
			statisticsViewData.CurrentHand = hudData.Hand;
			statisticsViewData.GameTypeOption = hudData.Hand.GameTypeOption;
			statisticsViewData.NoteGroups = _noteGroups;
			// Notes come from the alias key passed in or built above, in both modes.
			statisticsViewData.PlayerNotes =
				PlayerAliasNotesProvider.GetNotes(playerAliasKey);
			statisticsViewData.FilterIdsWithNotes = PlayerAliasNotesProvider.GetNotes(playerAliasKey).GetFilterIdsWithNotes();
			statisticsViewData.PlayerInHand = playerInHand;
			// Null when the snapshot has no dynamic data list or no entry with this nickname.
			statisticsViewData.PlayerDynamicDisplayData =  hudData.PlayerDynamicDisplayDatas?.FirstOrDefault(x => x.Player.Nickname == playerInHand.Nickname);

			return statisticsViewData;
		}

		private void AddStatPageItem(StatPageItem statPageItem, PlayerInHand playerInHand, HudData hudData,
			StatisticsViewData statViewData,
			StatisticsViewContext context)
		{
			if (statPageItem == null)
				throw new ArgumentNullException(nameof(statPageItem));
			if (playerInHand == null)
				throw new ArgumentNullException("player");
			if (hudData == null)
				throw new ArgumentNullException(nameof(hudData));
			if (hudData.Hand == null)
				throw new ArgumentNullException($"{nameof(hudData)}.{nameof(hudData.Hand)}");

			if (_hudArea == null)
			{
				LogSessions.Hud.LogWarning(
					$"Failed to add statpageitem \"{statPageItem.Content}\" for player \"{playerInHand.Nickname}\"(hand #{hudData.Hand.GameNumber}) because _hudArea (HudTableArea) is null in HudViewLogical.AddStatPageItem");
				return;
			}

			// The seat is shifted by Offset first, so the same layout slot is used for the same
			// relative seat.
			int finalSeatNmb = SeatNmbHelper.Offset(playerInHand.SeatNmb, hudData.Hand.TableSize, Offset);
			// The params are kept in the new item so OnTableSizeChanged can recompute its position
			// without rebuilding it.
			HudDeltaParams hudDeltaParams = new HudDeltaParams(hudData.Hand.Room, hudData.Hand.TableSize,
				hudData.GameType, finalSeatNmb, statPageItem.IdInPage, _statisticsViewContext.IsReplayer);
			Point topLeftClientCorner =
				HudDeltaHelper.GetPosition(hudDeltaParams, _hudArea.PrescaledClientAreaSize, _hudArea.PrescaledGapX,
					_hudArea.PrescaledGapY);
			AddLogicalChild(new StatPageItemViewLogical(statPageItem, statViewData, context, hudDeltaParams)
				.WithMargin(topLeftClientCorner.X, topLeftClientCorner.Y, 0, 0)
				.AlignTopLeft());
		}

		private void AddShowdownHudToAllSeats(ShowdownHudInfo info, HudData hudData, HudTableArea hudArea)
		{
			// Nothing is shown when there are no seat infos or the last-showdown setting is off.
			if (info.SeatInfos == null || info.SeatInfos.Count == 0 || ConfigHudGeneral.I.ShowLastShowdown == false)
				return;

			if (info.Board != null)
			{
				// The board overlay uses seat 0 and an empty id, with the last flag set to true as
				// for the per-seat showdown overlays.
				HudDeltaParams shComboHudDeltaParams = new HudDeltaParams(hudData.Hand.Room, hudData.Hand.TableSize,
					hudData.GameType, 0, Guid.Empty, false, true);
				Point shComboPosition = HudDeltaHelper.GetPosition(shComboHudDeltaParams,
					hudArea.PrescaledClientAreaSize, _hudArea.PrescaledGapX, _hudArea.PrescaledGapY);
				AddLogicalChild(new ShowdownHudBoardViewLogical(info.Board, _statisticsViewContext, shComboHudDeltaParams)
					.WithMargin(shComboPosition.X, shComboPosition.Y, 0, 0)
					.AlignTopLeft());
			}

			foreach (ShowdownSeatHudInfo seatInfo in info.SeatInfos)
			{
				// Seats are shifted by the hero's distance from the preferred seat in config, e.g.
				// hero on seat 5 and preferred seat 2 give an offset of 3; with no hero the offset
				// is 0.
				int heroOffset = info.Hand.HeroPlayerByConfig != null
					? info.Hand.HeroPlayerByConfig.SeatNmb -
					  ConfigRooms.I.GetPreferedSeat(hudData.Hand.TableSize, hudData.Hand.Room)
					: 0;
				int offsetedSeatNmb = SeatNmbHelper.Offset(seatInfo.SeatNmb, info.Hand.TableSize, heroOffset);
				var privateCardvalueHudArea = new HudDeltaParams(hudData.Hand.Room, hudData.Hand.TableSize,
					hudData.GameType, offsetedSeatNmb, Guid.Empty, false, true);
				var topLeftClientCorner =
					HudDeltaHelper.GetPosition(privateCardvalueHudArea, hudArea.PrescaledClientAreaSize,
						_hudArea.PrescaledGapX,
						_hudArea.PrescaledGapY);
				AddLogicalChild(new ShowdownHudSeatViewLogical(seatInfo.SeatNmb, _statisticsViewContext,
						privateCardvalueHudArea,
						seatInfo)
					.WithMargin(topLeftClientCorner.X, topLeftClientCorner.Y, 0, 0)
					.AlignTopLeft());
			}
		}

		/// <summary>
		/// Sets RequiresUpdate even when AddShowdownHudToAllSeats returns early and adds nothing.
		/// </summary>
		public void HandleShowdownHudInfoChanged(ShowdownHudInfo info)
		{
			if (info == null)
				throw new ArgumentNullException(nameof(info));
			if (ConfigHudGeneral.I.ShowLastShowdown == false)
				return;
			AddShowdownHudToAllSeats(info, _hudDataCurrent, _hudArea);
			RequiresUpdate = true;
		}

		/// <summary>
		/// Removes items whose dynamic display options no longer hit, then adds items that now hit.
		/// The preferred-seat player is skipped, and so are prohibited statistics and a disabled
		/// dynamic HUD.
		/// </summary>
		public void OnDynamicDisplayDataChanged(PlayerDynamicDisplayData displayData)
		{
			if (_hudDataCurrent.PlayerOnPrefferedSeat?.Nickname == displayData.Player.Nickname)
				return;

			if (_statisticsViewContext.IsStatisticsProhibited)
				return;

			if (_statisticsViewContext.IsDynamicHudEnabled == false)
				return;

			StatisticsViewContext playerSpecificContext =
						FindPlayerStatisticsViewData(displayData.Player) ??
						_statisticsViewContext
							.Clone()
							.WithPlayer(displayData.Player)
							.TableStatsMode(_hudDataCurrent.IsInTableStatsMode(displayData.Player.Nickname));

			// Copied to a list before items are removed from Children inside ForEach.
			var children = Children.OfType<StatPageItemViewLogical>()
				.Where(x => x.Player.Equals(displayData.Player) &&
				            x.StatPageItem.DisplayOptions != null &&
				            !DisplayOptionsHelper.HitsDynamicOptions(x.StatPageItem.DisplayOptions, displayData))
				.Cast<FrameworkElementLogical>()
				.ToList();
			children.ForEach(x =>
			{
				if (x.FirstChild is StatsTableViewLogical statsTableViewLogical &&
					statsTableViewLogical.HasCellsToShowAfterFold())
				{
					statsTableViewLogical.OnPlayerFolded();
				}
				else
				{
					Children.Remove(x);
				}

				// Set on every matched item, including tables that stay and only trim their cells.
				x.IsRemovedFromVisualTree = true;
			});

			if (children.Count > 0)
			{
				RequiresUpdate = true;
			}

			PlayerInHand playerInHand = _hudDataCurrent.Hand.FindPlayer(displayData.Player.Nickname);

			// The hero by config gets no new items; the removals above still apply.
			if (_hudDataCurrent.Hand.HeroPlayerByConfig != null &&
				_hudDataCurrent.Hand.HeroPlayerByConfig == playerInHand) return;

			var psdKey = CreatePlayerAliasKey(displayData.Player);

			// A missing entry gives 0 hands and null game-type data to the option checks below.
			PlayerStatisticsData psd = PsdCacheHelper.GetPsd(psdKey);
			int handsCount = psd?.GetHandsCount(_hudDataCurrent.Hand.GameTypeOption.Id) ?? 0;
			GameTypeStatData gameTypeStatData = psd?.GetGameTypeDataFull(_hudDataCurrent.Hand.GameTypeOption.Id);

			foreach (StatPageItem statPageItem in _hudDataCurrent.HudProfile.Popup.StatPages
				.SelectMany(x => x.StatPageItems)
				.Where(x =>
				{
					// Precedence: either the item has options and (can miss on start but hit on
					// action, or in the replayer hides when folded or the player is still in with
					// HideHudIfFolded), with dynamic and initial options both hitting; or, in the
					// replayer, the item has no options, HideHudIfFolded is on and the player has
					// not folded.
					bool canBeShown =
						x.DisplayOptions != null &&
						(x.DisplayOptions.CanMissOnStartButHitOnAction() ||
						 _statisticsViewContext.IsReplayer &&
						 (x.DisplayOptions.HideWhenPlayerFolded ||
						  ConfigHudGeneral.I.HideHudIfFolded && displayData.IsFolded == false)) &&
						DisplayOptionsHelper.HitsDynamicOptions(x.DisplayOptions, displayData) &&
						DisplayOptionsHelper.HitsInitialOptions(
							_hudDataCurrent.Hand,
							playerInHand,
							_hudDataCurrent.PlayerOnPrefferedSeat, x.DisplayOptions,
							handsCount, !playerInHand.IsReg,
							gameTypeStatData, x.ContentFilterId ?? 0)
						||
						_statisticsViewContext.IsReplayer &&
						x.DisplayOptions == null &&
						ConfigHudGeneral.I.HideHudIfFolded &&
						displayData.IsFolded == false;

					// Unlike Update, presence is checked by IdInPage and player, so an item is not
					// added twice for the same page slot.
					return canBeShown &&
					       !Children.OfType<StatPageItemViewLogical>()
						       .Any(y => y.StatPageItem.IdInPage == x.IdInPage &&
						                 y.Player.Equals(displayData.Player));
				}))
			{
				AddStatPageItem(statPageItem, playerInHand, _hudDataCurrent,
					GetStatViewData(playerInHand, _hudDataCurrent, playerSpecificContext.IsTableStatsMode,
									psdKey), playerSpecificContext);
				RequiresUpdate = true;
			}
		}

		/// <summary>
		/// Rebuilds each of the player's items with statistics from the newly selected mode,
		/// keeping each item's context.
		/// </summary>
		public void HandleTableStatsModeSwitch(string nickname, bool isTableStatsActivated)
		{
			if (nickname == null) throw new ArgumentNullException(nameof(nickname));
			if (_statisticsViewContext.IsStatisticsProhibited)
				return;
			List<StatPageItemViewLogical> statPageItemViewLogicals = Children.OfType<StatPageItemViewLogical>()
				.Where(x => x.Player?.Nickname == nickname).ToList();
			if (statPageItemViewLogicals.Count <= 0)
				return;
			PlayerInHand playerInHand = _hudDataCurrent.Hand.FindPlayer(nickname);
			if (playerInHand == null)
				return;
			foreach (StatPageItemViewLogical statPageItemViewLogical in statPageItemViewLogicals)
			{
				if (isTableStatsActivated)
				{
					if (statPageItemViewLogical.Context.PlayerAliasKey.HasValue)
					{
						var playerAliasKey = statPageItemViewLogical.Context.PlayerAliasKey.Value;
						// On activation an alias key is stashed in PlayerAliasKeyBuf and replaced
						// with a single-player key, so per-table stats belong to one nickname.
						if (playerAliasKey.IsAlias && statPageItemViewLogical.Context.Player != null)
						{
							statPageItemViewLogical.Context.PlayerAliasKeyBuf = statPageItemViewLogical.PlayerAliasKey;
							statPageItemViewLogical.Context.PlayerAliasKey = PlayerAliasKey.FromSinglePlayer(statPageItemViewLogical.Context.Player.Value);
						}

					}
				}
				else
				{
					// On deactivation a stashed alias key is restored and the buffer cleared, so
					// repeated switching keeps the alias.
					if (statPageItemViewLogical.Context.PlayerAliasKeyBuf != null)
					{
						statPageItemViewLogical.Context.PlayerAliasKey = statPageItemViewLogical.Context.PlayerAliasKeyBuf;
						statPageItemViewLogical.Context.PlayerAliasKeyBuf = default;
					}
				}

				// Remove and re-add rather than update in place, so the item is rebuilt from the
				// new data and its position is computed again.
				RemoveLogicalChild(statPageItemViewLogical);
				AddStatPageItem(
					statPageItemViewLogical.StatPageItem,
					playerInHand,
					_hudDataCurrent,
					GetStatViewData(
						playerInHand,
						_hudDataCurrent,
						isTableStatsActivated),
					statPageItemViewLogical.Context);
			}

			RequiresUpdate = true;
		}

		/// <summary>
		/// Searches only the direct children of each stat page item.
		/// </summary>
		public StatsTableViewLogical FindStatsTableViewLogical(StatsTable statsTable)
		{
			return Children
				.OfType<StatPageItemViewLogical>()
				.SelectMany(x => x.Children)
				.OfType<StatsTableViewLogical>()
				.FirstOrDefault(x => x.StatTable == statsTable);
		}

		public void OnTableSizeChanged(HudTableArea hudArea)
		{
			try
			{
				// Stat items and menus get positions from their stored params; children of any
				// other type get a margin of 0,0.
				foreach (FrameworkElementLogical child in Children)
				{
					Point newPoint = new Point();
					if (child is StatPageItemViewLogical statPageItem)
					{
						newPoint = HudDeltaHelper.GetPosition(statPageItem.HudDeltaParams,
							hudArea.PrescaledClientAreaSize, hudArea.PrescaledGapX, hudArea.PrescaledGapY);
					}
					else if (child is HudMenuLogical hudMenuLogical)
					{
						newPoint = HudDeltaHelper.GetPosition(hudMenuLogical.HudDeltaParams,
							hudArea.PrescaledClientAreaSize, hudArea.PrescaledGapX, hudArea.PrescaledGapY);
					}

					child.Margin = new Thickness(newPoint.X, newPoint.Y, 0, 0);
					// The root view's margin is copied as well, so the rendered element moves
					// without being rebuilt.
					child.RootView.Margin = child.Margin;
				}
			}
			catch (Exception exc)
			{
				LogSessions.Main.LogExceptionUnique("in HudViewLogical.OnTableSizeChanged", exc);
			}
		}

		public override FrameworkElement GetRootView()
		{
			FrameworkElement frameworkElement = base.GetRootView();
			// Makes WPF align the HUD's rendering to device pixels.
			frameworkElement.SnapsToDevicePixels = true;
			return frameworkElement;
		}

		/// <summary>
		/// Returns the context of the first item found for the player; that context object is
		/// shared, not copied.
		/// </summary>
		private StatisticsViewContext FindPlayerStatisticsViewData(NicknameRoom player)
		{
			StatPageItemViewLogical child =
				Children.OfType<StatPageItemViewLogical>().FirstOrDefault(x => x.Player.Equals(player));
			return child == null ? null : child.Context;
		}

		/// <summary>
		/// Groups visible items by alias title and logs each id with its margin and content, then
		/// logs every player's stats tables.
		/// </summary>
		private void EnsureHudIsCorrect()
		{
			if (_smartInspectSession.IsOn() == false)
				return;

			Dictionary<string, List<StatPageItemViewLogical>> itemsByAlias = new();
			foreach (var child in Children.OfType<StatPageItemViewLogical>())
			{
				itemsByAlias.AddOrAddToList(child.PlayerAliasKey.TitleUncachedOrThrow, child);
			}

			var context = new InspectorViewerContext();
			foreach (var playerGroup in itemsByAlias)
			{
				context.StartGroup(playerGroup.Key);
				foreach (var statPageItem in playerGroup.Value)
				{
					context.AppendKeyValue(statPageItem.StatPageItem.IdInPage.ToString(),
						$"Position = {statPageItem.Margin}, Content = {statPageItem.StatPageItem.Content}");
				}

			}
			_smartInspectSession.LogCustomContext("Visible StatPageItems", LogEntryType.Text, context);

			this._hudDataCurrent.Hand.Players.ForEach(WriteLogInternals);
		}

		private void WriteLogInternals(PlayerInHand player)
		{
			// Matches items whose alias key contains the nickname, so an alias item is listed
			// under each of its players.
			var visibleStatPageItems = Children.OfType<StatPageItemViewLogical>()
				.Where(x => x.PlayerAliasKey.ContainsPlayerUncached(player.Nickname));

			using var context = new DataViewerContext();
			foreach (var visibleStatPageItem in visibleStatPageItems)
			{
				// Only stats-table contents are dumped; the first child is cast to
				// StatsTableViewLogical to read its cells.
				if (visibleStatPageItem.StatPageItem.Content is StatsTable)
				{
					context.AppendLine(
						$"*****{visibleStatPageItem.StatPageItem.IdInPage}*******");
					context.AppendText(visibleStatPageItem
						.FirstChild.Cast<StatsTableViewLogical>()
						.GetCellsString());
					context.AppendLine(" ");
					context.AppendLine(" ");
				}
			}

			_smartInspectSession.LogCustomContext($"VisibleStatsTables[{player.Nickname}]", LogEntryType.Text, context);
		}
	}
}
