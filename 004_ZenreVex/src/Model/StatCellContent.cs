using System.Collections.Generic;
using ProtoBuf;
using ZenreVex.Common;
using ZenreVex.Model.Interfaces;

namespace ZenreVex.Model
{
    /// <summary>
    /// A stats table cell that shows the value of a stat (a filter or an expression stat, named by
    /// EntityId), with its font, colours by value, alignment and popup.
    /// </summary>
    [ProtoContract]
    [ProtoInclude(100, typeof(StatCellContent<Filter>))]
    [ProtoInclude(101, typeof(StatCellContent<ExpressionStat>))]
    [ProtoInclude(102, typeof(SystemStatCellContent))]
    public class StatCellContent : ProtoObject
    {
        [ProtoMember(1)]
        public int EntityId { get; set; }

        [ProtoMember(2)]
        public Templatable<FontOptions> TemplatableFontOptions { get; set; }

        /// <summary>
        /// The font that applies; null when the cell sets none.
        /// </summary>
        public FontOptions FontOptions => TemplatableFontOptions?.Value;

        [ProtoMember(3)]
        public List<ColorRange> ColorRanges { get; set; }

        /// <summary>
        /// The filter whose stat picks the colour; 0: the cell's own stat.
        /// </summary>
        [ProtoMember(4)]
        public int ColorRangesDependancyId { get; set; }

        [ProtoMember(5)]
        private int verticalAlignment = CellAlignment.Stretch;

        [ProtoMember(6)]
        private int horizontalAlignment = CellAlignment.Stretch;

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

    /// <summary>
    /// A stat cell of one kind of entity.
    /// </summary>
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

}
