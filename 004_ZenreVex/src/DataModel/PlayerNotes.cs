using System.Linq;
using System.Collections.Generic;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// The user's notes on one player, or on an alias when AliasId is set.
    /// </summary>
    [ProtoContract]
    public class PlayerNotes
    {
        [ProtoMember(1)]
        public NicknameRoom Player;

        [ProtoMember(2)]
        public int AliasId;

        [ProtoMember(3)]
        public List<Note> Notes = new List<Note>();

        public bool IsAliasNotes => AliasId != 0;

        /// <summary>
        /// The filters some note was written under (0: none).
        /// </summary>
        public HashSet<int> GetFilterIdsWithNotes()
        {
            return new HashSet<int>(Notes.Where(x => x.FilterId != 0).Select(x => x.FilterId));
        }

        public bool IsEmpty()
        {
            return Notes.Count == 0;
        }

        public void AddNotes(IEnumerable<Note> notes)
        {
            Notes.AddRange(notes);
        }
    }

    /// <summary>
    /// A group that notes are filed under.
    /// </summary>
    [ProtoContract]
    public class NoteGroup
    {
        [ProtoMember(1)]
        public System.Guid Id;

        [ProtoMember(2)]
        public string Name;
    }
}
