using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.Common;
using ZenreVex.Hud;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    /// <summary>
    /// One hand: table, stakes, players and streets as read, and the figures Process adds.
    /// </summary>
    public partial class Hand
    {
        public long GameNumber;
        /// <summary>
        /// The hand's id in the database once stored; statistics keep it to find the hand again.
        /// </summary>
        public int IdInDatabase;
        public string TableName;
        public string TableTitle;
        public IntPtr TableHwnd;
        public int TableSize;
        public Rooms Room;
        /// <summary>
        /// The room whose hand-history format the hand was read from.
        /// </summary>
        public Rooms HhFormatRoom;
        public SideSoftware SideSoftware;
        public HhConverters? Converter;
        public string HHString;
        public DateTime DatePlayed;
        public Currencies Currency;
        public GameTypeOption GameTypeOption;
        public ParseResult ParseResult;
        public TournamentInfo TournamentInfo;

        public bool IsTourney;
        public bool IsCap;
        public bool IsZoom;
        public bool IsLimit;
        public bool IsPotLimit;
        public bool IsOmaha;
        public bool IsAnonimousTable;
        public bool HasRake;
        public bool HasHero;
        public bool IsDynamic;
        public bool IsPartial;
        public bool IsLive;
        public bool IsLiveUnverified;
        public bool IsProcessed;

        public bool IsTexasHoldem => !IsOmaha;
        public PokerGames PokerGame => IsOmaha ? PokerGames.Omaha : PokerGames.TexasHoldem;

        public double SBAmount;
        public double BBAmount;
        public double Ante;
        public double Straddle;
        public double CapAmount;
        /// <summary>
        /// The forced money in the pot before any action (antes, blinds, straddle).
        /// </summary>
        public double M;
        public double Chipsum;

        public bool HasStraddle => Straddle > 0;
        public bool HasAnte => Ante > 0;
        public double AnteInBb => Ante / BBAmount;
        /// <summary>
        /// The bet to call preflop: the straddle when there is one, else the big blind.
        /// </summary>
        public double PreflopBigBet => HasStraddle ? Straddle : BBAmount;
        public double BBAmountInRelevantCurrency => BBAmount.ToDollar(Currency, CurrenciesExtensions.LicenceYuanToUSDRatio);

        public List<PlayerInHand> Players = new List<PlayerInHand>();
        public string Heroname;
        private PlayerInHand _heroPlayer;

        /// <summary>
        /// The seated hero: the player set here, else the one named Heroname.
        /// </summary>
        public PlayerInHand HeroPlayer
        {
            get { return _heroPlayer ?? (HasHero ? FindPlayer(Heroname) : null); }
            set { _heroPlayer = value; }
        }

        public PlayerInHand HeroPlayerByConfig;
        public PlayerInHand HeroPlayerSitOuted;
        public string SmartHeroname => HeroPlayerByConfig?.Nickname ?? Heroname;
        public PlayerInHand PlayerOnBB;
        public PlayerInHand PlayerOnStraddle;
        public PlayerInHand FirstPlayerToAct;
        public List<PlayerInHand> FoldedPlayers = new List<PlayerInHand>();
        public Dictionary<string, bool> DicNickname_IsReg = new Dictionary<string, bool>();
        public Positions HeroPosition;
        public Positions HerosPositionInNextHand;
        public Positions? PositionOfFirstRaiser;
        public int ActivePlayersCount;
        public int PlayersLeftCount;
        public int EstimatedActivePlayersCountInNextHand;
        public int EstimatedPlayersCountInNextHand;
        public bool IsFishOnBb;
        public bool IsFishOnSb;
        public bool SomebodyPostedBbOutOfQueue;
        public bool HasKnownCards;

        public List<StreetData> StreetDatas = new List<StreetData>();
        /// <summary>
        /// The board, two characters a card, built street by street by Process.
        /// </summary>
        public string Board;
        public Streets LastStreet;
        public Streets LastStreetWithAction;
        public ActionInHand LastAction;
        public bool SomebodyDidVip;
        public bool IsInInitialState;
        public bool IsAutoAllinAfterBlinds;

        public bool HasShowDown;
        public double FinalPotSize;
        public double FinalPotSizeInBB;
        public double Rake;
        public bool HasAllinComparison;

        /// <summary>
        /// Drops the players sitting out; a hero sitting out is kept as HeroPlayerSitOuted.
        /// </summary>
        public void RemoveSitoutedPlayers()
        {
            PlayerInHand hero = Players.FirstOrDefault(x => x.IsSittingOut && HasHero && x.Nickname == Heroname);
            if (hero != null)
            {
                HeroPlayerSitOuted = hero;
            }

            Players.RemoveAll(x => x.IsSittingOut);
        }

        public PlayerInHand FindPlayer(string nickname)
        {
            return Players.FirstOrDefault(x => x.Nickname == nickname);
        }

        /// <summary>
        /// The player of the key in this hand: the single player at this room, or any account of
        /// the alias.
        /// </summary>
        public PlayerInHand FindPlayer(PlayerAliasKey playerAliasKey)
        {
            if (!playerAliasKey.IsAlias)
                return playerAliasKey.SinglePlayer.Room == Room ? FindPlayer(playerAliasKey.SinglePlayer.Nickname) : null;

            var accounts = playerAliasKey.AliasId.GetEntity<PlayerAlias>()?.Players;
            return accounts == null ? null : Players.FirstOrDefault(x => accounts.Contains(x.Nickname.ToNicknameRoom(Room)));
        }

        public PlayerInHand GetPlayer(int seatNmb)
        {
            return Players.FirstOrDefault(x => x.SeatNmb == seatNmb);
        }

        public PlayerInHand GetDealer()
        {
            return Players.FirstOrDefault(x => x.IsDealer);
        }

        public PlayerInHand GetSmallBlindPlayer()
        {
            return Players.FirstOrDefault(x => x.PostedSmallBlindFirst);
        }

        public PlayerInHand GetBigBlindPlayer()
        {
            return Players.FirstOrDefault(x => x.PostedBigBlindFirst);
        }

        public PlayerInHand GetStraddlePlayer()
        {
            return Players.FirstOrDefault(x => x.PostedStraddle);
        }

        /// <summary>
        /// The player who takes the button in the next hand: the first one after the dealer, in
        /// seat order, who still has chips.
        /// </summary>
        public PlayerInHand FindActualHero()
        {
            List<PlayerInHand> seats = Players.OrderBy(x => x.SeatNmb).ToList();
            int dealer = seats.FindIndex(x => x.IsDealer);
            for (int i = 1; i <= seats.Count; i++)
            {
                PlayerInHand p = seats[(dealer + i) % seats.Count];
                if (p.StacksizeOnHandsEnd >= 0.001)
                {
                    return p;
                }
            }

            return null;
        }

        /// <summary>
        /// Every action of the hand, street by street, in play order.
        /// </summary>
        public IEnumerable<ActionInHand> GetAllActions()
        {
            return StreetDatas.SelectMany(x => x.Actions);
        }

        public bool IsLastActionHerosFold()
        {
            return HasHero && LastAction != null && LastAction.Nickname == Heroname && LastAction.Type == ActionTypes.Fold;
        }

        public StreetData GetStreetData(Streets street)
        {
            return StreetDatas.FirstOrDefault(x => x.Street == street);
        }

        /// <summary>
        /// The chips the player must add to match the largest live bet, at most the stack left.
        /// </summary>
        public double GetCallAmount(string nickname, Dictionary<string, CurrentActionData> curDic)
        {
            CurrentActionData data = curDic[nickname];
            return Math.Max(0, Math.Min(curDic.Values.Max(x => x.BetAmount) - data.BetAmount, data.Stacksize)).RoundDeviation();
        }

        public double GetTotalBetInHand(PlayerInHand player)
        {
            return player.InvestmentInHand;
        }

        private static readonly int[] StackStrategiesInBb = {20, 40, 100, 200};

        /// <summary>
        /// The standard cash-game stack (20, 40, 100 or 200 big blinds) nearest to the stack.
        /// </summary>
        public double GetNearestStackStrategyStacksize(double stacksize)
        {
            return (StackStrategiesInBb.OrderBy(x => Math.Abs(stacksize - x * BBAmount)).First() * BBAmount).RoundDeviation();
        }

        public static ActionInHand TryGetLast(Dictionary<string, List<ActionInHand>> actionsByPlayer, string nickname)
        {
            List<ActionInHand> actions;
            return actionsByPlayer.TryGetValue(nickname, out actions) ? actions.LastOrDefault() : null;
        }

        /// <summary>
        /// The type of the next action, after this one, by another player who put money in
        /// voluntarily; null when there is none.
        /// </summary>
        public ActionTypes? GetNextVpipedVillainsActionTypeParam(ActionInHand action, List<ActionInHand> allActions)
        {
            return allActions.Skip(allActions.IndexOf(action) + 1)
                .FirstOrDefault(x => x.Nickname != action.Nickname && FindPlayer(x.Nickname)?.DidVpip == true)?.Type;
        }

        /// <summary>
        /// The player's all-in cards against the known cards of the others left, e.g. "AhKs vs QdQc".
        /// </summary>
        public string AllinEvComparison(PlayerInHand player)
        {
            if (!player.IsCardsKnown)
            {
                return null;
            }

            return Players.Where(x => x != player && !x.IsFolded && x.IsCardsKnown)
                .Aggregate(player.PocketCards.AbbreviationAhJs, (s, x) => s + " vs " + x.PocketCards.AbbreviationAhJs);
        }
    }
}
