/*
 * Builds Hands from live records. FromStartHandLive copies table, stakes and seats from a start
 * record and leaves the hand unprocessed. FromHandStateLive converts a later state and processes
 * it. Both call FillLivePostedAmounts only after players, Ante and blinds are set, because it
 * derives amounts from them.
 */
using System;
using System.Linq;
using Common;
using JalriVo;
using ZenreVex.Database;
using ZenreVex.Live;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    public partial class Hand
    {
        /// <summary>
        /// A live hand as its start record gives it: table, stakes and seats, no streets yet. Live
        /// hands come from the PokerMaster client.
        /// </summary>
        public static Hand FromStartHandLive(StartHandLive startHandLive)
        {
            // Marked live and dynamic; StreetDatas stays empty here.
            var hand = new Hand
            {
                Room = Rooms.PokerMaster,
                HhFormatRoom = Rooms.PokerMaster,
                Currency = Currencies.Yuan,
                GameNumber = startHandLive.GameNumber,
                TableName = startHandLive.TableName,
                TableSize = startHandLive.TableSize,
                DatePlayed = startHandLive.Date,
                IsOmaha = startHandLive.IsOmaha,
                SBAmount = startHandLive.SBAmount,
                BBAmount = startHandLive.BBAmount,
                Ante = startHandLive.Ante,
                Straddle = startHandLive.Straddle,
                IsLive = true,
                IsDynamic = true
            };

            foreach (var seat in startHandLive.Seats)
            {
                hand.Players.Add(new PlayerInHand(hand)
                {
                    Nickname = seat.Nickname,
                    SeatNmb = seat.SeatNmb,
                    InitialStacksize = seat.Stacksize,
                    IsDealer = seat.IsDealer,
                    IsHero = seat.IsHero,
                    PostedBigBlindFirst = seat.PostedBigBlind,
                    PostedSmallBlindFirst = seat.PostedSmallBlind,
                    PostedBigBlindOutOfQueue = seat.PostedBigBlindOutOfQueue,
                    PostedSmallBlindOutOfQueue = seat.PostedSmallBlindOutOfQueue,
                    PostedStraddle = seat.PostedStraddle,
                    PocketCards = seat.PocketCards.TryParsePocketCards()
                });
            }

            // The first seat flagged IsHero; with none, HasHero is false and Heroname null.
            var hero = hand.Players.FirstOrDefault(x => x.IsHero);
            hand.HasHero = hero != null;
            hand.Heroname = hero?.Nickname;
            hand.FillLivePostedAmounts();
            hand.GameTypeOption = GameTypeHelper.GetGameTypeOption(hand) ?? GameTypeOption.Unrecognized;
            return hand;
        }

        /// <summary>
        /// The hand that a live hand state has reached, processed.
        /// </summary>
        public static Hand FromHandStateLive(HandStateLive handState)
        {
            var hand = handState.ToHandUnprocessed();
            hand.FillLivePostedAmounts();
            // The registered IRegHelper when Workflow has one, else RegHelper_EveryoneFish.
            return hand.Process(Workflow.Get<IRegHelper>() ?? new RegHelper_EveryoneFish());
        }

        /// <summary>
        /// Live records tell who posted, not how much: the ante, then the blinds, each at most what
        /// is left of the stack.
        /// </summary>
        private void FillLivePostedAmounts()
        {
            foreach (var player in Players)
            {
                // For Ante 1, BB 2 and a stack of 2.5: ante 1, then 1.5 left, so the big blind
                // posted is 1.5.
                player.PostedAnteAmount = Math.Min(Ante, player.InitialStacksize);
                var stackAfterAnte = player.InitialStacksize - player.PostedAnteAmount;
                // Both blinds are capped by the stack after the ante, not after each other.
                player.PostedBigBlindAmount = player.PostedBigBlindFirst ? Math.Min(BBAmount, stackAfterAnte) : 0;
                player.PostedSmallBlindAmount = player.PostedSmallBlindFirst ? Math.Min(SBAmount, stackAfterAnte) : 0;
            }
        }
    }
}
