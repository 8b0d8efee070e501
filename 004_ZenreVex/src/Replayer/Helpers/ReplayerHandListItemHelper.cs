/*
 * Turns parsed hands into replayer list items: pot size and showdown flag always come from the
 * hand, and the hero's DidVpip flag and winnings are added only when the named hero is found.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Replayer.Helpers
{
    public class ReplayerHandListItemHelper
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static IEnumerable<ReplayerHandListItem> Convert(IEnumerable<Hand> hands, string heroname)
        {
            // The result is lazy, so each hand is converted only when the sequence is enumerated,
            // and again on each enumeration.
            return hands.Select(x => Convert(x, heroname));
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static ReplayerHandListItem Convert(Hand hand, string heroname)
        {
            var res = new ReplayerHandListItem()
            {
                Hand = hand,
                FinalPot = hand.FinalPotSize,
                HasShowdown = hand.HasShowDown
            };

            var hp = hand.FindPlayer(heroname);
            // When hp is null, HeroDidVpip and HeroAmountWon keep their default values.
            if (hp != null)
            {
                res.HeroDidVpip = hp.DidVpip;
                // The hero's winnings are copied only for hands where DidVpip is true; otherwise
                // HeroAmountWon stays at its default even if the hero won something.
                if (hp.DidVpip)
                {
                    res.HeroAmountWon = hp.AmountWonInHand;
                }
            }
            return res;
        }
    }
}
