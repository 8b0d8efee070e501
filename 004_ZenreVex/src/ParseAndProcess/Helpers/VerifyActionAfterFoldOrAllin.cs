/*
 * Walks a hand's actions in order and rejects the hand if a player acts again after folding or
 * going all-in.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.ParseAndProcess.Entities;
using ZenreVex.Poker;
using static System.String;

namespace ZenreVex.ParseAndProcess.Helpers
{
    public class VerifyActionAfterFoldOrAllin : IVerifyHand
    {
        public void Verify(Hand hand)
        {
            HashSet<string> hashSet = new HashSet<string>();
            foreach (ActionInHand allAction in hand.GetAllActions())
            {
                // Checked before the action is recorded, so the fold or all-in itself passes and
                // only later actions by that nickname throw, with the hand attached.
                if (hashSet.Contains(allAction.Nickname))
                {
                    throw new InvalidHandDataException(
                        Format("Player \"{0}\" did {1} after fold", allAction.Nickname, allAction.Type), hand);
                }
                if (allAction.Type == ActionTypes.Fold || allAction.IsAllin)
                {
                    hashSet.Add(allAction.Nickname);
                }
            }
        }
    }
}
