/*
 * Represents one playing card as a rank, a suit and an evaluator bit mask. It can be built as a
 * suitless placeholder, as a card carrying a mask, or by parsing two-character text such as "Ac".
 * Equality and hashing use only Rank and Suit, and ordering sorts by rank and then by suit order.
 */
using System;
using Common;

namespace ZenreVex.Poker
{
    public partial class Card : IEquatable<Card>, IComparable<Card>
    {
        public int Rank { get; private set; }
        public Suits Suit { get; private set; }
        public ulong Mask { get; private set; }

        // Hand used in hand evaluator string representation
        public string Abbreviation { get; private set; }
        public string RankAbbreviation { get; private set; }

        private Card() { }

        /// <summary>
        /// Builds a placeholder with only a rank: Suit keeps its default and Mask stays 0, and the
        /// abbreviation gets a "blind" suffix, so rank 14 gives "14blind", which IsBlind detects.
        /// </summary>
        public static Card Suitless(int rank)
        {
            return new Card()
            {
                Rank = rank,
                Abbreviation = rank + "blind"
            };
        }

        /// <summary>
        /// Sets rank, suit and the evaluator mask from PokerHandEvaluator, but leaves Abbreviation
        /// and RankAbbreviation null.
        /// </summary>
        public static Card UnfilledCard(int rank, Suits suit)
        {
            return new Card()
            {
                Rank = rank,
                Suit = suit,
                Mask = PokerHandEvaluator.GetHoldemHandCardNum(rank, suit)
            };
        }

        #region Equals and HashCode

        public bool Equals(Card other)
        {
            if (ReferenceEquals(null, other))
                return false;
            if (ReferenceEquals(this, other))
                return true;
            // Mask and Abbreviation are ignored, so any two suitless cards of the same rank are
            // equal.
            return Rank == other.Rank && Suit == other.Suit;
        }

        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
                return false;
            if (ReferenceEquals(this, obj))
                return true;
            if (obj.GetType() != GetType())
                return false;
            return Equals((Card)obj);
        }

        public override int GetHashCode()
        {
            unchecked
            {
                // Uses the same two fields that Equals compares, so equal cards hash alike;
                // unchecked lets the multiplication wrap instead of throwing.
                return (Rank * 397) ^ (int)Suit;
            }
        }

        #endregion

        public bool IsBlind()
        {
            // A two-character abbreviation fails this test, while a Suitless abbreviation always
            // has at least six characters.
            return Abbreviation.Length > 3;
        }

        // Parse cards from abbreviation strings like this "Ac", "Ts", "3d", "9h"

        public static Card TryParse(string str)
        {
            if (str.Length != 2)
                return null;

            if (!str[0].IsCardRank())
                return null;

            if (!str[1].IsCardSuit())
                return null;

            return new Card(str);
        }

        public override string ToString()
        {
            return Abbreviation;
        }

        public static bool TryParse(char firstChar, char secondChar, out Card card)
        {
            int rank;
            Suits? suit;
            // ToCardRank reports an invalid rank as 0 and ToCardSuitOrNull reports an invalid suit
            // as null; either one leaves card null and returns false.
            if ((rank = firstChar.ToCardRank()) == 0
                || !((suit = secondChar.ToCardSuitOrNull()).HasValue))
            {
                card = null;
                return false;
            }

            card = new Card(rank, suit.Value, firstChar, secondChar);
            return true;
        }

        public static bool TryParse(string str, out Card card)
        {
            if (str.Length != 2)
            {
                card = null;
                return false;
            }

            // These literal sets make this overload case-sensitive: "As" passes, but "AS" or "as"
            // is rejected.
            const string suits = "shdc";
            const string ranks = "AKQJT98765432";
            if (!ranks.Contains(str[0].ToString()))
            {
                card = null;
                return false;
            }
            if (!suits.Contains(str[1].ToString()))
            {
                card = null;
                return false;
            }

            card = new Card(str);
            return true;
        }

        public int CompareTo(Card other)
        {
            if (ReferenceEquals(this, other))
                return 0;

            // A non-null card sorts after null.
            if (ReferenceEquals(null, other))
                return 1;

            var comparisonResult = Rank.CompareTo(other.Rank);
            // Rank decides first, and only equal ranks fall back to comparing suits by their
            // ToRank order.
            return comparisonResult == 0 ? Suit.ToRank().CompareTo(other.Suit.ToRank()) : comparisonResult;
        }
    }
}
