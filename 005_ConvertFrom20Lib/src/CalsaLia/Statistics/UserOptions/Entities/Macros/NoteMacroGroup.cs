/*
 * Serializable note macro group made of a Guid identifier and a name.
 */
using System;

namespace CalsaLia.Statistics.UserOptions.Entities.Macros
{
    /* 
     * Группа макросов для заметок.
     * 
     */
    [Serializable]
    public class NoteMacroGroup
    {
        public Guid Id;
        public string Name;
    }
}
