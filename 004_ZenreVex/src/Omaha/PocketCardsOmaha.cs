/*
 * Holds four-card Omaha pocket cards with the cards sorted highest first by Card's own comparison
 * and a cached abbreviation string. Each static factory sorts its input into a new list before the
 * private constructor stores it, so Cards and ToString follow that sorted order rather than the
 * caller's order.
 */
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using Common;
using HandEvaluator;
using ZenreVex.Poker;

namespace ZenreVex.Omaha
{
    public class PocketCardsOmaha : IPocketCards
    {
        #region Properties
        public string AbbreviationAhJs
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }

        public List<Card> Cards
        {
            [MethodImpl(MethodImplOptions.NoInlining)]
            get;
            [MethodImpl(MethodImplOptions.NoInlining)]
            private set;
        }
        #endregion

        #region Constructors
        [MethodImpl(MethodImplOptions.NoInlining)]
        private PocketCardsOmaha(List<Card> cards)
        {
            // Built once here from the already sorted list, so ToString returns it without
            // recomputing.
            AbbreviationAhJs = cards.AggregateToStr(x => x.Abbreviation);
            Cards = cards;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PocketCardsOmaha FromCards(params Card[] cards)
        {
            // This is the only factory that checks the count. The list and string overloads pass
            // any number of cards through.
            if (cards.Length != 4)
            {
                throw new System.InvalidOperationException("Invalid pocket cards count for omaha");
            }

            return new PocketCardsOmaha(cards.OrderByDescending(x => x).ToList());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PocketCardsOmaha FromCards(List<Card> cards)
        {
            return new PocketCardsOmaha(cards.OrderByDescending(x => x).ToList());
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PocketCardsOmaha FromCardsString(string cardsString)
        {
            // Trimming and space removal happen before ReadCards sees the text.
            return new PocketCardsOmaha(cardsString.Trim().RemoveSpaces().ReadCards().OrderByDescending(x => x).ToList());
        }
        #endregion

        [MethodImpl(MethodImplOptions.NoInlining)]
        public override string ToString()
        {
	        return AbbreviationAhJs;
        }
    }
}
