/*
 * Serializable container holding a list of note macros alongside a list of macro groups, so both
 * can be stored together.
 */
using System;
using System.Collections.Generic;
using CalsaLia.Statistics.UserOptions.Entities.Macros;

namespace CalsaLia.Statistics.UserOptions
{
    /* 
     * Макросы для заметок.
     * 
     */

    [Serializable]
    public class ConfigNoteMacros
    {
        public List<NoteMacro> Macros;
        public List<NoteMacroGroup> MacroGroups;
    }
}
