/*
 * Holds a two-card Hold'em starting hand, stored as the higher-ranked card followed by the lower
 * one. From that pair it derives a four-character label, a grouped label such as "AJo", and a cell
 * in a 13 by 13 preflop grid. Every construction path goes through UpdateCards, which sets all
 * derived properties together.
 */
using System;
using System.Collections.Generic;
using static ZenreVex.Poker.CardExtentions;

namespace ZenreVex.Poker
{
    public partial class PocketCardsHoldem : IEquatable<string>, IPocketCards
    {
        // Hand used in hand evaluator string representation
        public string AbbreviationAJo { get; private set; }
        public string AbbreviationAhJs { get; private set; }

        public Card HighCard { get; private set; }
        public Card LowCard { get; private set; }

        public List<Card> Cards { get; private set; }

        public static PocketCardsHoldem TryParse(string abbreviationAhJs)
        {
            // Returns null for null input or for any length but four; for example, "AhJs" splits
            // into "Ah" and "Js".
            if(abbreviationAhJs == null || abbreviationAhJs.Length != 4)
                return null;

            var fCard = Card.TryParse(abbreviationAhJs.Substring(0, 2));
            var sCard = Card.TryParse(abbreviationAhJs.Substring(2, 2));
            if (fCard == null || sCard == null)
                return null;

            return new PocketCardsHoldem(new List<Card> { fCard, sCard });
        }

        public PocketCardsHoldem(List<Card> listCards)
        {
            if (listCards == null)
                throw new ArgumentException("listCards is null");

            if (listCards.Count != 2)
                throw new ArgumentException(string.Format("Invalid amount of cards in listCards. Expected 2 but was \"{0}\"",
                    listCards.Count));

            UpdateCards(listCards[0], listCards[1]);
        }

        /// <summary>
        /// Any null card makes this return null, but a count other than two still reaches the
        /// constructor and throws.
        /// </summary>
        public static PocketCardsHoldem FromCards(params Card[] cards)
        {
            var listCards = new List<Card>();
            foreach (var card in cards)
            {
                if (card == null)
                    return null;

                listCards.Add(card);
            }

            return new PocketCardsHoldem(listCards);
        }

        private void UpdateCards(Card firstCard, Card secondCard)
        {
            // When the ranks are equal, the first card becomes HighCard and the second becomes
            // LowCard.
            HighCard = firstCard.Rank >= secondCard.Rank ? firstCard : secondCard;
            LowCard = (firstCard.Rank >= secondCard.Rank) ? secondCard : firstCard;
            AbbreviationAhJs = HighCard.Abbreviation + LowCard.Abbreviation;

            // Pairs get no suffix ("TT"), suited hands get "s" and offsuit hands get "o", as in
            // "AJo".
            if (HighCard.Rank == LowCard.Rank)
                AbbreviationAJo = HighCard.RankAbbreviation + LowCard.RankAbbreviation;
            else
            {
                if (HighCard.Suit == LowCard.Suit)
                    AbbreviationAJo = HighCard.RankAbbreviation + LowCard.RankAbbreviation + "s";
                else
                    AbbreviationAJo = HighCard.RankAbbreviation + LowCard.RankAbbreviation + "o";
            }

            Cards = new List<Card> { HighCard, LowCard };
        }

        public bool IsSuit() { return HighCard.Suit == LowCard.Suit; }

        public bool IsPair() { return HighCard.Rank == LowCard.Rank; }

        /// <summary>
        /// Index 0 stands for the ace. Suited hands use the high card as row and the low card as
        /// column, offsuit hands use the reverse, and pairs land on the diagonal. For example, AKs
        /// gives 13*0+1 = 1, AKo gives 13*1+0 = 13, and 22 gives 13*12+12 = 168.
        /// </summary>
        public int GetPreflopCellNmb()
        {
            if (IsSuit())
                if (IsPair())
                {
                    int rank = 14 - HighCard.Rank;

                    return 13 * rank + rank;
                }
                else
                    return 13 * (14 - HighCard.Rank) + 14 - LowCard.Rank;
            else
                return 13 * (14 - LowCard.Rank) + 14 - HighCard.Rank;
        }

        public bool Equals(string other)
        {
            // Accepts either card order, so both "AhJs" and "JsAh" match.
            return AbbreviationAhJs == other || (LowCard.Abbreviation + HighCard.Abbreviation) == other;
        }

        public override string ToString()
        {
            return AbbreviationAhJs;
        }
    }
}
