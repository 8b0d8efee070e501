/*
 * Serializable note macro holding its text, a default note group string and an integer group id.
 */
using System;

namespace CalsaLia.Statistics.UserOptions
{
    /* 
     * Макрос для заметок.
     * 
     */
    [Serializable]
    public class NoteMacro
    {
        public string Text;
        public string DefaultNoteGroup;
        public int MacroGroupId;
    }
}
