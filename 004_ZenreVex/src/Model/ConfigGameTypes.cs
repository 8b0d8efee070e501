using System;
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;

namespace ZenreVex.Model
{
    /// <summary>
    /// The game types that hands are counted under, and their options.
    /// </summary>
    [ProtoContract]
    public class ConfigGameTypes : global::Common.SingleFileObject<ConfigGameTypes>
    {
        public static ConfigGameTypes I => _instance ?? (_instance = new ConfigGameTypes().Default().Load());
        private static ConfigGameTypes _instance;

        [ProtoMember(1)]
        public List<GameTypeOption> GameTypes = new List<GameTypeOption>();

        /// <summary>
        /// The game types last chosen in a HUD menu, the latest first.
        /// </summary>
        [ProtoMember(2)]
        public System.Collections.ObjectModel.ObservableCollection<GameTypeOption> PreviousGameTypesInHud = new System.Collections.ObjectModel.ObservableCollection<GameTypeOption>();

        /// <summary>
        /// Set once a profile has been chosen for a game type from a HUD menu.
        /// </summary>
        [ProtoMember(3)]
        public bool RequiresProfilesDialog;

        /// <summary>
        /// The program's own game types: hold'em and Omaha, cash and tournaments, of any stakes
        /// and table size.
        /// </summary>
        public ConfigGameTypes Default()
        {
            GameTypes = new List<GameTypeOption>();
            foreach (var isOmaha in new[] { false, true })
            foreach (var isTourney in new[] { false, true })
            {
                GameTypes.Add(new GameTypeOption
                {
                    Id = GameTypes.Count + 1,
                    GameType = new Poker.GameType
                    {
                        IsHoldem = !isOmaha,
                        IsOmaha = isOmaha,
                        IsCash = !isTourney,
                        IsTourney = isTourney,
                        PlayersInHandRange = Range.ZeroToInf,
                        TableSizeRange = Range.ZeroToInf,
                        BBAmountRange = Range.ZeroToInf,
                        AnteRange = Range.ZeroToInf
                    }
                });
            }
            return this;
        }

        /// <summary>
        /// Null when no option has this id.
        /// </summary>
        public GameTypeOption FindGameType(int id)
        {
            return GameTypes.FirstOrDefault(x => x.Id == id);
        }

        public GameTypeOption GetGameTypeOrThrow(int id)
        {
            return FindGameType(id) ?? throw new InvalidOperationException($"No game type {id}");
        }

        /// <summary>
        /// The options right under this one (GameType.IsSubtypeOf), without those that sit under
        /// another of its subtypes; an option of the same game type is not under it.
        /// </summary>
        public IEnumerable<GameTypeOption> GetSubtypes(GameTypeOption option)
        {
            var under = GameTypes.Where(x => x != option && x.GameType != null && option.GameType != null && x.GameType.IsSubtypeOf(option.GameType)
                                             && !option.GameType.IsSubtypeOf(x.GameType)).ToList();
            return under.Where(x => !under.Any(y => y != x && x.GameType.IsSubtypeOf(y.GameType) && !y.GameType.IsSubtypeOf(x.GameType)));
        }
    }
}
