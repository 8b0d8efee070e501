using System.Collections.Generic;

namespace ZenreVex.Poker
{
    /// <summary>
    /// A player's hole cards, Hold'em or Omaha.
    /// </summary>
    public interface IPocketCards
    {
        string AbbreviationAhJs { get; }

        List<Card> Cards { get; }
    }
}
