/*
 * Lets the user edit a hand-action filter and shows the active parts of a filter as removable
 * cells. SetModel copies a ReportHandDataActionFilter into per-row selectable lists, nullable
 * street and player-count values, and four per-street flags; the bound UI changes these, and
 * GetModel writes the current choices back into a model. Each property setter raises a change
 * notification so bindings refresh. ToFilterCells builds one cell for each active criterion, and
 * each cell carries a delegate that clears that criterion on a ReportFilter. SetModel must run
 * before GetModel, because the row lists stay null until it does.
 */
using System.Collections.Generic;

using Common;

using ZenreVex.Poker;

using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex.DataView
{
  /// <summary>
  /// Editable form of one ReportHandDataActionFilter, with row lists that mirror the filter's lists
  /// as selectable entries.
  /// </summary>
  public class ReportHandDataActionFilterViewModel : ViewModelBase<ReportHandDataActionFilter>
  {
    /// <summary>
    /// Null means the criterion is unset: ToFilterCells makes no cell for it, and each cell's
    /// remove delegate sets it back to null.
    /// </summary>
    private PlayersCountOnFlop? playersCountOnFlop;
    private Streets? lastStreet;
    private Streets? allInStreet;
    /// <summary>
    /// Each list holds one entry per available row, with its IsSelected state; GetModel keeps only
    /// the selected ones.
    /// </summary>
    private List<PreflopActionRowViewModel> preflopActionRows;
    private List<PostflopActionRowViewModel> flopActionRows;
    private List<PostflopActionRowViewModel> turnActionRows;
    private List<PostflopActionRowViewModel> riverActionRows;
    private List<PreflopActionFacingViewModel> preflopActionFacing;
    /// <summary>
    /// One flag per street, copied to and from the model unchanged; ToFilterCells appends "+" to a
    /// street's cell when its flag is false.
    /// </summary>
    private bool isLastPlayersActionOnStreetPreflop;
    private bool isLastPlayersActionOnStreetFlop;
    private bool isLastPlayersActionOnStreetTurn;
    private bool isLastPlayersActionOnStreetRiver;

    [MethodImpl(MethodImplOptions.NoInlining)]
    public override void SetModel(ReportHandDataActionFilter model)
    {
      // One entry per value in the helper's list, ticked when the model already contains it. A
      // value that is in the model but not in the helper's list gets no entry, so the next
      // GetModel drops it.
      PreflopActionFacing = Poker.PreflopActionFacingHelper.AllPreflopActionFacingExceptOther
                              .Select(x => new PreflopActionFacingViewModel(x, model.PreflopActionFacing.Contains(x)))
                              .ToList();
      PreflopActionRows = ActionRowsHelper.AvailablePreflopRowsExceptNone
                                          .Select(x => new PreflopActionRowViewModel(x, model.PreflopActionRows.Contains(x)))
                                          .ToList();

      // Fresh lists on every call, assigned through the setters so bindings are told the lists
      // were replaced rather than edited.
      FlopActionRows = new List<PostflopActionRowViewModel>();
      TurnActionRows = new List<PostflopActionRowViewModel>();
      RiverActionRows = new List<PostflopActionRowViewModel>();
      // One pass fills all three streets from the same row set, so flop, turn and river always
      // list the same rows in the same order, each ticked from its own model list. For example,
      // with rows [A, B] and a flop list of [B], the flop entries are A unticked and B ticked.
      foreach (PostflopActionRows row in ActionRowsHelper.AvailablePostflopRowsExceptNone)
      {
        FlopActionRows.Add(new PostflopActionRowViewModel(row, model.FlopActionRows.Contains(row)));
        TurnActionRows.Add(new PostflopActionRowViewModel(row, model.TurnActionRows.Contains(row)));
        RiverActionRows.Add(new PostflopActionRowViewModel(row, model.RiverActionRows.Contains(row)));
      }

      // Copied as is, so a null in the model stays unset in the view.
      AllInStreet = model.AllInStreet;
      LastStreet = model.LastStreet;
      PlayersCountOnFlop = model.PlayersCountOnFlop;

      IsLastPlayersActionOnStreetPreflop = model.IsLastPlayersActionOnStreetPreflop;
      IsLastPlayersActionOnStreetFlop = model.IsLastPlayersActionOnStreetFlop;
      IsLastPlayersActionOnStreetTurn = model.IsLastPlayersActionOnStreetTurn;
      IsLastPlayersActionOnStreetRiver = model.IsLastPlayersActionOnStreetRiver;
    }

    /// <summary>
    /// Fills and returns the model it is given. Selected rows come out in the helper's order, not
    /// the model's original order: if the model held [B, A] and the helper order is [A, B], a round
    /// trip gives [A, B].
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public override ReportHandDataActionFilter GetModel(ReportHandDataActionFilter model)
    {
      model.PreflopActionFacing = PreflopActionFacing.Where(x => x.IsSelected).Select(x => x.Action).ToList();
      model.PreflopActionRows = PreflopActionRows.Where(x => x.IsSelected).Select(x => x.Row).ToList();
      model.FlopActionRows = FlopActionRows.Where(x => x.IsSelected).Select(x => x.Row).ToList();
      model.TurnActionRows = TurnActionRows.Where(x => x.IsSelected).Select(x => x.Row).ToList();
      model.RiverActionRows = RiverActionRows.Where(x => x.IsSelected).Select(x => x.Row).ToList();

      model.AllInStreet = AllInStreet;
      model.LastStreet = LastStreet;
      model.PlayersCountOnFlop = PlayersCountOnFlop;

      model.IsLastPlayersActionOnStreetPreflop = IsLastPlayersActionOnStreetPreflop;
      model.IsLastPlayersActionOnStreetFlop = IsLastPlayersActionOnStreetFlop;
      model.IsLastPlayersActionOnStreetTurn = IsLastPlayersActionOnStreetTurn;
      model.IsLastPlayersActionOnStreetRiver = IsLastPlayersActionOnStreetRiver;

      return model;
    }

    /// <summary>
    /// Builds a new list on every read. Null is not among the choices, so clearing the criterion
    /// has to go through the AllInStreet or LastStreet setter. The nullable element type matches
    /// those nullable properties.
    /// </summary>
    public List<Streets?> AvailableStreets
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => new List<Streets?> { Streets.Preflop, Streets.Flop, Streets.Turn, Streets.River };
    }

    /// <summary>
    /// Same pattern as AvailableStreets: a new list per read, holding the three player-count
    /// choices and no null.
    /// </summary>
    public List<PlayersCountOnFlop?> AvailablePlayerCounts
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => new List<PlayersCountOnFlop?>() { Poker.PlayersCountOnFlop.Two, Poker.PlayersCountOnFlop.Three, Poker.PlayersCountOnFlop.FourOrMore };
    }

    /// <summary>
    /// The setter raises a notification even when the value is unchanged. All the other setters
    /// below follow this pattern.
    /// </summary>
    public Streets? AllInStreet
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => allInStreet;
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        allInStreet = value;
        RaisePropertyChanged(nameof(AllInStreet));
      }
    }

    public Streets? LastStreet
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => lastStreet;
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        lastStreet = value;
        RaisePropertyChanged(nameof(LastStreet));
      }
    }

    public PlayersCountOnFlop? PlayersCountOnFlop
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => playersCountOnFlop;
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        playersCountOnFlop = value;
        RaisePropertyChanged(nameof(PlayersCountOnFlop));
      }
    }

    /// <summary>
    /// Replacing the list raises a notification; ticking a row changes only that row's IsSelected
    /// and does not go through this setter.
    /// </summary>
    public List<PreflopActionRowViewModel> PreflopActionRows
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => preflopActionRows;
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        preflopActionRows = value;
        RaisePropertyChanged(nameof(PreflopActionRows));
      }
    }

    public List<PostflopActionRowViewModel> FlopActionRows
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => flopActionRows;
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        flopActionRows = value;
        RaisePropertyChanged(nameof(FlopActionRows));
      }
    }

    public List<PostflopActionRowViewModel> TurnActionRows
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => turnActionRows;
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        turnActionRows = value;
        RaisePropertyChanged(nameof(TurnActionRows));
      }
    }

    public List<PostflopActionRowViewModel> RiverActionRows
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => riverActionRows;
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        riverActionRows = value;
        RaisePropertyChanged(nameof(RiverActionRows));
      }
    }

    /// <summary>
    /// Holds the preflop action-facing choices built by SetModel, one entry per value in the
    /// helper's list.
    /// </summary>
    public List<PreflopActionFacingViewModel> PreflopActionFacing
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => preflopActionFacing;
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        preflopActionFacing = value;
        RaisePropertyChanged(nameof(PreflopActionFacing));
      }
    }

    public bool IsLastPlayersActionOnStreetPreflop
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => isLastPlayersActionOnStreetPreflop;
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        isLastPlayersActionOnStreetPreflop = value;
        RaisePropertyChanged(nameof(IsLastPlayersActionOnStreetPreflop));
      }
    }

    public bool IsLastPlayersActionOnStreetFlop
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => isLastPlayersActionOnStreetFlop;
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        isLastPlayersActionOnStreetFlop = value;
        RaisePropertyChanged(nameof(IsLastPlayersActionOnStreetFlop));
      }
    }

    public bool IsLastPlayersActionOnStreetTurn
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => isLastPlayersActionOnStreetTurn;
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        isLastPlayersActionOnStreetTurn = value;
        RaisePropertyChanged(nameof(IsLastPlayersActionOnStreetTurn));
      }
    }

    public bool IsLastPlayersActionOnStreetRiver
    {
      [MethodImpl(MethodImplOptions.NoInlining)]
      get => isLastPlayersActionOnStreetRiver;
      [MethodImpl(MethodImplOptions.NoInlining)]
      set
      {
        isLastPlayersActionOnStreetRiver = value;
        RaisePropertyChanged(nameof(IsLastPlayersActionOnStreetRiver));
      }
    }

    /// <summary>
    /// Reads only the filter argument, not this view model's state. The iterator is lazy, so no
    /// cell is built until the result is enumerated. Cells come out in a fixed order: action
    /// facing, the four streets' rows, all-in street, last street, then player count.
    /// </summary>
    [MethodImpl(MethodImplOptions.NoInlining)]
    public IEnumerable<ReportFilterCellViewModel> ToFilterCells(ReportHandDataActionFilter filter)
    {
      // Facing labels are looked up by enum name in the Poker resources and joined with commas.
      // The remove delegate replaces the list with an empty one rather than null, so later Count
      // checks stay valid.
      if (filter.PreflopActionFacing.Count > 0)
      {
        yield return new ReportFilterCellViewModel($"{Properties.Poker.PreflopActionFacing}: " +
                                                   $"{filter.PreflopActionFacing.AggregateToStr(x => PropertiesHelper<Properties.Poker>.GetValue(x.ToString()), ",")}",
                                                   delegate(ReportFilter x) { x.ReportHandDataFilter.ActionFilter.PreflopActionFacing = new List<PreflopActionFacing>(); });
      }
      // The trailing "+" appears when the filter's IsLastPlayersActionOnStreetPreflop is false.
      // Example: rows X and Y with the flag off give "Preflop: X,Y+".
      if (filter.PreflopActionRows.Count > 0)
      {
        yield return new ReportFilterCellViewModel($"{Properties.Poker.Preflop}: " +
                                                   $"{filter.PreflopActionRows.AggregateToStr(x => x.ToString(), ",")}" +
                                                   $"{(filter.IsLastPlayersActionOnStreetPreflop ? "" : "+")}",
                                                   delegate(ReportFilter x) { x.ReportHandDataFilter.ActionFilter.PreflopActionRows = new List<PreflopActionRows>(); });
      }
      // Same pattern as the preflop rows, using the flop list and flag. Row labels are raw enum
      // names, not resource lookups.
      if (filter.FlopActionRows.Count > 0)
      {
        yield return new ReportFilterCellViewModel($"{Properties.Poker.Flop}: " +
                                                   $"{filter.FlopActionRows.AggregateToStr(x => x.ToString(), ",")}" +
                                                   $"{(filter.IsLastPlayersActionOnStreetFlop ? "" : "+")}",
                                                   delegate(ReportFilter x) { x.ReportHandDataFilter.ActionFilter.FlopActionRows = new List<PostflopActionRows>(); });
      }
      // Turn rows, built in the same way as the flop rows.
      if (filter.TurnActionRows.Count > 0)
      {
        yield return new ReportFilterCellViewModel($"{Properties.Poker.Turn}: " +
                                                   $"{filter.TurnActionRows.AggregateToStr(x => x.ToString(), ",")}" +
                                                   $"{(filter.IsLastPlayersActionOnStreetTurn ? "" : "+")}",
                                                   delegate(ReportFilter x) { x.ReportHandDataFilter.ActionFilter.TurnActionRows = new List<PostflopActionRows>(); });
      }
      // River rows, built in the same way as the flop rows.
      if (filter.RiverActionRows.Count > 0)
      {
        yield return new ReportFilterCellViewModel($"{Properties.Poker.River}: " +
                                                   $"{filter.RiverActionRows.AggregateToStr(x => x.ToString(), ",")}" +
                                                   $"{(filter.IsLastPlayersActionOnStreetRiver ? "" : "+")}",
                                                   delegate(ReportFilter x) { x.ReportHandDataFilter.ActionFilter.RiverActionRows = new List<PostflopActionRows>(); });
      }

      // The street is shown by its enum name. Removing the cell sets the criterion back to null,
      // which is the unset state that ToFilterCells skips.
      if (filter.AllInStreet.HasValue) yield return new ReportFilterCellViewModel($"{Properties.Poker.AllInStreet}: {filter.AllInStreet.Value}", delegate(ReportFilter x) { x.ReportHandDataFilter.ActionFilter.AllInStreet = null; });
      // Built in the same way as the all-in street cell, for the last street reached.
      if (filter.LastStreet.HasValue) yield return new ReportFilterCellViewModel($"{Properties.Poker.LastStreet}: {filter.LastStreet.Value}", delegate(ReportFilter x) { x.ReportHandDataFilter.ActionFilter.LastStreet = null; });
      // Unlike the street values, the player count is shown through a lookup by enum name in the
      // Common resources, not the Poker ones.
      if (filter.PlayersCountOnFlop.HasValue)
        yield return new ReportFilterCellViewModel($"{Properties.Poker.PlayersCountOnFlop}: {PropertiesHelper<Properties.Common>.GetValue(filter.PlayersCountOnFlop.Value.ToString())}",
                                                   delegate(ReportFilter x) { x.ReportHandDataFilter.ActionFilter.PlayersCountOnFlop = null; });
    }
  }
}
