using System;
using System.IO;
using System.Linq;
using Common;
using Xunit;
using ZenreVex.Model;

namespace CalsaLia.Tests
{
    public class PopupEditorTests : IDisposable
    {
        private readonly string dir = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));

        public PopupEditorTests()
        {
            ModelModule.LoadProtoMetadata();
        }

        public void Dispose()
        {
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
            var table = new StatsTable(2, 1);
            var caption = table.GetCell(0, 0);
            caption.Content = new TextCellContent("VPIP")
            {
                TemplatableFontOptions = new Templatable<FontOptions>(new FontOptions { Foreground = "Red", FontSize = 14 }),
                HorizontalAlignment = new SerializableHorizontalAlignment { Value = 2 },
            };
            caption.Background = new Templatable<CellBackground>(new Template<CellBackground> { Id = 3, Value = new CellBackground { Background = "#FF000000" } });
            caption.Border = new Templatable<BorderOptions>(new BorderOptions { EdgeValue = 2, BorderBrush = "White" });
            caption.BorderThickness = new SerializableThickness(2, 0, 2, 0);
            caption.Padding = new SerializableThickness(1, 1, 1, 1);
            var profile = new PopupProfile { Popup = new Popup() };
            profile.Popup.StatPages.Add(new StatPage());
            profile.Popup.StatPages[0].StatPageItems.Add(new StatPageItem { Content = table });

            new Repository<PopupProfile>(dir).Save(profile);
            var stored = new Repository<PopupProfile>(dir).Load().GetById(profile.Id);

            var cells = stored.Popup.GetAllCells();
            Assert.Equal(2, cells.Count);
            var cell = cells.Single(x => x.Column == 0);
            Assert.Equal("VPIP", cell.TextContent.Text);
            Assert.Equal("Red", cell.TextContent.TemplatableFontOptions.Value.Foreground);
            Assert.Equal(2, cell.TextContent.HorizontalAlignment.Value);
            Assert.Equal(1, cell.TextContent.VerticalAlignment.Value);
            Assert.Equal(3, cell.Background.Template.Id);
            Assert.Equal("#FF000000", cell.Background.Value.Background);
            Assert.Equal(2, cell.Border.Value.EdgeValue);
            Assert.Equal(2, cell.BorderThickness.Left);
            Assert.Equal(0, cell.BorderThickness.Top);
            Assert.Equal(1, cell.Padding.Left);
            Assert.Null(cells.Single(x => x.Column == 1).TextContent.Text);
        }
    }
}
