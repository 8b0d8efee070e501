using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Model
{
    /// <summary>
    /// A hand-strength filter ready to check: a boolean expression over cell keys, e.g.
    /// "c1 && !c2", and the cells by key.
    /// </summary>
    public class HandStrengthProxy
    {
        public string Exression { get; set; }

        public Dictionary<string, HandStrengthCardCell> Cells { get; set; } = new Dictionary<string, HandStrengthCardCell>();

        /// <summary>
        /// The expression is just the key of its only cell.
        /// </summary>
        public bool IsSingleCellExpression => Cells.Count == 1 && Exression == Cells.Keys.First();
    }
}
