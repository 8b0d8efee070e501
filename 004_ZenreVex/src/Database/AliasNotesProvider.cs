/*
 * Supplies notes for a player alias from a cache keyed by alias id. A saved alias notes file is
 * used first; otherwise the notes of each player in the alias are merged. GetItem loads under the
 * cache lock and caches only non-empty results, so an alias with no notes is rebuilt on every
 * request. SaveNotes writes the file and publishes PlayerNotesSaved but leaves the cached entry as
 * it is.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.DataModel;
using ZenreVex.Model;
using ZenreVex.Poker;
using System;
using ZenreVex.DataView;

namespace ZenreVex.Database
{
    public class AliasNotesProvider : KeyValueCache<int, PlayerNotes>
    {
        private readonly PlayerNotesProvider NotesProvider = Workflow.Get<PlayerNotesProvider>();
        private readonly AliasNotesSaveLoad SaveLoad = new AliasNotesSaveLoad();

        public override PlayerNotes LoadItem(int aliasId)
        {
            PlayerAlias alias = aliasId.GetEntityOrThrow<PlayerAlias>();

            // A saved alias file wins over merging the players' notes, so once saved, later edits
            // to a player's own notes no longer show here until the file changes.
            PlayerNotes aliasNotes = SaveLoad.LoadItem(aliasId);

            if (aliasNotes != null)
            {
                return aliasNotes;
            }

            return LoadFromPlayerNotes(alias);
        }

        public PlayerNotes LoadFromPlayerNotes(PlayerAlias alias)
        {
            // The merged result carries the alias id, so saving it later goes to that alias's
            // file.
            PlayerNotes notes = new PlayerNotes { AliasId = alias.Id };

            foreach (NicknameRoom player in alias.Players)
            {
                PlayerNotes playerNotes = NotesProvider.GetNotes(player);
                // Players with no notes or only empty notes add nothing and are skipped.
                if (playerNotes == null || playerNotes.IsEmpty())
                {
                    continue;
                }

                notes.AddNotes(playerNotes.Notes);
            }

            return notes;
        }

        public override PlayerNotes GetItem(int key)
        {
            PlayerNotes result;

            lock (CachedItems)
            {
                if (!CachedItems.TryGetValue(key, out result))
                {
                    result = LoadItem(key);

                    // Null or empty results are returned without being cached, so the next call
                    // loads again from file and players.
                    if(result == null || result.IsEmpty())
                    {
                        return result;
                    }

                    CachedItems.Add(key, result);
                }
            }

            return result;
        }

        public void SaveNotes(PlayerNotes notes)
        {            
            lock (CachedItems)
            {
                // The file path is built from the alias id, so id 0 is refused before anything is
                // written.
                if (notes.AliasId == 0)
                {
                    throw new InvalidOperationException("Can't save alias notes with aliasId = 0");
                }

                SaveLoad.SaveNotes(notes.AliasId, notes);

                Workflow.EventAggregator.GetEvent<PlayerNotesSaved>().Publish(notes);
            }
        }

        void RemoveFromAliasCache(PlayerAlias a)
        {
            RemoveFromCache(a.Id);
        }
        void RemoveAliasNotes(PlayerAlias a)
        {
            RemoveFromCache(a.Id);
        }
    }
}
