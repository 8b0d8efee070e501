using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.Model
{
    [ProtoContract]
    public class Filter : MultiEntity
    {
        [ProtoMember(1)]
        public string Name { get; set; }

        [ProtoMember(2)]
        public Dictionary<HandOptionParameters, double> HandOptions { get; set; } = new Dictionary<HandOptionParameters, double>();

        [ProtoMember(3)]
        public bool IsAutoDescriptionHidden { get; set; }

        /// <summary>
        /// The preflop diagram also takes the hands that were only opportunities.
        /// </summary>
        [ProtoMember(4)]
        public bool BuildSecondDiagram { get; set; }

        /// <summary>
        /// The hand-strength groups the postflop diagram splits the hands into, by game.
        /// </summary>
        [ProtoMember(5)]
        public List<int> PostflopGroupsIdsHoldem { get; set; } = new List<int>();

        [ProtoMember(6)]
        public List<int> PostflopGroupsIdsOmaha { get; set; } = new List<int>();

        public List<int> GetPostflopGroupsIdsHoldem()
        {
            return PostflopGroupsIdsHoldem;
        }

        public List<int> GetPostflopGroupsIdsOmaha()
        {
            return PostflopGroupsIdsOmaha;
        }

        /// <summary>
        /// The streets that set a condition; a street not listed sets none.
        /// </summary>
        [ProtoMember(7)]
        public List<StreetFilterOptions> Streets { get; set; } = new List<StreetFilterOptions>();

        /// <summary>
        /// One street's conditions are enough, rather than all of them.
        /// </summary>
        [ProtoMember(8)]
        public bool IsStreetsOR { get; set; }

        [ProtoMember(9)]
        public BetSizingFilter BetSizing { get; set; } = new BetSizingFilter();

        [ProtoMember(10)]
        public HandStrengthFilter HandStregth { get; set; } = new HandStrengthFilter();

        /// <summary>
        /// The hole cards of the player, as cells of the 13x13 hand chart (row * 13 + column);
        /// empty: any cards.
        /// </summary>
        [ProtoMember(11)]
        public List<int> PreflopRange { get; set; } = new List<int>();

        /// <summary>
        /// The 3.2.1.177 update has widened its all-seats actions to the straddle.
        /// </summary>
        [ProtoMember(12)]
        public bool IsUpdatedIn3_2_1_177 { get; set; }

        /// <summary>
        /// Null when the filter sets nothing on this street.
        /// </summary>
        public StreetFilterOptions GetStreetOptions(Streets street)
        {
            return Streets.FirstOrDefault(x => x.Street == street);
        }

        public StreetFilterOptions GetOrCreateStreetOptions(Streets street)
        {
            var options = GetStreetOptions(street);
            if (options == null)
            {
                options = new StreetFilterOptions { Street = street };
                Streets.Add(options);
            }
            return options;
        }

        /// <summary>
        /// Every action of every row on the street.
        /// </summary>
        public IEnumerable<ActionInFilter> GetAllActions(Streets street)
        {
            return GetStreetOptions(street)?.ActionRows.SelectMany(x => x.Actions) ?? Enumerable.Empty<ActionInFilter>();
        }

        /// <summary>
        /// Every action of every street.
        /// </summary>
        public IEnumerable<ActionInFilter> GetAllActions()
        {
            return Streets.SelectMany(x => x.ActionRows).SelectMany(x => x.Actions);
        }

        /// <summary>
        /// Per row, from the first street on, the first action that matches; null for a row
        /// without one.
        /// </summary>
        public IEnumerable<ActionInFilter> GetFirstActions(System.Func<ActionInFilter, bool> predicate)
        {
            return Streets.OrderBy(x => x.Street).SelectMany(x => x.ActionRows).Select(x => x.Actions.FirstOrDefault(predicate));
        }

        public bool IsHandOptionsDefault()
        {
            return HandOptions.Count == 0;
        }

        /// <summary>
        /// The filter asks about the board: a street's board, hand strength or postflop groups.
        /// </summary>
        public bool DependsOnBoard()
        {
            return Streets.Any(x => x.StreetDetails != null && !x.StreetDetails.IsDefault())
                || !HandStregth.IsDefault()
                || PostflopGroupsIdsHoldem.Count > 0 || PostflopGroupsIdsOmaha.Count > 0;
        }

        /// <summary>
        /// The filter asks about the player's hole cards: a preflop range or hand strength.
        /// </summary>
        public bool DependsOnHoleCardsPs()
        {
            return PreflopRange.Count > 0 || !HandStregth.IsDefault();
        }
    }

    /// <summary>
    /// The conditions of a filter on one street: rows of actions and the street's details.
    /// </summary>
    [ProtoContract]
    public class StreetFilterOptions
    {
        [ProtoMember(1, IsRequired = true)]
        public Streets Street { get; set; }

        [ProtoMember(2)]
        public List<ActionInFilterRow> ActionRows { get; set; } = new List<ActionInFilterRow>();

        [ProtoMember(3)]
        public StreetDetails StreetDetails { get; set; } = new StreetDetails();

        public bool IsDefault()
        {
            return ActionRows.All(x => x.Actions.Count == 0) && (StreetDetails == null || StreetDetails.IsDefault());
        }
    }

    [ProtoContract]
    public class BetSizingFilter
    {
        [ProtoMember(1)]
        public List<BetSizingOption> BetSizingOptions { get; set; } = new List<BetSizingOption>();
    }

    [ProtoContract]
    public class HandStrengthFilter
    {
        [ProtoMember(1)]
        public HandStrengthCard Card { get; set; } = new HandStrengthCard();

        public bool IsDefault()
        {
            return Card == null || Card.IsEmpty;
        }
    }
}
