/*
 * Checks that notes kept for a single player and notes kept for an alias of several players go to
 * separate files. It also checks that reading an alias's notes folds in the notes of its players,
 * and that the alias store refuses notes without an alias id. The alias store and both note
 * providers are registered in Workflow before the static PlayerAliasNotesProvider is used.
 */
using System;
using System.IO;
using System.Linq;
using Xunit;
using ZenreVex.Database;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace CalsaLia.Tests
{
    public class NotesTests
    {
        [Fact]
        public void NotesOfAPlayerAndOfAnAliasAreSavedAndReadBackAndAliasIdZeroIsRefused()
        {
            // A Guid suffix gives the nickname, and so its notes file, a name no other run uses.
            var ann = ("Ann" + Guid.NewGuid().ToString("N")).ToNicknameRoom(Rooms.WinningPokerNetwork);
            // Random.Next excludes its upper bound, so the id lies in 100000..int.MaxValue-1 and
            // is never zero.
            var aliasId = new Random().Next(100000, int.MaxValue);
            var aliases = new Repository<PlayerAlias>();
            aliases.ListObjects.Add(new PlayerAlias {Id = aliasId, Players = {ann, "Ben".ToNicknameRoom(Rooms.WinningPokerNetwork)}});
            global::Common.Workflow.RegisterInstance(aliases);
            global::Common.Workflow.RegisterInstance(new PlayerNotesProvider());
            global::Common.Workflow.RegisterInstance(new AliasNotesProvider());
            var playerNote = new Note {Id = Guid.NewGuid()};
            var aliasNote = new Note {Id = Guid.NewGuid()};
            // Paths are taken before the try so the finally block can delete both files even when
            // a save fails.
            var playerFile = new PlayerNotesSaveLoad().GetPath(ann);
            var aliasFile = new AliasNotesSaveLoad().GetPath(aliasId);
            try
            {
                PlayerAliasNotesProvider.SaveNotes(new PlayerNotes {Player = ann, Notes = {playerNote}});
                // Reading by alias key returns the alias's notes with ann's note already in them,
                // which is why the alias file later holds both ids in that order.
                var notes = PlayerAliasNotesProvider.GetNotes(new PlayerAliasKey {AliasId = aliasId});
                notes.Notes.Add(aliasNote);
                PlayerAliasNotesProvider.SaveNotes(notes);

                Assert.Equal(new[] {playerNote.Id}, new PlayerNotesSaveLoad().LoadItem(ann).Notes.Select(x => x.Id));
                var aliasNotes = new AliasNotesSaveLoad().LoadItem(aliasId);
                Assert.Equal(aliasId, aliasNotes.AliasId);
                Assert.Equal(new[] {playerNote.Id, aliasNote.Id}, aliasNotes.Notes.Select(x => x.Id));
                // A PlayerNotes with no AliasId set leaves it at zero, which the alias provider
                // refuses.
                Assert.Throws<InvalidOperationException>(() => new AliasNotesProvider().SaveNotes(new PlayerNotes {Notes = {aliasNote}}));
            }
            finally
            {
                File.Delete(playerFile);
                File.Delete(aliasFile);
            }
        }
    }
}
