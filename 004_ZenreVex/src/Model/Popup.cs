using System.Collections.Generic;
using System.Linq;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// The pages of a HUD or popup, each holding stat page items.
    /// </summary>
    [ProtoContract]
    public class Popup
    {
        [ProtoMember(1)]
        public List<StatPage> StatPages { get; set; } = new List<StatPage>();

        public List<StatPageItem> GetAllStatPageItems()
        {
            return StatPages.SelectMany(x => x.StatPageItems).ToList();
        }

        /// <summary>
        /// The cells of every stats table on every page.
        /// </summary>
        public List<StatsTableCell> GetAllCells()
        {
            return GetAllStatPageItems().Select(x => x.Content).OfType<StatsTable>().SelectMany(x => x.Cells).ToList();
        }
    }
}
