/*
 * Orders tournament summaries by start date, breaking ties by tournament id; a null on either side
 * throws instead of sorting first or last.
 */
using System;
using System.Collections.Generic;

namespace ZenreVex.DataModel
{
  public class PlayerTournamentSummaryComparer : IComparer<PlayerTournamentSummary>
  {
    public int Compare(PlayerTournamentSummary x, PlayerTournamentSummary y)
    {
      if (x == null)
        throw new ArgumentNullException(nameof (x));
      if (y == null)
        throw new ArgumentNullException(nameof (y));

      // Tournament id is compared only when dates are equal, so same-day summaries still get a
      // stable order.
      if (x.DateStart != y.DateStart)
        return x.DateStart.CompareTo(y.DateStart);

      return x.TournamentId.CompareTo(y.TournamentId);
    }
  }
}
