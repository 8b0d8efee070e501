/*
 * Rebuilds every player's state by replaying a parsed hand. FromHand makes a frame for each player
 * who is not sitting out, takes antes and blinds off stacks, then applies each street's actions in
 * order. Lookups by seat or nickname return the first match or null.
 */
using Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ZenreVex.Live
{
    public class PlayerFramesSet
    {
        public List<PlayerFrame> PlayerFrames = new List<PlayerFrame>();

        public PlayerFrame FindPlayerFrame(int seatNmb) => PlayerFrames.FirstOrDefault(x => x.Player.SeatNmb == seatNmb);

        public PlayerFrame FindPlayerFrame(string nickname) => PlayerFrames.FirstOrDefault(x => x.Player.Nickname == nickname);

        public static PlayerFramesSet FromHand(Hand hand)
        {
            var playerFramesSet = new PlayerFramesSet();
            foreach (var playerInHand in hand.Players.Where(x => !x.IsSittingOut))
            {
                var playerFrame = new PlayerFrame
                {
                    Player = PlayerInfo.FromPlayerInHand(playerInHand),
                    PocketCards = playerInHand.IsHero ? playerInHand.PocketCards : null,
                    Stacksize = playerInHand.InitialStacksize
                };
                playerFramesSet.PlayerFrames.Add(playerFrame);

                if (hand.HasAnte)
                {
                    // The ante comes off the stack first, floored at zero, and never counts toward
                    // BetAmount.
                    playerFrame.Stacksize = Math.Max(0, playerFrame.Stacksize - hand.Ante);
                }
                // Each post is capped at the remaining stack; e.g. stack 100, ante 1 and big blind
                // 2 give stack 97 and BetAmount 2. A later post replaces BetAmount instead of
                // adding to it.
                if (playerInHand.PostedBigBlindFirst || playerInHand.PostedBigBlindOutOfQueue)
                {
                    var betAmount = Math.Min(hand.BBAmount, playerFrame.Stacksize);
                    playerFrame.BetAmount = betAmount;
                    playerFrame.Stacksize -= betAmount;
                }
                if (playerInHand.PostedSmallBlindFirst)
                {
                    var betAmount = Math.Min(hand.SBAmount, playerFrame.Stacksize);
                    playerFrame.BetAmount = betAmount;
                    playerFrame.Stacksize -= betAmount;
                }
                if (playerInHand.PostedSmallBlindOutOfQueue)
                {
                    // This post leaves the stack but never enters BetAmount.
                    playerFrame.Stacksize -= Math.Min(hand.SBAmount, playerFrame.Stacksize);
                }
                if (playerInHand.PostedStraddle)
                {
                    var betAmount = Math.Min(hand.Straddle, playerFrame.Stacksize);
                    playerFrame.BetAmount = betAmount;
                    playerFrame.Stacksize -= betAmount;
                }
                if (!hand.IsPartial)
                {
                    playerFrame.ReturnedBet = playerInHand.ReturnedBet;
                    playerFrame.PotWon = playerInHand.PotWonAtSd;
                    playerFrame.PocketCards = playerInHand.PocketCards;
                }
            }

            foreach (var streetData in hand.StreetDatas)
            {
                // Preflop keeps the posted blinds as the street's bets, while each later street
                // resets every bet to zero and clears the street action.
                if (streetData.Street != Streets.Preflop)
                {
                    playerFramesSet.PlayerFrames.ForEach(x =>
                        {
                            x.BetAmount = 0;
                            x.LastActionOnStreet = new LiveActionType(null, false);
                        }
                    );
                }
                foreach (var action in streetData.Actions)
                {
                    // Each action's nickname must match a frame, since FindPlayerFrame returns
                    // null otherwise.
                    var playerFrame = playerFramesSet.FindPlayerFrame(action.Nickname);
                    playerFrame.LastAction = new LiveActionType(action.Type, false);
                    playerFrame.LastActionOnStreet = new LiveActionType(action.Type, false);
                    // The invested amount moves from stack to bet; LastAction carries across
                    // streets while LastActionOnStreet was reset above.
                    playerFrame.Stacksize -= action.AmountInvestedByAction;
                    playerFrame.BetAmount += action.AmountInvestedByAction;
                }
            }

            return playerFramesSet;
        }

        public PlayerFramesSet Clone()
        {
            return new PlayerFramesSet
            {
                PlayerFrames = PlayerFrames.ToList(x => x.Clone())
            };
        }

        public void RemovePlayer(PlayerInfo player)
        {
            // Removes every frame that IsSame matches and leaves the list as it is when none
            // match.
            PlayerFrames.RemoveAll(x => x.Player.IsSame(player));
        }
    }
}
