using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ZenreVex.Game;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataView
{
    /// <summary>
    /// What the hand plot shows of an action: one player's action, or folds in a row.
    /// </summary>
    [ProtoContract]
    [ProtoInclude(10, typeof(SingleActionHandPlotInfo))]
    [ProtoInclude(11, typeof(MultipleFoldsActionHandPlotInfo))]
    public interface IActionHandPlotInfo
    {
    }

    [ProtoContract]
    public class SingleActionHandPlotInfo : IActionHandPlotInfo
    {
        [ProtoMember(1)] public string Nickname;
        [ProtoMember(2)] public ActionTypes Type;
        [ProtoMember(3)] public double Amount;
        [ProtoMember(4)] public bool IsAllin;

        public static SingleActionHandPlotInfo FromActionInHand(ActionInHand action)
        {
            return new SingleActionHandPlotInfo { Nickname = action.Nickname, Type = action.Type, Amount = action.Amount, IsAllin = action.IsAllin };
        }
    }

    [ProtoContract]
    public class MultipleFoldsActionHandPlotInfo : IActionHandPlotInfo
    {
        [ProtoMember(1)] public int FoldsCount;
        [ProtoMember(2)] public List<SingleActionHandPlotInfo> FoldActions;
    }

    /// <summary>
    /// How the plot shows amounts and players.
    /// </summary>
    public class HandPlotOptions
    {
        public bool AmountsInBigBlinds;
        public bool ShowStats;
        public bool ShowBetSizings;
        public bool HideNicknames;

        /// <summary>
        /// The nickname shown highlighted; null for the hero.
        /// </summary>
        public string HighlightedPlayer;
    }

    /// <summary>
    /// A player at the table as the plot's header shows him.
    /// </summary>
    public class PlayerHandPlotInfo
    {
        public string Nickname;
        public Positions Position;
        public bool IsHero;
        public double Stacksize;
        public double StacksizeInBb;
        public double Vpip;
        public double Pfr;
    }

    /// <summary>
    /// A player's result in the showdown block.
    /// </summary>
    public class PlayerResultHandPlotInfo
    {
        public string Nickname;
        public string PocketCards;
        public PokerHands? HandValue;
        public bool IsWinner;
        public double AmountWon;

        public bool HasKnownCards => !string.IsNullOrEmpty(PocketCards);
    }

    public class ShowdownHandPlotInfo
    {
        public bool HasShowdown;
        public List<PlayerResultHandPlotInfo> PlayerResults = new List<PlayerResultHandPlotInfo>();
    }

    /// <summary>
    /// A processed hand as the hand plot shows it: header, streets and results.
    /// </summary>
    public class HandPlotInfo
    {
        public string HandHistory;
        public System.DateTime DatePlayed;
        public Rooms Room;
        public Currencies Currency;
        public GameTypeInHand GameType;
        public string GameTypeString;
        public List<PlayerHandPlotInfo> Players = new List<PlayerHandPlotInfo>();
        public List<StreetHandPlotInfo> Streets = new List<StreetHandPlotInfo>();
        public ShowdownHandPlotInfo Showdown = new ShowdownHandPlotInfo();
        public RunItTwiceHandPlotInfo RunItTwice;
        public string HerosCards;

        public int PlayersCount => Players.Count;

        public PlayerHandPlotInfo GetPlayer(string nickname)
        {
            return Players.FirstOrDefault(x => x.Nickname == nickname);
        }

        public string GetHerosCards()
        {
            return HerosCards;
        }

        public static HandPlotInfo FromHand(Hand hand)
        {
            var info = new HandPlotInfo
            {
                HandHistory = hand.HHString,
                DatePlayed = hand.DatePlayed,
                Room = hand.Room,
                Currency = hand.Currency,
                GameType = GameTypeInHand.FromHand(hand),
                GameTypeString = (hand.IsOmaha ? "Omaha " : "Hold'em ") + (hand.IsLimit ? "Limit" : hand.IsPotLimit ? "Pot Limit" : "No Limit"),
                HerosCards = hand.HeroPlayer?.PocketCards?.ToString(),
                Streets = hand.StreetDatas.Where(x => x.Actions.Count > 0 || x.Street == Poker.Streets.Preflop).Select(StreetHandPlotInfo.FromStreetData).ToList()
            };

            var baseStats = global::Common.Workflow.Get<Database.PlayersBaseStatsRepository>();
            foreach (PlayerInHand player in hand.Players)
            {
                Database.BaseStats stats = baseStats?.Get(player.Nickname, hand.Room);
                info.Players.Add(new PlayerHandPlotInfo
                {
                    Nickname = player.Nickname,
                    Position = player.Position,
                    IsHero = player.IsHero,
                    Stacksize = player.InitialStacksize,
                    StacksizeInBb = player.InitialStacksizeInBB,
                    Vpip = stats?.Vpip ?? 0,
                    Pfr = stats?.Pfr ?? 0
                });

                if (!player.FoldedBeforeShowdown || player.IsWinner)
                {
                    info.Showdown.PlayerResults.Add(new PlayerResultHandPlotInfo
                    {
                        Nickname = player.Nickname,
                        PocketCards = player.WentToSd ? player.PocketCards?.ToString() : null,
                        HandValue = player.WentToSd && player.PocketCardsHoldem != null && !string.IsNullOrEmpty(hand.Board)
                            ? HandEvaluator.HandMaskEvaluator.GetHandType(player.PocketCardsHoldem.Cards.Concat(new Board(hand.Board).Cards).ToHoldemHandCardsMask())
                            : (PokerHands?)null,
                        IsWinner = player.IsWinner,
                        AmountWon = player.AmountWonInHand
                    });
                }
            }

            info.Showdown.HasShowdown = hand.HasShowDown;
            return info;
        }
    }
}
