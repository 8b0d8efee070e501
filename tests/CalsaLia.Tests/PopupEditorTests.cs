/*
 * Tests the popup editor's stored data and its mass clone of table cells. Each test instance works
 * in its own temp folder, which is removed on dispose. The constructor calls
 * EditorTests.RegisterActionInFilter and loads the protobuf metadata before any save. The first
 * test round-trips a styled table through the popup profile repository. The others register a
 * filter repository and a factory in Workflow, clone cells through MassCloneHelper, and check the
 * filters it stores in that folder.
 */
using System;
using System.IO;
using System.Linq;
using Common;
using Xunit;
using ZenreVex;
using ZenreVex.Model;
using ZenreVex.Poker;
using ZenreVex.PopupHudEditor;

namespace CalsaLia.Tests
{
    public class PopupEditorTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for each test, so every test gets a fresh folder.
        /// </summary>
        private readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public PopupEditorTests()
        {
            EditorTests.RegisterActionInFilter();
            ModelModule.LoadProtoMetadata();
        }

        public void Dispose()
        {
            // Guarded because a test may fail before anything creates the folder.
            if (Directory.Exists(dir))
                Directory.Delete(dir, true);
        }

        /// <summary>
        /// Job 2, the stored side: a popup profile with a table whose cells carry a caption with
        /// its font and alignment, a background template, a border and padding, saved and read
        /// back from the profile store.
        /// </summary>
        [Fact]
        public void PopupProfile_SavesTableWithCellsAndStyles()
        {
            // Two columns and one row: (0,0) is the styled caption and (1,0) is left empty.
            var table = new StatsTable(2, 1);
            var caption = table.GetCell(0, 0);
            caption.Content = new TextCellContent("VPIP")
            {
                TemplatableFontOptions = new Templatable<FontOptions>(new FontOptions { Foreground = "Red", FontSize = 14 }),
                HorizontalAlignment = new HorizontalCellAlignment(2),
            };
            caption.Background = new Templatable<CellBackground>(new Template<CellBackground> { Id = 3, Value = new CellBackground { Background = "#FF000000" } });
            caption.Border = new Templatable<BorderOptions>(new BorderOptions { EdgeValue = 2, BorderBrush = "White" });
            // Thickness order is left, top, right, bottom, so left is 2 and top is 0 after the
            // round trip.
            caption.BorderThickness = new SerializableThickness(2, 0, 2, 0);
            caption.Padding = new SerializableThickness(1, 1, 1, 1);
            var profile = new PopupProfile { Popup = new Popup() };
            profile.Popup.StatPages.Add(new StatPage());
            profile.Popup.StatPages[0].StatPageItems.Add(new StatPageItem { Content = table });

            new Repository<PopupProfile>(dir).Save(profile);
            // A second repository over the same folder reads the profile from disk, not from the
            // instance that saved it.
            var stored = new Repository<PopupProfile>(dir).Load().GetById(profile.Id);

            var cells = stored.Popup.GetAllCells();
            Assert.Equal(2, cells.Count);
            var cell = cells.Single(x => x.Column == 0);
            Assert.Equal("VPIP", cell.TextContent.Text);
            Assert.Equal("Red", cell.TextContent.TemplatableFontOptions.Value.Foreground);
            Assert.Equal(2, cell.TextContent.HorizontalAlignment.Value);
            // Never set above, so 1 is the default that survives the round trip.
            Assert.Equal(1, cell.TextContent.VerticalAlignment.Value);
            Assert.Equal(3, cell.Background.Template.Id);
            Assert.Equal("#FF000000", cell.Background.Value.Background);
            Assert.Equal(2, cell.Border.Value.EdgeValue);
            Assert.Equal(2, cell.BorderThickness.Left);
            Assert.Equal(0, cell.BorderThickness.Top);
            Assert.Equal(1, cell.Padding.Left);
            // The untouched cell comes back with null text rather than an empty string.
            Assert.Null(cells.Single(x => x.Column == 1).TextContent.Text);
        }
    
        /// <summary>
        /// Job 3: the cells of a table cloned with a hero position and a stack range get new
        /// filters, saved, that carry those conditions; the original filter and cells stay as
        /// they were; a clone whose dialog sets nothing keeps every condition as it was.
        /// </summary>
        [Fact]
        public void MassClone_CarriesHeroPositionAndStackIntoNewFilters_OriginalUntouched()
        {
            var filters = new Repository<Filter>(dir);
            // MassCloneHelper takes the filter store and the factory from Workflow; the factory
            // only names the new filter.
            Workflow.RegisterInstance(filters);
            Workflow.RegisterInstance(new Factory<Filter>((filter, name) => filter.Name = name));
            var original = new Filter { Name = "3bet" };
            original.GetOrCreateStreetOptions(Streets.Preflop).ActionRows.Add(new ActionInFilterRow());
            // Two raises that differ only in the constructor flag; the stack range is checked on
            // the one whose IsPlayersAction is true.
            original.GetOrCreateStreetOptions(Streets.Preflop).ActionRows[0].Actions.Add(new ActionInFilter(ActionTypes.Raise, true));
            original.GetOrCreateStreetOptions(Streets.Preflop).ActionRows[0].Actions.Add(new ActionInFilter(ActionTypes.Raise, false));
            filters.Save(original);
            var table = new StatsTable(2, 1);
            table.GetCell(0, 0).Content = new TextCellContent("3bet");
            table.GetCell(1, 0).Content = new StatCellContent<Filter>(original);

            var result = new MassCloneDialogResult
            {
                PlayerPosition = Positions.BTN,
                EffStackOnFirstActionRange = new Range(20, 40),
                Prefix = "BTN ",
            };
            // The clone is a new table; the source table's cells keep pointing at the original, as
            // the last check of this part shows.
            var clone = new MassCloneHelper().CloneCells(table.Cells, result);

            var cloneId = ((StatCellContent<Filter>)clone.GetCell(1, 0).Content).EntityId;
            Assert.NotEqual(original.Id, cloneId);
            Assert.Equal("3bet", clone.GetCell(0, 0).TextContent.Text);
            var stored = new Repository<Filter>(dir).Load();
            var cloned = stored.GetById(cloneId);
            Assert.Equal("BTN 3bet", cloned.Name);
            // The hero position goes into the filter's hand options as the int value of BTN.
            Assert.Equal((int)Positions.BTN, cloned.HandOptions[HandOptionParameters.PlayersPosition]);
            var hero = cloned.GetAllActions(Streets.Preflop).First(x => x.IsPlayersAction);
            Assert.Equal(20, hero.Pars[ActionParameters.EffStacksizeInBBLeft]);
            Assert.Equal(40, hero.Pars[ActionParameters.EffStacksizeInBBRight]);
            // The stored original has no hand options and its first preflop action has no
            // parameters, so only the copies were changed.
            Assert.Empty(stored.GetById(original.Id).HandOptions);
            Assert.Empty(stored.GetById(original.Id).GetAllActions(Streets.Preflop).First().Pars);
            Assert.Equal(original.Id, ((StatCellContent<Filter>)table.GetCell(1, 0).Content).EntityId);

            // With no position or stack set, only the suffix changes the result: the name becomes
            // "3bet copy" and no condition is added.
            var plain = new MassCloneHelper().CloneCells(table.Cells, new MassCloneDialogResult { Suffix = " copy" });
            var plainFilter = new Repository<Filter>(dir).Load().GetById(((StatCellContent<Filter>)plain.GetCell(1, 0).Content).EntityId);
            Assert.Equal("3bet copy", plainFilter.Name);
            Assert.Empty(plainFilter.HandOptions);
            Assert.All(plainFilter.GetAllActions(Streets.Preflop), x => Assert.Empty(x.Pars));
        }

        /// <summary>
        /// Mass clone overwriting the filter of the clones' name: each cell is on that filter,
        /// which is stored.
        /// </summary>
        [Fact]
        public void MassClone_OverwritingFilterOfSameName_LeavesCellsOnIt()
        {
            var filters = new Repository<Filter>(dir);
            Workflow.RegisterInstance(filters);
            Workflow.RegisterInstance(new Factory<Filter>((filter, name) => filter.Name = name));
            var original = new Filter { Name = "3bet" };
            var older = new Filter { Name = "BTN 3bet" };
            filters.Save(original);
            filters.Save(older);
            var table = new StatsTable(2, 1);
            // Both cells point to the same filter, so both clones would be named "BTN 3bet", the
            // name of the filter already stored.
            table.GetCell(0, 0).Content = new StatCellContent<Filter>(original);
            table.GetCell(1, 0).Content = new StatCellContent<Filter>(original);

            var clone = new MassCloneHelper().CloneCells(table.Cells, new MassCloneDialogResult { Prefix = "BTN ", OverwriteExistingFiltersWithSameName = true });

            var stored = new Repository<Filter>(dir).Load();
            // The null-conditional turns a missing id into a null name, which fails the equality
            // instead of throwing.
            Assert.All(clone.Cells, x => Assert.Equal("BTN 3bet", stored.GetById(((StatCellContent<Filter>)x.Content).EntityId)?.Name));
        }
    }
}
