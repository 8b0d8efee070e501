/*
 * Loads and saves one player's notes as one protobuf file, and PlayerNotesProvider uses it as the
 * file-backed loader behind its cache.
 */
using System.IO;
using Common;
using ZenreVex.DataModel;
using ZenreVex.Poker;

namespace ZenreVex.Database
{
    /// <summary>
    /// A player's notes, one protobuf file a player in PlayerNotes' folder.
    /// </summary>
    public class PlayerNotesSaveLoad : IItemLoader<NicknameRoom, PlayerNotes>
    {
        public PlayerNotes LoadItem(NicknameRoom player)
        {
            // PlayerNotesProvider turns a null result into empty notes for the player.
            return new SaveLoadObjectProto().TryLoadObject<PlayerNotes>(GetPath(player));
        }

        public void SaveNotes(PlayerNotes notes)
        {
            new SaveLoadObjectProto().SaveObject(GetPath(notes.Player), notes);
        }

        public string GetPath(NicknameRoom player)
        {
            // The file name is the nickname with characters not allowed in file names replaced, a
            // comma, the room's abbreviation and the notes extension, so one nickname and room
            // always give the same file.
            return Path.Combine(PathsProvider.GetAbsoluteDir<PlayerNotes>(),
                player.Nickname.ReplaceRestrictedCharsInFileName() + "," + player.Room.ToAbbreviation() + PathsProvider.GetExtension<PlayerNotes>());
        }
    }
}
