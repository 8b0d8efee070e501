using Common;
using ZenreVex.Omaha;

namespace ZenreVex.Poker
{
    public static class PocketCardsExtensions
    {
        /// <summary>
        /// Hole cards from their text, two characters a card, spaces allowed: four cards are Omaha,
        /// two Hold'em. Null for empty or unreadable text.
        /// </summary>
        public static IPocketCards TryParsePocketCards(this string cards)
        {
            string text = cards?.RemoveSpaces();
            if (string.IsNullOrEmpty(text))
                return null;

            return text.Length == 8 ? (IPocketCards) PocketCardsOmaha.FromCardsString(text) : PocketCardsHoldem.TryParse(text);
        }
    }
}
