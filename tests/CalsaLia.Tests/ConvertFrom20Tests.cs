/*
 * Checks that the converters turn files in the old layout into today's files and that today's
 * loaders read them back. InWorkingFolder gives each test a fresh temporary folder as the
 * process's working directory, with the old folders the converters scan. The test writes old XML
 * or old protobuf files there, runs the converters and compares the results. The converters and
 * the loaders resolve their paths from the working directory. This is why the tests run one at a
 * time and why the directory is always restored.
 */
using System;
using System.Diagnostics;
using System.IO;
using Common;
using ConvertFrom2_0Lib;
using Xunit;
using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace CalsaLia.Tests
{
    public class ConvertFrom20Tests
    {
        /// <summary>
        /// Fixed marker ids, so that the player files can point at the config's marker by id and
        /// the order of the converted config can be asserted.
        /// </summary>
        private const string RegId = "7d5b6f0e-2b8e-4d0a-9c4e-0a6f3f1d2c11";
        private const string FishId = "1c2d3e4f-5a6b-4c7d-8e9f-0a1b2c3d4e5f";

        /// <summary>
        /// Builds the XML of one old colour marker. IsReg is written as lower-case "true" or
        /// "false", the form XML booleans take.
        /// </summary>
        private static string OldMarker(string id, string color, string description, bool isReg)
        {
            return $"<ColorMarker><Id>{id}</Id><Color>{color}</Color><Description>{description}</Description><IsReg>{(isReg ? "true" : "false")}</IsReg></ColorMarker>";
        }

        private static string OldPlayerMarker(string nickname, string room, string marker)
        {
            // An old per-player marker file: the player's nickname and room, with a marker of its
            // own embedded.
            return $"<?xml version=\"1.0\"?><PlayerColorMarker><Player><Nickname>{nickname}</Nickname><Room>{room}</Room></Player>{marker}</PlayerColorMarker>";
        }

        private static void SaveOldFilterGroup(string path, int id, string name)
        {
            // Saves with the old protobuf model, so that the file has the old format that
            // FilterGroupsConverter reads. Filter 5, the colour and IsWeak are checked again after
            // the conversion.
            new SaveLoadObjectProto(ConvertFrom2_0Lib.Old.ProtobufOldModel.Model).SaveObject(path,
                new ConvertFrom2_0Lib.Old.FilterGroup {Id = id, Name = name, Abbreviation = "W", Color = "#FF808080", FilterId = 5, IsWeak = true});
        }

        private static void InWorkingFolder(Action<string> test)
        {
            // A new GUID folder under the temp path, so that leftovers from a failed run never
            // meet a new one.
            string root = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            string oldDir = Environment.CurrentDirectory;
            Environment.CurrentDirectory = Directory.CreateDirectory(root).FullName;
            try
            {
                // The protobuf metadata is loaded first; the saves and loads of today's types
                // below depend on it.
                ModelModule.LoadProtoMetadata();
                // These are the old folders the converters read from: Config/FilterGroups,
                // ColorMarkers, FilterGroup and Notes/PS.
                Directory.CreateDirectory(Path.Combine(root, "Config", "FilterGroups"));
                Directory.CreateDirectory(Path.Combine(root, "ColorMarkers"));
                Directory.CreateDirectory(Path.Combine(root, "FilterGroup"));
                Directory.CreateDirectory(Path.Combine(root, "Notes", "PS"));
                test(root);
            }
            finally
            {
                // The old working directory comes back before the delete, so that the folder is no
                // longer the current directory when it is removed.
                Environment.CurrentDirectory = oldDir;
                Directory.Delete(root, true);
            }
        }

        /// <summary>
        /// The colour-marker config, two players' markers (one the config already has under its
        /// id, one new), a filter group and a note become today's files, in MainConverter's order,
        /// and today's code reads them; the old files are gone.
        /// </summary>
        [Fact]
        public void Convert_OldFolder_BecomesTodaysFiles()
        {
            InWorkingFolder(root =>
            {
                string oldConfig = Path.Combine(root, "Config", "colorMarkers.cg");
                File.WriteAllText(oldConfig, "<?xml version=\"1.0\"?><ConfigColorMarkers><ColorMarkers>" + OldMarker(RegId, "#FFFF0000", "Reg", true) + "</ColorMarkers></ConfigColorMarkers>");
                string oldReg = Path.Combine(root, "ColorMarkers", "1.cm");
                File.WriteAllText(oldReg, OldPlayerMarker("Ann", "PokerStars", OldMarker(RegId, "#FF00FF00", "old text", false)));
                string oldFish = Path.Combine(root, "ColorMarkers", "2.cm");
                File.WriteAllText(oldFish, OldPlayerMarker("Bob/1", "Winamax", OldMarker(FishId, "#FF0000FF", "Fish", false)));
                string oldGroup = Path.Combine(root, "Config", "FilterGroups", "3.fgroup");
                SaveOldFilterGroup(oldGroup, 3, "Weak");
                string oldNote = Path.Combine(root, "Notes", "PS", "Ann.h2nnote");
                File.WriteAllText(oldNote, "<?xml version=\"1.0\"?><PlayerNotes><Player><Nickname>Ann</Nickname><Room>PokerStars</Room></Player>"
                    + "<Notes><Note><NoteGroupName>Preflop</NoteGroupName><NoteBoxData><DocumentsXaml>limps</DocumentsXaml></NoteBoxData></Note></Notes></PlayerNotes>");

                // The steps run in MainConverter's order: the config first, so that the player
                // markers can be matched against its markers by id, then markers, filter groups
                // and notes.
                Assert.NotNull(ConfigConverter.ConvertConfigColorMarkers());
                new ColorMarkersConverter().ConvertColorMarkers();
                new FilterGroupsConverter().ConvertFilterGroups();
                NotesConverter.ConvertAllNotes();

                // Every old file that was converted must be removed.
                Assert.False(File.Exists(oldConfig) || File.Exists(oldReg) || File.Exists(oldFish) || File.Exists(oldGroup) || File.Exists(oldNote));
                var config = new ConfigColorMarkers().Load();
                // The config keeps its own Reg marker and gains the fish marker taken from Bob's
                // file, in that order.
                Assert.Equal(new[] {Guid.Parse(RegId), Guid.Parse(FishId)}, config.ColorMarkers.ConvertAll(x => x.Id));
                var markers = new ColorMarkersProvider();
                // Ann's marker is looked up through the alias key built from her nickname and
                // room.
                var ann = markers.GetMarkerSetByUser("Ann".ToNicknameRoom(Rooms.PokerStars).ToPlayerAliasKey());
                // The config's marker wins over the player's old copy of it.
                Assert.Equal("#FFFF0000", ann.Color);
                Assert.Equal("Reg", ann.Description);
                Assert.True(ann.IsReg);
                // The nickname "Bob/1" has a slash in it, and the marker that was new to the
                // config is still found for it.
                Assert.Equal(Guid.Parse(FishId), markers.GetMarkerSetByUser("Bob/1".ToNicknameRoom(Rooms.Winamax).ToPlayerAliasKey()).Id);
                // The module is initialized so that GetEntity can load the converted filter group
                // by its id, 3.
                new ModelModule().Initialize();
                var group = 3.GetEntity<FilterGroup>();
                Assert.Equal(new object[] {3, "Weak", "W", "#FF808080", 5, true},
                    new object[] {group.Id, group.Name, group.Abbreviation, group.Color, group.FilterId, group.IsWeak});
                var notes = new PlayerNotesSaveLoad().LoadItem("Ann".ToNicknameRoom(Rooms.PokerStars));
                // The note's group and text come through; Assert.Single also requires that exactly
                // one note was made.
                Assert.Equal("limps", Assert.Single(notes.Notes).NoteBoxData.DocumentsXaml);
            });
        }

        /// <summary>
        /// A damaged old file is logged and stays; the good file beside it converts.
        /// </summary>
        [Fact]
        public void Convert_DamagedOldFile_IsLoggedAndSkipped()
        {
            InWorkingFolder(root =>
            {
                string damaged = Path.Combine(root, "Config", "FilterGroups", "1.fgroup");
                // Three 0xFF bytes cannot be read as an old filter group, so the converter must
                // fail on this file alone.
                File.WriteAllBytes(damaged, new byte[] {0xFF, 0xFF, 0xFF});
                string good = Path.Combine(root, "Config", "FilterGroups", "2.fgroup");
                SaveOldFilterGroup(good, 2, "Air");
                // The converter's Trace output is captured in a StringWriter. The listener is
                // removed in finally, so that it does not outlive the test.
                var log = new StringWriter();
                var listener = new TextWriterTraceListener(log);
                Trace.Listeners.Add(listener);
                try
                {
                    new FilterGroupsConverter().ConvertFilterGroups();
                }
                finally
                {
                    Trace.Listeners.Remove(listener);
                }

                // The log names the damaged file, which stays on disk. The good file is removed
                // and its group is saved under today's folder as 2.filtergroup.
                Assert.Contains("1.fgroup", log.ToString());
                Assert.True(File.Exists(damaged));
                Assert.False(File.Exists(good));
                Assert.Equal("Air", new SaveLoadObjectProto().LoadObject<FilterGroup>(Path.Combine(PathsProvider.GetAbsoluteDir<FilterGroup>(), "2.filtergroup")).Name);
            });
        }
    }
}
