using System;
using System.Collections.Generic;
using System.Linq;
using JalriVo;
using ProtoBuf;

namespace CalsaLia.PokerMasterCore.Packets
{
    [ProtoContract]
    public class HandStateInfo
    {
        [ProtoMember(1)]
        public HandStates HandState;

        [ProtoMember(2)]
        public long FullGameNumber;

        [ProtoMember(3)]
        public TableInfo TableInfo;

        [ProtoMember(4)]
        public bool HasStraddle;

        /// <summary>
        /// Null in states that carry no street.
        /// </summary>
        [ProtoMember(5)]
        public Street? Street;

        /// <summary>
        /// Two characters per card, all the cards dealt so far.
        /// </summary>
        [ProtoMember(6)]
        public string Board;

        /// <summary>
        /// Every seat of the table in seat order, empty ones included.
        /// </summary>
        [ProtoMember(7)]
        public List<PMPlayerHandStateInfo> PlayerHandStateInfos = new List<PMPlayerHandStateInfo>();

        [ProtoMember(8)]
        public GameResultInfo StGameResultInfo;

        public IEnumerable<PMPlayerHandStateInfo> PlayerHandStateInfosNotEmpty => PlayerHandStateInfos.Where(x => !x.IsEmpty);

        public PMPlayerHandStateInfo FindHero(long uuid) => PlayerHandStateInfosNotEmpty.FirstOrDefault(x => x.IsHero(uuid));

        public PMPlayerHandStateInfo FindPlayer(string nickname) => PlayerHandStateInfosNotEmpty.FirstOrDefault(x => x.Nickname == nickname);

        /// <summary>
        /// A seat's number is its place in PlayerHandStateInfos, from 1. Once the hand is under way
        /// the stacks have lost the ante and the bet, which are added back to give the starting stacks.
        /// </summary>
        public StartHandLive ToStartHandLive(long uuid)
        {
            var startHand = new StartHandLive {
                Date = DateTime.Now,
                GameNumber = FullGameNumber,
                TableName = TableInfo.TableId.ToString(),
                TableSize = TableInfo.TableSize,
                IsOmaha = TableInfo.GameType.IsOmaha(),
                SBAmount = TableInfo.SmallBlind,
                BBAmount = TableInfo.BigBlind,
                Ante = TableInfo.Ante,
                Straddle = HasStraddle ? TableInfo.Straddle : 0
            };

            var stacksAreInitial = HandState == HandStates.Bet || HandState == HandStates.Begin || HandState == HandStates.WaitBegin;

            for (var i = 0; i < PlayerHandStateInfos.Count; i++)
            {
                var player = PlayerHandStateInfos[i];
                if (player.IsEmpty)
                    continue;

                startHand.Seats.Add(new PlayerSeatInfoLive {
                    SeatNmb = i + 1,
                    Nickname = player.Nickname,
                    Stacksize = player.LRemainStacks + (stacksAreInitial ? 0 : TableInfo.Ante + player.BetAmount),
                    IsDealer = player.IsDealer,
                    PostedSmallBlind = player.EGameRoles == UserGameRoles.ER_SB,
                    PostedBigBlind = player.EGameRoles == UserGameRoles.ER_BB,
                    PostedStraddle = player.EGameRoles == UserGameRoles.ER_Third,
                    IsHero = player.IsHero(uuid),
                    PocketCards = player.HasKnownCards ? player.PoketCards : null
                });
            }

            return startHand;
        }
    }
}
