/*
 * Pairs a player nickname with a list of integer filter entries; the constructor only stores both
 * values and does no checking or copying.
 */
using System;
using System.Collections.Generic;

namespace ZenreVex
{
    public class PlayersHitedFilters
    {
        public String Nickname;
        public List<Int32> HitedFilters;

        [System.Runtime.CompilerServices.MethodImpl(System.Runtime.CompilerServices.MethodImplOptions.NoInlining)]
        public PlayersHitedFilters(String nickname, List<Int32> hitedFilters)
        {
            HitedFilters = new List<int>();
            Nickname = nickname;
            // The field holds the caller's own list, so later changes to it show here, and a null
            // argument leaves the field null.
            HitedFilters = hitedFilters;
        }
    }
}
