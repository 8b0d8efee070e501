/*
 * Extension helpers over sequences of Card: suit and rank tests, rank lists, string forms, a
 * Hold'em bit mask built from PokerHandEvaluator, and prefixes of a card sequence. Each method
 * stands alone and reads only the cards it is given.
 */
using Common;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;

namespace ZenreVex.Poker
{
	public static class CardsExtensions
	{
		/// <summary>
		/// Counts cards per suit and is true when some suit's count equals nmb exactly. For five
		/// hearts and nmb 4 the result is false, and nmb 0 is true whenever one of the four suits
		/// is missing.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static bool ContainsSuitNmb(this IEnumerable<Card> en, int nmb)
		{
			int hearts = 0;
			int clubs = 0;
			int diamonds = 0;
			int spades = 0;
			foreach (Card c in en)
			{
				if (c.Suit == Suits.Spades)
				{
					spades++;
				}
				else if (c.Suit == Suits.Hearts)
				{
					hearts++;
				}
				else if (c.Suit == Suits.Clubs)
				{
					clubs++;
				}
				else if (c.Suit == Suits.Diamonds)
				{
					diamonds++;
				}
			}
			return (hearts == nmb || clubs == nmb || diamonds == nmb || spades == nmb);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static string GetSuitStr(this IEnumerable<Card> cards)
		{
			return cards.SortAndAggregateToStr(card => card.Suit.ToAbbreviation());
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static bool IsPair(this List<Card> listCards)
		{
			// Only a list of exactly two cards can be a pair.
			if (listCards.Count != 2)
			{
				return false;
			}
			return listCards[0].Rank == listCards[1].Rank;
		}

		/// <summary>
		/// Compares only the first two cards, so the list needs at least two and any later cards
		/// are ignored.
		/// </summary>
		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static bool IsSuit(this List<Card> listCards)
		{
			return listCards[0].Suit == listCards[1].Suit;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static bool AllCardsDifferent(this IEnumerable<Card> cards)
		{
			var listCards = cards.ToList();
			// Uniqueness is judged by rank alone. An empty sequence gives 0 == 0 and returns true.
			return listCards.Select(card => card.Rank).Distinct().Count() == listCards.Count;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static bool ContainsCardNumber(this IEnumerable<Card> cards, int nmb)
		{
			return cards.FirstOrDefault(c => c.Rank == nmb) != null;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static IEnumerable<Card> SelectDistictCards(this IEnumerable<Card> cards)
		{
			var list = cards.ToList();
			// Keeps the first card seen for each rank, in order of first appearance; ranks 9, 9, 5
			// give the first nine and the five.
			return list.Select(c=>c.Rank).Distinct().Select(n=>list.First(c=>c.Rank==n));
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static IEnumerable<int> GetCardValuesSorted(this IEnumerable<Card> cards)
		{
			return cards.OrderByDescending(card => card.Rank).Select(card => card.Rank);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static ulong ToHoldemHandCardsMask(this IEnumerable<Card> cards)
		{
			// ORs each card's mask into one value, so a repeated card adds nothing. A null
			// sequence yields 0.
			return cards?.Aggregate<Card, ulong>(0, (current, c) => current | PokerHandEvaluator.ToHoldemHandCardMask(c)) ?? 0;
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static string ToCardsString(this IEnumerable<Card> cards)
		{
			return cards.AggregateToStr(x => x.Abbreviation);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static IEnumerable<Card> FlopCards(this IEnumerable<Card> cards)
		{
			// Takes the first three cards in sequence order, or fewer if fewer exist.
			return cards.Take(3);
		}

		[MethodImpl(MethodImplOptions.AggressiveInlining)]
		public static IEnumerable<Card> TurnCards(this IEnumerable<Card> cards)
		{
			return cards.Take(4);
		}
	}
}
