using System;
using System.Collections.Generic;
using System.Linq;
using ZenreVex.Hud;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    public partial class Hand
    {
        /// <summary>
        /// The side-software messages the hand was built from, the last of them first.
        /// </summary>
        public DynamicMessagesSequence DynamicMessage;

        /// <summary>
        /// The kind of game the hand is (stakes, limit, table size...), read afresh each time.
        /// </summary>
        public GameTypeInHand GameType => GameTypeInHand.FromHand(this);

        /// <summary>
        /// A side-software hand as far as its messages go: the seats of the StartHand, then each
        /// Action on the street of the last Deal before it. Unprocessed.
        /// </summary>
        public static Hand FromDynamicMessages(StartHandMessageData startHand, IEnumerable<IDynamicMessageData> messages, Rooms room, SideSoftware sideSoftware)
        {
            var hand = new Hand
            {
                Room = room,
                HhFormatRoom = room,
                SideSoftware = sideSoftware,
                GameNumber = startHand.GameNumber,
                TableHwnd = startHand.TableHwnd,
                TableSize = startHand.TableSize,
                DatePlayed = DateTime.Now,
                SBAmount = startHand.SBAmount,
                BBAmount = startHand.BBAmount,
                Ante = startHand.Ante,
                Heroname = startHand.Heroname,
                IsDynamic = true
            };

            foreach (var player in startHand.Players)
            {
                hand.Players.Add(new PlayerInHand(hand)
                {
                    Nickname = player.Nickname,
                    SeatNmb = player.SeatNmb,
                    Position = player.Position,
                    InitialStacksize = player.InitialStacksize,
                    IsSittingOut = player.IsSittingOut,
                    PostedBigBlindFirst = player.Position == Positions.BB,
                    PostedSmallBlindFirst = player.Position == Positions.SB,
                    IsDealer = player.Position == (startHand.Players.Count(x => !x.IsSittingOut) == 2 ? Positions.SB : Positions.BTN)
                });
            }

            var street = new StreetData { Street = Streets.Preflop };
            hand.StreetDatas.Add(street);
            foreach (var message in messages)
            {
                if (message is DealMessageData deal)
                {
                    street = new StreetData { Street = deal.Street, StreetBoardCards = deal.NewBoardCards };
                    hand.StreetDatas.Add(street);
                }
                else if (message is ActionMessageData action)
                {
                    street.Actions.Add(new ActionInHand { Nickname = action.Nickname, Type = action.ActionType, Amount = action.BetAmount, Street = street.Street });
                }
            }

            hand.HasHero = hand.Heroname != null && hand.FindPlayer(hand.Heroname) != null;
            hand.FillLivePostedAmounts();
            hand.GameTypeOption = GameTypeHelper.GetGameTypeOption(hand) ?? GameTypeOption.Unrecognized;
            return hand;
        }
    }
}
