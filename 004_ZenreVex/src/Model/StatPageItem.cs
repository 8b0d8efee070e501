using System.Windows;
using ProtoBuf;
using ZenreVex.Common;

namespace ZenreVex.Model
{
    /// <summary>
    /// One element placed on a stat page, e.g. a stats table.
    /// </summary>
    [ProtoContract]
    public class StatPageItem
    {
        [ProtoMember(1)]
        public ProtoObject Content { get; set; }

        [ProtoMember(2)]
        public bool IsDisplayOptionsHidden { get; set; }

        /// <summary>
        /// Null: always shown.
        /// </summary>
        [ProtoMember(3)]
        public DisplayOptions DisplayOptions { get; set; }

        [ProtoMember(4)]
        double left;

        [ProtoMember(5)]
        double top;

        [ProtoMember(6)]
        double width;

        [ProtoMember(7)]
        double height;

        /// <summary>
        /// Where the item lies on its stat page.
        /// </summary>
        public Rect Bounds
        {
            get { return new Rect(left, top, width, height); }
            set
            {
                left = value.X;
                top = value.Y;
                width = value.Width;
                height = value.Height;
            }
        }

        /// <summary>
        /// Names the item among its page's items; a HUD panel's saved offset belongs to it.
        /// </summary>
        [ProtoMember(8)]
        public System.Guid IdInPage { get; set; } = System.Guid.NewGuid();

        /// <summary>
        /// The filter the content shows, if it shows one.
        /// </summary>
        public int? ContentFilterId => (Content as Interfaces.IMultiEntityContainer<Filter>)?.EntityId;

        /// <summary>
        /// Whether the hero's own seat shows it: only a stats table set to.
        /// </summary>
        public bool ShowOnHero() => Content is StatsTable statsTable && statsTable.ShowOnHero;

        public bool ShouldBeShownIfStatisticsProhibited => (Content as StatsTable)?.HasCellToShowIfStatisticsProhibited ?? false;

        public DisplayOptions GetOrCreateDisplayOptions()
        {
            return DisplayOptions ?? (DisplayOptions = new DisplayOptions());
        }
    }
}
