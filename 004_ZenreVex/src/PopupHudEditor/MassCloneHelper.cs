/*
 * Clones stats-table cells, pages and filter containers, giving each clone a new filter built from
 * the mass-clone dialog's choices. CloneCells copies the cells into a new table shifted to its
 * origin. The two CloneSelectedCells methods either insert that table below the selection or wrap
 * it in a new stats page. CloneFilter builds each new filter either from criteria or by imposing a
 * custom template filter, then saves it. It records original-to-clone id pairs in a list shared
 * across calls, so a filter used by several cells is cloned only once per helper instance.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Model;
using ZenreVex.Model.Interfaces;
using KellermanSoftware.CompareNetObjects;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Input;
using ZenreVex.Poker;

namespace ZenreVex.PopupHudEditor
{
	public class MassCloneHelper
	{
		#region Fields

		/// <summary>
		/// Pairs of (original filter id, cloned filter id). This class adds and remaps entries but
		/// never clears them, so one instance keeps returning earlier clones for the same
		/// originals.
		/// </summary>
		private List<Tuple<int, int>> clone_original_filters;
		private Repository<Filter> filterRepository;

		#endregion

		public MassCloneHelper()
		{
			clone_original_filters = new List<Tuple<int, int>>();
			filterRepository = Workflow.Get<Repository<Filter>>();
		}

		#region Methods - Clone

		/// <summary>
		/// Clone cells on a stats table and moves them below.
		/// Parameters are supposed to be the selected cells from a stats table
		/// </summary>
		public void CloneSelectedCellsInserted(StatsTableViewModel vm, MassCloneDialogResult dialogResult)
		{
			var cellsToClone = vm.SelectedCells.Select(x => x.GetModel()).ToList();
			// First row below the selection: a cell at row 3 with row span 2 gives 5.
			int bottomEdge = vm.SelectedCells.Max(x => x.Row + x.RowSpan);
			var cloneTable = CloneCells(cellsToClone, dialogResult);

			// One new row is inserted at bottomEdge for each row of the cloned table, which opens
			// empty space directly under the selection.
			for (int i = 0; i < cloneTable.RowCount; i++)
			{
				vm.AddRow(bottomEdge);
			}
			int topEdge = vm.SelectedCells.Min(x => x.Row);
			int leftEdge = vm.SelectedCells.Min(x => x.Column);

			// CloneCells returns coordinates relative to the selection's top-left corner. Adding
			// leftEdge and bottomEdge places them under the selection: with the selection starting
			// at column 2 and bottomEdge 5, clone cell (row 0, col 0) lands at row 5, column 2.
			foreach (var cell in cloneTable.Cells)
			{
				var newCell = cell;
				newCell.Column += leftEdge;
				newCell.Row += bottomEdge;
				vm.ReplaceCell(new StatsTableCellViewModel(vm, newCell, vm.UndoRedoManager, false));
			}
		}

		/// <summary>
		/// Clone cells on a stats table as a new stats page
		/// Parameters are supposed to be the selected cells from a stats table
		/// </summary>
		public StatPageItemViewModel CloneSelectedCellsSeparate(StatPageItemViewModel vm, MassCloneDialogResult dialogResult)
		{
			if (vm == null)
				throw new ArgumentNullException(nameof(vm));

			if (dialogResult == null)
				throw new ArgumentNullException(nameof(dialogResult));

			var cellsToClone = vm.Content.Cast<StatsTableViewModel>().SelectedCells.Select(x => x.GetModel()).ToList();
			// Passing false keeps the cells' own display options, because the dialog's conditions
			// go on the page itself below.
			var cloneTable = CloneCells(cellsToClone, dialogResult, false);

			var clone = vm.GetModel().CloneByProto();
			clone.Content = cloneTable;
			// The page keeps its size but is moved to the origin.
			clone.Bounds = new Rect(0, 0, clone.Bounds.Width, clone.Bounds.Height);

			if (dialogResult.ApplyDisplayConditions && dialogResult.CloneByParameters)
			{
				SetDisplayOptions(clone.GetOrCreateDisplayOptions(), dialogResult);
			}

			return StatPageItemViewModelFactory.GetViewModel(clone, vm.UndoRedoManager, vm.Parent);
		}

		/// <summary>
		/// Clones the container and, when its filter id resolves to a filter, points the copy at a
		/// filter clone from CloneFilter, which goes through the shared cache.
		/// </summary>
		public T Clone<T>(T obj, MassCloneDialogResult dialogRes) where T : IFilterContainer
		{
			if (dialogRes == null)
				throw new ArgumentNullException(nameof(dialogRes));

			var ret = obj.CloneByProto();

			var filter = ret.FilterId.GetEntity<Filter>();
			if (filter != null)
				ret.FilterId = CloneFilter(filter, dialogRes).Id;

			return ret;
		}

		/// <summary>
		/// Clone cells, cut from it empty tails, assigns new filters 
		/// </summary>
		public StatsTable CloneCells(List<StatsTableCell> cellsToClone, MassCloneDialogResult dialogRes, bool applyDisplayOptions = true)
		{
			if (dialogRes == null)
				throw new ArgumentNullException(nameof(dialogRes));

			// Bounding box of the cells, with right and bottom as exclusive edges. Example: a cell
			// at row 1, column 2 and a cell at row 3, column 4 with row span 2 give minLeft 2,
			// maxRight 5, minTop 1 and maxBottom 5. The new table is then sized 3 by 4.
			var minLeft = int.MaxValue;
			var maxRight = 0;
			var minTop = int.MaxValue;
			var maxBottom = 0;

			foreach (var cell in cellsToClone)
			{
				if (cell.Column < minLeft)
					minLeft = cell.Column;

				if (cell.Column + cell.ColumnSpan > maxRight)
					maxRight = cell.Column + cell.ColumnSpan;

				if (cell.Row < minTop)
					minTop = cell.Row;

				if (cell.Row + cell.RowSpan > maxBottom)
					maxBottom = cell.Row + cell.RowSpan;
			}

			var cloneTable = new StatsTable(maxRight - minLeft, maxBottom - minTop);

			foreach (var currCell in cellsToClone)
			{
				// Each cell is cloned independently; a failure is logged below and that cell is
				// left out while the rest continue.
				try
				{
					var clone = currCell.CloneByProto();

					// A cell keeps its filter either as an IFilterContainer filter id or as the
					// entity id of an IMultiEntityContainer<Filter>. The cell is cloned with its
					// filter only when one of the two is present.
					var filterId = (clone.Content as IFilterContainer)?.FilterId ?? (clone.Content as IMultiEntityContainer<Filter>)?.EntityId;
					if (filterId != null)
					{
						// If the id does not resolve to a filter, the clone keeps pointing at the
						// original filter.
						var filter = filterId.Value.GetEntity<Filter>();
						if (filter != null)
						{
							var newFilterId = CloneFilter(filter, dialogRes).Id;
							// The new id is written back to the same kind of container it was read
							// from, testing IFilterContainer first as the read above does.
							if (clone.Content as IFilterContainer != null)
								clone.Content.Cast<IFilterContainer>().FilterId = newFilterId;
							else if (clone.Content as IMultiEntityContainer<Filter> != null)
								clone.Content.Cast<IMultiEntityContainer<Filter>>().EntityId = newFilterId;
						}
					}

					// Shifts the cell into the bounding box's origin, so the selection's top-left
					// cell ends up at row 0, column 0.
					clone.Row -= minTop;
					clone.Column -= minLeft;
					cloneTable.ReplaceCell(clone);

					// Display conditions are applied only when the caller allows it and the dialog
					// asks for both display conditions and cloning by parameters.
					if (applyDisplayOptions && dialogRes.ApplyDisplayConditions && dialogRes.CloneByParameters)
					{
						SetDisplayOptions(clone.GetOrCreateDisplayOptions(), dialogRes);
					}
				}
				catch (Exception ex)
				{
					LogSessions.Editor.LogExceptionUnique("in MassCloneHelper.CloneCells", ex);
				}
			}

			return cloneTable;
		}


		/// <summary>
		/// This method sets display options to the given options according to dialog result.
		/// </summary>
		public DisplayOptions SetDisplayOptions(DisplayOptions displayOptions, MassCloneDialogResult dialogRes)
		{
			//player position set
			if ((int)dialogRes.PlayerPosition > 0 && dialogRes.PlayerPosition != Positions.All)
				displayOptions.Position = dialogRes.PlayerPosition;

			//villain position set
			if ((int)dialogRes.VillainPosition > 0 && dialogRes.VillainPosition != Positions.All)
				displayOptions.HerosPosition = dialogRes.VillainPosition;

			//effective stacksize amond vpiped set
			if (!dialogRes.EffStackOnFirstActionRange.IsZeroToInf)
			{
				// The effective-stack range goes to either the among-vpiped options or the plain
				// ones, never both. A zero-to-infinity range counts as no condition and leaves
				// both untouched.
				if (dialogRes.IsEffStackAmongVpiped)
				{
					displayOptions.EffStackOnFirstActionAmongVpipedRange = dialogRes.EffStackOnFirstActionRange.Clone();
					displayOptions.IsEffStackOnFirstActionAmongVpipedInBB = dialogRes.IsEffStacksizeInBB;
				}
				else
				{
					displayOptions.EffStackOnFirstActionRange = dialogRes.EffStackOnFirstActionRange.Clone();
					displayOptions.IsEffStackOnFirstActionInBB = dialogRes.IsEffStacksizeInBB;
				}
			}

			//initial stacksize set
			if (!dialogRes.InitialStacksizeRange.IsZeroToInf)
			{
				// The initial-stack range is stored either in big blinds or in the M units, as
				// chosen in the dialog.
				if (dialogRes.IsInitialStacksizeInBB)
				{
					displayOptions.InitialStacksizeInBBRange = dialogRes.InitialStacksizeRange.Clone();
				}
				else
				{
					displayOptions.InitialStacksizeInMRange = dialogRes.InitialStacksizeRange.Clone();
				}
			}

			//poker players count
			if (!dialogRes.PlayersCount.IsFrom2To10)
			{
				// Only a player count narrower than 2 to 10 is written; the full range means no
				// restriction.
				displayOptions.InitialPlayersRange = dialogRes.PlayersCount.Clone();
			}

			return displayOptions;
		}

		/// <summary>
		/// This method creates a cloned filter with applied filter conditions
		/// </summary>
		public Filter CloneFilter(Filter filter, MassCloneDialogResult dialogRes)
		{
			if (filter is null)
				throw new ArgumentNullException(nameof(filter));

			// Cache lookup. Because a missing pair yields 0, a clone id of 0 would also be treated
			// as not cloned.
			var existing_values = clone_original_filters
				.FirstOrDefault(x => x.Item1 == filter.Id)?.Item2 ?? 0;
			if (existing_values != 0)
				return existing_values.GetFilter();

			// A custom filter, when chosen, overrides all the criteria fields.
			var clon = dialogRes.CloneByCustomFilter
				? CloneByCustomFilter(filter, dialogRes.CustomFilter, dialogRes.GetNewFilterName(filter.Name))
				: CloneByCriteria(filter, dialogRes.PlayerPosition, dialogRes.VillainPosition,
					dialogRes.EffStackOnFirstActionRange, dialogRes.InitialStacksizeRange,
					dialogRes.IsEffStacksizeInBB, dialogRes.IsInitialStacksizeInBB,
					dialogRes.IsEffStackAmongVpiped, dialogRes.PlayersCount,
					dialogRes.GetNewFilterName(filter.Name));
			// The pair is recorded before the clone is saved, so the overwrite loop below can find
			// it by clon.Id.
			clone_original_filters.Add(new Tuple<int, int>(filter.Id, clon.Id));
			clon.SaveEntity();

			if (dialogRes.OverwriteExistingFiltersWithSameName)
			{
				// The matches are copied to a list first, so the repository is not enumerated
				// while Overwrite runs. The pair is remapped only for the first match, because
				// afterwards it no longer holds clon.Id; with two same-named filters the cache
				// points at the first.
				foreach (var dbItem in
					filterRepository.ListObjects.Where(x => x.Name == clon.Name && !ReferenceEquals(clon, x)).ToList())
				{
					var to_remove = clone_original_filters
						.FirstOrDefault(x => x.Item2 == clon.Id);
					if (to_remove != null)
					{
						clone_original_filters.Remove(to_remove);
						clone_original_filters.Add(new Tuple<int, int>(to_remove.Item1, dbItem.Id));
					}
					filterRepository.Overwrite(clon, dbItem);
				}
			}

			// An overwritten filter has taken the removed clone's place.
			return clone_original_filters.First(x => x.Item1 == filter.Id).Item2.GetFilter();
		}

		public Filter CloneByCriteria(Filter filterToClone, Positions playerPosition, Positions villainPosition, Range playerEffStacksize, Range playerInitialStacksize, bool isEffStackInBB, bool isInitialStacksizeInBB, bool isEffStackAmongVpiped, Range playersCount, string newFilterName)
		{
			if (filterToClone == null)
				throw new ArgumentNullException(nameof(filterToClone));

			// A hero position goes into the hand options, and the player's preflop actions are
			// opened to all positions, so only the hand option limits position.
			var ret = Workflow.Get<Factory<Filter>>().CloneObject(newFilterName, filterToClone, false);

			//player position set
			if ((int)playerPosition > 0 && playerPosition != Positions.All)
			{
				ret.HandOptions.AddOrSet(HandOptionParameters.PlayersPosition, (int)playerPosition);

				foreach (var action in ret.GetAllActions(Streets.Preflop).Where(x => x.IsPlayersAction))
				{
					action.Positions = Positions.All;
				}
			}

			//villain position set
			if ((int)villainPosition > 0 && villainPosition != Positions.All)
			{
				// The villain position is applied to every preflop action that is not the
				// player's.
				foreach (var action in ret.GetAllActions(Streets.Preflop).Where(x => !x.IsPlayersAction))
				{
					action.Positions = villainPosition;
				}
			}

			//effective stacksize amond vpiped set
			if (!playerEffStacksize.IsZeroToInf)
			{
				// Bounds go on each action returned by GetFirstActions for the player. The two
				// flags pick the key, so among-vpiped in BB with range 20 to infinity writes only
				// EffStacksizeAmongVpipedInBBLeft = 20. A zero left bound and an infinite right
				// bound are skipped as no limit.
				foreach (var action in ret.GetFirstActions(action => action.IsPlayersAction).NotNull())
				{
					if (!((double)(playerEffStacksize.Left)).IsAlmostZero())
						action.Pars.AddOrSet((isEffStackAmongVpiped)
							? isEffStackInBB ? ActionParameters.EffStacksizeAmongVpipedInBBLeft : ActionParameters.EffStacksizeAmongVpipedInMLeft
							: isEffStackInBB ? ActionParameters.EffStacksizeInBBLeft : ActionParameters.EffStacksizeInMLeft, playerEffStacksize.Left);

					if (double.IsPositiveInfinity(playerEffStacksize.Right))
						continue;

					action.Pars.AddOrSet((isEffStackAmongVpiped)
						? isEffStackInBB ? ActionParameters.EffStacksizeAmongVpipedInBBRight : ActionParameters.EffStacksizeAmongVpipedInMRight
						: isEffStackInBB ? ActionParameters.EffStacksizeInBBRight : ActionParameters.EffStacksizeInMRight, playerEffStacksize.Right);

				}
			}

			//initial stacksize set
			if (!playerInitialStacksize.IsZeroToInf)
			{
				foreach (var action in ret.GetFirstActions(action => action.IsPlayersAction).NotNull())
				{
					// Same bound rules as above, keyed by BB or M units.
					if (!((double)(playerInitialStacksize.Left)).IsAlmostZero())
						action.Pars.AddOrSet((isInitialStacksizeInBB) ? ActionParameters.StacksizeInBBLeft : ActionParameters.StacksizeInMLeft, (playerInitialStacksize.Left));

					if (double.IsPositiveInfinity(playerInitialStacksize.Right))
						continue;

					action.Pars.AddOrSet((isInitialStacksizeInBB) ? ActionParameters.StacksizeInBBRight : ActionParameters.StacksizeInMRight, playerInitialStacksize.Right);
				}
			}

			//poker players count
			if (!playersCount.IsFrom2To10)
			{
				// Bounds at the defaults (left 2, right about 10) are not written. A range of 3 to
				// 6 sets both bounds, while 2 to 6 sets only PlayersInHandRight.
				if (!(playersCount.Left).IsAlmostEqual(2))
				{
					ret.HandOptions.AddOrSet(HandOptionParameters.PlayersInHandLeft, (playersCount.Left).RoundDeviation());
				}

				if (playersCount.Right < 9.999999)
				{
					ret.HandOptions.AddOrSet(HandOptionParameters.PlayersInHandRight, playersCount.Right.RoundDeviation());
				}
			}

			return ret;
		}

		private Filter CloneByCustomFilter(Filter filterToClone, Filter template, string newFilterName)
		{
			if (filterToClone == null)
				throw new ArgumentNullException(nameof(filterToClone));

			if (template == null)
				throw new ArgumentNullException(nameof(template));

			var ret = Workflow.Get<Factory<Filter>>().CloneObject(newFilterName, filterToClone);

			ImposeActionOnFilter(ret, template);

			return ret;
		}


		public Filter ImposeActionOnFilter(Filter filter, Filter template)
		{
			if (filter == null)
				throw new ArgumentNullException(nameof(filter));

			if (template == null)
				throw new ArgumentNullException(nameof(template));

			// The template is copied first, so the rows and actions inserted into the filter are
			// copies and are not shared with the caller's template.
			template = new ObjectCopierProto().Clone(template);
			foreach (var streetTempl in template.Streets)
			{
				if (streetTempl.ActionRows.Count > 0)
				{
					var actionRows = streetTempl.ActionRows;
					var actionRowList = filter.GetOrCreateStreetOptions(streetTempl.Street).ActionRows;
					foreach (var actionRow in actionRows)
					{
						// Rows are matched by position: template row i overlays the actions of
						// filter row i, and template rows beyond the filter's count are appended
						// whole.
						var index = actionRows.IndexOf(actionRow);
						if (actionRowList.Count > index)
						{
							ImposeAction(actionRow.Actions, actionRowList.ElementAt(index).Actions);
						}
						else
						{
							actionRowList.Add(actionRow);
						}
					}
				}

				// Non-default street details replace the filter's details for that street.
				if (streetTempl.StreetDetails != null && !streetTempl.StreetDetails.IsDefault())
				{
					filter.GetOrCreateStreetOptions(streetTempl.Street).StreetDetails = streetTempl.StreetDetails;
				}
			}

			if (!template.IsHandOptionsDefault())
			{
				// Hand options are merged key by key, with the template's value winning on
				// conflicts.
				template.HandOptions
					.ForEach(x => filter.HandOptions.AddOrSet(x.Key, x.Value));
			}

			if (!template.HandStregth.IsDefault())
			{
				filter.HandStregth = template.HandStregth;
			}

			return filter;
		}


		public void ImposeAction(List<ActionInFilter> actionsTemplate, List<ActionInFilter> actionsInFilter)
		{			
			foreach (var actionTempl in actionsTemplate)
			{
				// Actions are matched by position. With 2 template actions and 3 in the filter,
				// the first two are replaced and the third is kept; template actions beyond the
				// filter's count are appended.
				var index = actionsTemplate.IndexOf(actionTempl);
				if (actionsInFilter.Count > index)
				{
					actionsInFilter.RemoveAt(index);
					actionsInFilter.Insert(index, actionTempl);
				}
				else
				{
					actionsInFilter.Add(actionTempl);
				}
			}
		}		
		#endregion
	}
}
