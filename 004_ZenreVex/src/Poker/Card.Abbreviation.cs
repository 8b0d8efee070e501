namespace ZenreVex.Poker
{
    public partial class Card
    {
        /// <summary>
        /// A card from its two-character text, e.g. "Ah"; the text must be valid (see TryParse).
        /// </summary>
        public Card(string abbreviation)
            : this(abbreviation[0].ToCardRank(), abbreviation[1].ToCardSuitOrNull().Value, abbreviation[0], abbreviation[1])
        {
        }

        public Card(int rank, Suits suit, char rankChar, char suitChar)
        {
            Rank = rank;
            Suit = suit;
            Mask = PokerHandEvaluator.GetHoldemHandCardNum(rank, suit);
            Abbreviation = new string(new[] { rankChar, suitChar });
            RankAbbreviation = rankChar.ToString();
        }

        /// <summary>
        /// Gives a card made from rank and suit alone (UnfilledCard) the text it lacks.
        /// </summary>
        public void RiskyFixCard()
        {
            if (RankAbbreviation == null)
                RankAbbreviation = CardExtentions.RankLetters[Rank - 2].ToString();
            if (Abbreviation == null)
                Abbreviation = ToShortStr();
        }

        /// <summary>
        /// Rank and suit letters, e.g. "Ah".
        /// </summary>
        public string ToShortStr()
        {
            return RankAbbreviation + Suit.ToAbbreviation();
        }
    }
}
