using System.Collections.Generic;

namespace ZenreVex.Poker
{
    /// <summary>
    /// Helpers for card text: a rank letter ("23456789TJQKA", upper case) followed by a suit letter
    /// ("h", "s", "c", "d", lower case), e.g. "Ah", "Td".
    /// </summary>
    public static class CardExtentions
    {
        internal const string RankLetters = "23456789TJQKA";

        public static bool IsCardRank(this char c)
        {
            return c.ToCardRank() != 0;
        }

        public static bool IsCardSuit(this char c)
        {
            return c.ToCardSuitOrNull().HasValue;
        }

        /// <summary>
        /// Rank 2..14 (the ace is 14), or 0 when the character is not a rank letter.
        /// </summary>
        public static int ToCardRank(this char c)
        {
            int index = RankLetters.IndexOf(c);
            return index < 0 ? 0 : index + 2;
        }

        public static Suits? ToCardSuitOrNull(this char c)
        {
            switch (c)
            {
                case 'h':
                    return Suits.Hearts;
                case 's':
                    return Suits.Spades;
                case 'c':
                    return Suits.Clubs;
                case 'd':
                    return Suits.Diamonds;
                default:
                    return null;
            }
        }

        public static int ToRank(this Suits suit)
        {
            return (int)suit;
        }

        public static string ToAbbreviation(this Suits suit)
        {
            switch (suit)
            {
                case Suits.Hearts:
                    return "h";
                case Suits.Spades:
                    return "s";
                case Suits.Clubs:
                    return "c";
                default:
                    return "d";
            }
        }

        /// <summary>
        /// Reads cards written one after another, two characters each, e.g. "AhKd7c".
        /// </summary>
        public static List<Card> ReadCards(this string cards)
        {
            var result = new List<Card>();
            for (int i = 0; i + 1 < cards.Length; i += 2)
                result.Add(new Card(cards.Substring(i, 2)));
            return result;
        }
    }
}
