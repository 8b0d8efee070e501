/*
 * Turns a PokerMaster game-room state packet into the tracker's hand and player records.
 * ExtractHandInfo reads table settings and the hero from the packet's hand state.
 * ExtractInitialPlayerFrame builds one seat's frame by calling ExtractInitialPlayerInfo for the
 * player and ExtractLiveActionType for the last action. The same packet is passed alongside each
 * seat so that hero matching and stack rebuilding can read its Uuid and hand state.
 */
using CalsaLia.PokerMasterCore.Packets;
using ZenreVex.Live;
using ZenreVex.Poker;
using System;
using System.Runtime.CompilerServices;

namespace ZenreVex.PokerMaster
{
    public static class PokerMasterExtensions
    {
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static HandInfo ExtractHandInfo(this SCGameRoomStateChange scState)
        {
            var handState = scState.HandStateInfo;
            // StartDate comes from the local clock at extraction, not from the packet. Straddle is
            // twice the big blind when the hand has one, so a big blind of 2 gives 4; otherwise it
            // is 0.
            var newHand = new HandInfo
            {
                Room = Rooms.PokerMaster,
                Ante = handState.TableInfo.Ante,
                BBAmount = handState.TableInfo.BigBlind,
                SBAmount = handState.TableInfo.SmallBlind,
                Currency = Currencies.Yuan,
                StartDate = DateTime.Now,
                GameNumber = handState.FullGameNumber,
                IsOmaha = handState.TableInfo.GameType.IsOmaha(),
                IsTourney = handState.TableInfo.GameType.IsTourney(),
                TableSize = handState.TableInfo.TableSize,
                TableName = handState.TableInfo.TableId.ToString(),
                Straddle = handState.HasStraddle ? handState.TableInfo.BigBlind * 2 : 0
            };

            // The hero is matched by the packet's Uuid. With no match, HasHero and Heroname keep
            // their defaults.
            var heroPlayerState = handState.FindHero(scState.Uuid);
            if (heroPlayerState == null)
                return newHand;

            newHand.HasHero = true;
            newHand.Heroname = heroPlayerState.Nickname;
            return newHand;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PlayerFrame ExtractInitialPlayerFrame(this PMPlayerHandStateInfo scState, 
            SCGameRoomStateChange SCGameRoomStateChange)
        {
            // LastAction and LastActionOnStreet both come from the seat's current game state.
            // Stacksize is the remaining stack, not the rebuilt initial one.
            return new PlayerFrame
            {
                Player = scState.ExtractInitialPlayerInfo(SCGameRoomStateChange),
                BetAmount = scState.BetAmount,
                LastAction = scState.ExtractLiveActionType(),
                LastActionOnStreet = scState.ExtractLiveActionType(),
                Stacksize = scState.LRemainStacks
            };
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static LiveActionType ExtractLiveActionType(this PMPlayerHandStateInfo scPlayerState)
        {
            LiveActionType actionType;
            // The five betting states map through ToAction, and a null result becomes a
            // LiveActionType built with null. Invalid, leave and join states are built with null
            // explicitly. Any other state yields default(LiveActionType), which is not necessarily
            // the same as one built with null.
            switch (scPlayerState.GameState)
            {
                case UserGameStates.Check:
                case UserGameStates.Bet:
                case UserGameStates.Call:
                case UserGameStates.AllIn:
                case UserGameStates.Fold:
                    var action = scPlayerState.GameState.ToAction();
                    actionType = new LiveActionType(action != null ? action.Value.ToActionTypes() : (ActionTypes?) null);
                    break;
                case UserGameStates.invalid:
                case UserGameStates.Leave:
                case UserGameStates.JoinPublic:
                case UserGameStates.JoinSpecial:
                    actionType = new LiveActionType(null);
                    break;
                default:
                    actionType = default(LiveActionType);
                    break;
            }
            return actionType;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PlayerInfo ExtractInitialPlayerInfo(this PMPlayerHandStateInfo scState, 
            SCGameRoomStateChange SCGameRoomStateChange)
        {
            var player = new PlayerInfo
            {
                InitialStacksize = scState.LRemainStacks,
                IsDealer = scState.IsDealer,
                Nickname = $"{scState.UserInfo.SShowID}",
                IsHero = scState.IsHero(SCGameRoomStateChange.Uuid),
                PostedBigBlind = scState.EGameRoles == UserGameRoles.ER_BB,
                PostedSmallBlind = scState.EGameRoles == UserGameRoles.ER_SB,
                PostedStraddle = scState.EGameRoles == UserGameRoles.ER_Third,
            };

            // Outside the Bet, Begin and WaitBegin states, the ante and the current bet are added
            // back to the remaining stack. For example, remaining 95 with ante 1 and bet 4 gives
            // 100.
            switch (SCGameRoomStateChange.HandStateInfo.HandState)
            {
                case HandStates.Bet:
                case HandStates.Begin:
                case HandStates.WaitBegin:
                    break;
                default:
                    player.InitialStacksize += SCGameRoomStateChange.HandStateInfo.TableInfo.Ante +
                                                  scState.BetAmount;
                    break;
            }

            return player;
        }
    }
}
