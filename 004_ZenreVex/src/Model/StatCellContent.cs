using System.Collections.Generic;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.Model.Interfaces;

namespace ZenreVex.Model
{
    /// <summary>
    /// A stat shown in a stats table cell: the filter or expression stat (EntityId), its font and
    /// colour ranges, the vs-hero figure and the popup assigned to it.
    /// </summary>
    [ProtoContract]
    [ProtoInclude(100, typeof(StatCellContent<Filter>))]
    [ProtoInclude(101, typeof(StatCellContent<ExpressionStat>))]
    public abstract class StatCellContent : ProtoObject
    {
        [ProtoMember(1)]
        public int EntityId { get; set; }

        [ProtoMember(2)]
        public FontOptions FontOptions { get; set; }

        [ProtoMember(3)]
        public List<ColorRange> ColorRanges { get; set; } = new List<ColorRange>();

        /// <summary>
        /// The stat whose value picks the colour; 0 for this one.
        /// </summary>
        [ProtoMember(4)]
        public int ColorRangesDependancyId { get; set; }

        // Kept as WPF's numbers (VerticalCellAlignment): the Model loads where WPF does not.
        [ProtoMember(5)]
        private int verticalAlignment = (int)CellAlignment.Center;

        [ProtoMember(6)]
        private int horizontalAlignment = (int)CellAlignment.Center;

        public VerticalCellAlignment VerticalAlignment
        {
            get => new VerticalCellAlignment(verticalAlignment);
            set => verticalAlignment = value.Value;
        }

        public HorizontalCellAlignment HorizontalAlignment
        {
            get => new HorizontalCellAlignment(horizontalAlignment);
            set => horizontalAlignment = value.Value;
        }

        [ProtoMember(7)]
        public bool DoNotShowVsHeroStatInScopes { get; set; }

        [ProtoMember(8)]
        public bool DoNotSubstituteByVsHeroStat { get; set; }

        [ProtoMember(9)]
        public bool IsPopupAssigned { get; set; }

        [ProtoMember(10)]
        public int AssignedPopupId { get; set; }
    }

    [ProtoContract]
    public class StatCellContent<T> : StatCellContent, IMultiEntityContainer<T> where T : MultiEntity
    {
        public StatCellContent()
        {
        }

        public StatCellContent(T entity)
        {
            EntityId = entity?.Id ?? 0;
        }
    }

    /// <summary>
    /// The figures the program works out itself rather than from a filter.
    /// </summary>
    public enum SystemStats
    {
        StacksizeInBb,
        EffStacksizeInBb,
        EffStacksizeVsHeroInBb
    }

    /// <summary>
    /// A figure of the program's own (SystemStats) shown in a stats table cell.
    /// </summary>
    [ProtoContract]
    public class SystemStatCellContent : ProtoObject
    {
        [ProtoMember(1)]
        public SystemStats Stat { get; set; }

        [ProtoMember(2)]
        public FontOptions FontOptions { get; set; }

        [ProtoMember(3)]
        public List<ColorRange> ColorRanges { get; set; } = new List<ColorRange>();

        [ProtoMember(4)]
        public int ColorRangesDependancyId { get; set; }
    }
}
