using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.DataView
{
    /// <summary>
    /// A segment of a postflop diagram: a group with hands, its share of the bar and where along
    /// the bar it starts (after the segments made before it).
    /// </summary>
    public class PostflopDiagramCellRenderData
    {
        public readonly FilterGroup FilterGroup;
        public readonly int FilterGroupId;
        public readonly int HandsCount;
        public readonly bool IsVertical;

        /// <summary>
        /// The share of the diagram's hands, 0 to 1, and the sum of the shares before it.
        /// </summary>
        public readonly double Share;
        public readonly double Offset;

        public PostflopDiagramCellRenderData(PostflopDiagramCellContent targetCell, PostflopCellDataProxy cellProxy, PostflopDiagramDataProxy dataProxy,
            List<PostflopDiagramCellRenderData> cellsSoFar)
        {
            FilterGroup = cellProxy.FilterGroup;
            FilterGroupId = cellProxy.GroupId;
            HandsCount = cellProxy.HitedHandsCount;
            IsVertical = targetCell.IsVertical;
            Share = (double)HandsCount / dataProxy.TotalHands;
            Offset = cellsSoFar.Sum(x => x.Share);
        }

        public int Percents => (int)Math.Round(Share * 100);
    }
}
