using System.Collections.Generic;
using System.Linq;
using Common;
using Xunit;
using ZenreVex.DataModel;
using ZenreVex.DataView;
using ZenreVex.Model;

namespace CalsaLia.Tests
{
    public class PostflopDiagramTests
    {
        // A filter's postflop diagram counts each hand once, in the first of the filter's groups
        // it hit (a group the filter does not show counts nowhere); the groups become segments by
        // their share of the hands, one after another, and list their hands with their group.
        [Fact]
        public void DiagramCountsEachHandInTheFirstOfItsGroups()
        {
            var weak = new FilterGroup { Id = 10, Abbreviation = "W", Color = "#FF808080", IsWeak = true };
            var groups = new Repository<FilterGroup>("FilterGroup");
            groups.ListObjects.Add(weak);
            groups.ListObjects.Add(new FilterGroup { Id = 20, Abbreviation = "S", Color = "#FF00FF00" });
            Workflow.RegisterInstance(groups);
            try
            {
                var statData = new StatData();
                void addHand(int handId, params int[] hitGroups) =>
                    statData.GetPostflopDiagramData().AddHand(handId, hitGroups.ToList(), false, false, null, 0, 0, 0, false, 0, false);
                addHand(1, 10);
                addHand(2, 20, 10);
                addHand(3, 20);
                addHand(4, 30);

                var proxy = statData.GetPostlopDiagramDataProxy(new Filter { PostflopGroupsIdsHoldem = { 10, 20 } }, false);
                var cells = new List<PostflopDiagramCellRenderData>();
                foreach (var cellProxy in proxy.ListCellDataProxies)
                    cells.Add(new PostflopDiagramCellRenderData(new PostflopDiagramCellContent(), cellProxy, proxy, cells));

                Assert.Equal(3, proxy.TotalHands);
                Assert.Equal(new[] { 1, 2 }, proxy.GetHandsIdsForGroup(10).Select(x => x.HandId));
                Assert.All(proxy.GetHandsIdsForGroup(10), x => Assert.Same(weak, x.Group));
                Assert.Equal(new[] { 67, 33 }, cells.Select(x => x.Percents));
                Assert.Equal(2 / 3.0, cells[1].Offset, 6);
            }
            finally
            {
                Workflow.RegisterInstance<Repository<FilterGroup>>(null);
            }
        }
    }
}
