/*
 * Draws random cards either as Card values or as bit masks. In a mask a card is one of the low 52
 * bits of a ulong. GetRandomCardsMasks draws cards one at a time and adds each to its dead mask,
 * so a batch has no repeats. GenerateRandomCardsMasks yields such batches lazily. All methods
 * share one Random instance.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace ZenreVex.Poker
{
    public class RandomCardsHelper
    {
        #region Fields
        private Random Rand = new Random();
        #endregion Fields

        [MethodImpl(MethodImplOptions.NoInlining)]
        public Poker.Card RandomUnfilledCard()
        {
            // tmpRand is 1 to 52, giving value 2 to 14 and suit 0 to 3. For example, 1 gives value
            // 3 in suit 0, 13 gives value 2 in suit 0, and 14 gives value 3 in suit 1.
            int tmpRand = Rand.Next(1, 53);
            int value = (tmpRand % 13) + 2;
            Poker.Suits suit = (Poker.Suits)((tmpRand - 1) / 13);

            return Poker.Card.UnfilledCard(value, suit);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public IEnumerable<ulong[]> GenerateRandomCardsMasks(ulong deadCards, int cardsCount, int countToGenerate)
        {
            // Each batch starts from the same deadCards because the argument is copied, so
            // different batches can share cards.
            for (int i = 0; i < countToGenerate; i++)
                yield return GetRandomCardsMasks(deadCards, cardsCount);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ulong[] GetRandomCardsMasks(ulong deadCard, int count)
        {
            ulong[] result = new ulong[count];
            for (int i = 0; i < result.Length; i++)
            {
                result[i] = GetRandomCardMask(deadCard);
                // Adding the drawn bit to the local dead mask keeps later draws in this batch from
                // repeating it.
                deadCard |= result[i];
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ulong GetRandomCardMask(ulong deadCards)
        {
            ulong result;
            // For a ulong this test only catches zero. The retry loop ends only if at least one of
            // the low 52 bits is clear in deadCards.
            if (deadCards <= 0)
                result = (ulong)1 << Rand.Next(0, 52);
            else
            {
                do
                {
                    result = (ulong)1 << Rand.Next(0, 52);
                } while ((result & deadCards) > 0);
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public ulong GetRandomCardMask()
        {
            // Ignores any dead cards, so the result may collide with cards already in use.
            ulong result = (ulong)1 << Rand.Next(0, 52);
            return result;
        }
    }
}
