using System;
using Common;
using Microsoft.Practices.Prism.Events;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// Published when notes are saved, with those notes.
    /// </summary>
    public class PlayerNotesSaved : CompositePresentationEvent<PlayerNotes>
    {
    }

    /// <summary>
    /// The players' notes, cached once read.
    /// </summary>
    public class PlayerNotesProvider : KeyValueCache<NicknameRoom, PlayerNotes>
    {
        private readonly PlayerNotesSaveLoad _saveLoad = new PlayerNotesSaveLoad();

        /// <summary>
        /// Raised after notes are saved, with the alias id of the notes (0 for a single player).
        /// </summary>
        public event Action<int> PlayerNotesEdited;

        public override PlayerNotes LoadItem(NicknameRoom player)
        {
            return _saveLoad.LoadItem(player) ?? new PlayerNotes {Player = player};
        }

        public PlayerNotes GetNotes(NicknameRoom player)
        {
            return GetItem(player);
        }

        public void SaveNotes(PlayerNotes notes)
        {
            lock (CachedItems)
            {
                _saveLoad.SaveNotes(notes);
                CachedItems[notes.Player] = notes;
            }

            Workflow.EventAggregator.GetEvent<PlayerNotesSaved>().Publish(notes);
            PlayerNotesEdited?.Invoke(notes.AliasId);
        }
    }
}
