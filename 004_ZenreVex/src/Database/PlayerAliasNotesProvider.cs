/*
 * Routes notes reads and saves either to alias storage or to single-player storage. Reads choose
 * by the key's IsAlias flag, and saves by the notes' IsAliasNotes flag. Both providers are fetched
 * once in the static constructor and shared by all calls.
 */
using Common;
using ZenreVex.DataModel;
using ZenreVex.Model;

namespace ZenreVex.Database
{
    public class PlayerAliasNotesProvider
    {
        static AliasNotesProvider AliasProvider;
        static PlayerNotesProvider PlayerProvider;

        static PlayerAliasNotesProvider()
        {
            AliasProvider = Workflow.Get<AliasNotesProvider>();
            PlayerProvider = Workflow.Get<PlayerNotesProvider>();
        }

        public static PlayerNotes GetNotes(PlayerAliasKey key)
        {
            if (key.IsAlias)
            {
                return AliasProvider.GetItem(key.AliasId);
            }
            else
            {
                return PlayerProvider.GetNotes(key.SinglePlayer);
            }
        }
        
        public static void SaveNotes(PlayerNotes playerNotes)
        {
            // Alias notes go through AliasNotesProvider, which refuses an AliasId of 0 and
            // publishes PlayerNotesSaved after writing.
            if (playerNotes.IsAliasNotes)
            {
                AliasProvider.SaveNotes(playerNotes);
            }
            else
            {
                PlayerProvider.SaveNotes(playerNotes);
            }
        }
    }
}
