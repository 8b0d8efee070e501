using Common;
using Xunit;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace CalsaLia.Tests
{
    public class StatisticsViewsTests
    {
        // A profile's stats table keeps its stat, system-stat and diagram cells when stored, with
        // the cell's alignment, and the Model does so where WPF does not load.
        [Fact]
        public void StatsTableKeepsItsStatCellsWhenStored()
        {
            var table = new StatsTable(3, 1);
            table.Cells[0].Content = new StatCellContent<Filter>(new Filter { Id = 7 }) { ColorRangesDependancyId = 3 };
            table.Cells[1].Content = new SystemStatCellContent { Stat = SystemStats.EffStacksizeVsHeroInBb };
            table.Cells[2].Content = new PostflopDiagramCellContent { FilterId = 4, IsVertical = true };

            var stored = table.CloneByProto();

            var stat = Assert.IsType<StatCellContent<Filter>>(stored.Cells[0].Content);
            Assert.Equal(7, stat.EntityId);
            Assert.Equal(3, stat.ColorRangesDependancyId);
            Assert.Equal(VerticalAlignmentCenter, stat.VerticalAlignment.Value);
            Assert.Equal(SystemStats.EffStacksizeVsHeroInBb, Assert.IsType<SystemStatCellContent>(stored.Cells[1].Content).Stat);
            Assert.Equal(4, Assert.IsType<PostflopDiagramCellContent>(stored.Cells[2].Content).FilterId);
        }

        // A note body that was stored without hands reads back as empty rather than failing on
        // its list of hands.
        [Fact]
        public void NoteBodyWithoutHandsIsEmptyWhenReadBack()
        {
            var stored = new NoteBoxData { DocumentsXaml = " " }.CloneByProto();

            Assert.True(stored.IsEmpty());
            Assert.False(new NoteBoxData { DocumentsXaml = "<FlowDocument />" }.CloneByProto().IsEmpty());
        }

        // WPF's number for VerticalAlignment.Center, the alignment of a new cell.
        private const int VerticalAlignmentCenter = 1;
    }
}
