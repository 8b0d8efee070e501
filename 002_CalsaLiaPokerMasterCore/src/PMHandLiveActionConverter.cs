/*
 * Turns the sequence of room state-change packets for one poker hand into live hand actions.
 * Convert runs a fresh converter over a list of packets in order and concatenates what each packet
 * yields. A GameStart packet must come first: it builds the dynamic hand state whose initial
 * snapshot the later handlers read and update, and it fixes the Uuid that Verify checks. Wait and
 * ante packets then fill in seats, dealer and blinds on that snapshot. Result and show-card
 * packets produce the summary, the shown cards and the hand end, and they share a flag so a
 * show-card packet adds no second summary after a result packet.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using JalriVo;
using JalriVo.LiveActions;
using CalsaLia.PokerMasterCore.Packets;
using CalsaLia.PokerMasterCore.Services;

namespace CalsaLia.PokerMasterCore
{
    public partial class PMHandLiveActionConverter
        : IHandLiveActionConveter<SCGameRoomStateChange>
    {
        /// <summary>
        /// Optional source of the hero's name. When it is null, HandleGameStart marks no seat as
        /// hero.
        /// </summary>
        readonly PokerMasterSessionService _sessionService;

        /// <summary>
        /// Stays null until HandleGameStart has run, and the wait and ante handlers check it to
        /// enforce that order.
        /// </summary>
        public StartHandLive InitialState {
            [MethodImpl (MethodImplOptions.NoInlining)]
            get { return _handState?.InitialState; }
        }

        readonly List<SCGameRoomStateChange> _processedMessages;

        /// <summary>
        /// Holds the initial snapshot, and the result and show-card handlers use it to map a
        /// player's nickname to a seat number.
        /// </summary>
        LiveDynamicHandState _handState;

        /// <summary>
        /// Set by HandleResult and read by HandleShownCards, so the pot summary is not produced
        /// twice for one hand.
        /// </summary>
        public bool _gameStateResultHandled;

        /// <summary>
        /// Zero means the hand's Uuid is not known yet. The first GameStart or GameWait packet
        /// fills it in.
        /// </summary>
        public long Uuid;

        readonly object _syncRoot = new object();

        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Verify (SCGameRoomStateChange stateChange) {
            // While Uuid is still zero, any packet with a nonzero Uuid fails this check.
            if (stateChange.Uuid != Uuid) throw new InvalidOperationException($"Uuid of received stateChanged \"{stateChange.Uuid}\" is not equal to initial Uuid = {Uuid}");
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        public static List<ILiveAction> Convert (
            List<SCGameRoomStateChange> stateChanges,
            PokerMasterSessionService sessionService
        ) {
            // A new converter per call, so no hand state carries over between calls to Convert.
            var converter = new PMHandLiveActionConverter(sessionService);

            var res = new List<ILiveAction>();

            // Each packet's actions are appended in packet order, so the result is one flat list
            // of actions.
            foreach (var stateChange in stateChanges) res.AddRange(converter.HandleStateChange(stateChange));

            return res;
        }

        /// <summary>
        /// The reference comparison keeps an entry from matching itself. For example, with entries
        /// (SShowID S, Uuid 0) and (S, Uuid 7), only the first is removed.
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)]
        void removePlayerInitialInfo (SCGameRoomStateChange stateChagne) {
            // Removes entries with a zero user Uuid only when another entry with the same SShowID
            // has a nonzero Uuid; an entry with Uuid 0 and no such twin stays.
            stateChagne
                .HandStateInfo
                .PlayerHandStateInfos
                .RemoveAll(
                    playerState =>
                        playerState.UserInfo.Uuid == 0
                        &&
                            stateChagne
                                .HandStateInfo
                                .PlayerHandStateInfos
                                .Any(x =>
                                    x != playerState
                                    && x.UserInfo.SShowID == playerState.UserInfo.SShowID
                                    && x.UserInfo.Uuid != 0
                                )
                );
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        public List<SCGameRoomStateChange> GetProcessedMessages() {
            return _processedMessages;
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        public StartHandLive HandleGameStart (SCGameRoomStateChange stateChange) {
            if (stateChange == null)
                throw new ArgumentNullException(nameof(stateChange));

            // Only the GameStart state is accepted here, and only once per converter.
            if (stateChange.HandStateInfo.HandState != HandStates.ROOM_GAME_STATE_GameStart)
                throw new InvalidOperationException($"HandGameStart can't handle {stateChange.HandStateInfo.HandState}");

            if (InitialState != null) {
                throw new InvalidOperationException("Initial hand state has been already handled.");
            }

            // A Uuid that is already set is kept, even if this packet carries a different one.
            if (Uuid == 0) {
                Uuid = stateChange.Uuid;
            }

            // The initial snapshot is built from the full player list of this first packet.
            _handState = new LiveDynamicHandState(stateChange.HandStateInfo.ToStartHandLive(stateChange.Uuid));

            // The hero lookup is skipped quietly if there is no session service, no name for this
            // Uuid, or no seat with that name.
            if (_sessionService != null) {
                var heroName = _sessionService.FindHeroname(stateChange.Uuid);
                if (heroName != null) {
                    var heroSeat = _handState.InitialState.FindPlayer(heroName);
                    if (heroSeat != null) {
                        heroSeat.IsHero = true;
                    }
                }
            }

            return _handState.InitialState;
        }

        /// <summary>
        /// This is an iterator, so the argument, state and Uuid checks run only when the caller
        /// starts enumerating.
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)]
        IEnumerable<ILiveAction> HandleGameWait (SCGameRoomStateChange stateChange) {
            if (stateChange == null)
                throw new ArgumentNullException(nameof(stateChange));

            if (stateChange.HandStateInfo.HandState != HandStates.ROOM_GAME_STATE_GameWait)
                throw new InvalidOperationException($"HandleGameWait can't handle {stateChange.HandStateInfo.HandState}");

            if (Uuid == 0) {
                Uuid = stateChange.Uuid;
            }

            // Brings the snapshot's seats in line with this packet before blinds are read, so the
            // roles below are looked up on current seats.
            removeSittingOutPlayers(stateChange);

            // The snapshot is yielded only when this packet completes every role. Roles found in
            // an incomplete packet stay marked on it anyway.
            if (!InitialState.IsDealerAndBlindsDetermined && presantSittingPlayersAndBlinds(stateChange, InitialState))
                yield return InitialState;
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        public IEnumerable<ILiveAction> HandleAnte (SCGameRoomStateChange stateChange) {
            if (stateChange == null)
                throw new ArgumentNullException(nameof(stateChange));

            if (InitialState is null)
                throw new InvalidOperationException("Can't handle GameWaiting until GameStarted was handled.");

            // Unlike HandleGameWait, this does not check the hand state and does not resync seats
            // before reading roles.
            if (!InitialState.IsDealerAndBlindsDetermined && presantSittingPlayersAndBlinds(stateChange, InitialState))
                yield return InitialState;
        }

        /// <summary>
        /// Returns true only if dealer, big blind, small blind and, when the hand has a straddle,
        /// the straddle poster are all found. Each role found is marked on the snapshot even when
        /// another is missing.
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)]
        static bool presantSittingPlayersAndBlinds (SCGameRoomStateChange stateChagne, StartHandLive initialStateLive) {
            var res = true;

            var dealerInfo = stateChagne.HandStateInfo.PlayerHandStateInfos.FirstOrDefault(x => x.IsDealer);
            if (dealerInfo is null) res = false;
            else {
                initialStateLive.GetPlayer(dealerInfo.Nickname).IsDealer = true;
            }

            var bbPlayer = stateChagne.FindBigBlindPlayer();
            if (bbPlayer != null) {
                initialStateLive.GetPlayer(bbPlayer.Nickname).PostedBigBlind = true;
            } else res = false;

            var sbPlayer = stateChagne.FindSmallBlindPlayer();
            if (sbPlayer != null) {
                initialStateLive.GetPlayer(sbPlayer.Nickname).PostedSmallBlind = true;
            } else res = false;

            if (stateChagne.HandStateInfo.HasStraddle) 
            {
                var straddleInfo = stateChagne.FindStraddlePlayer();

                if (straddleInfo != null) {
                    initialStateLive.GetPlayer(straddleInfo.Nickname).PostedStraddle = true;
                } else res = false;
            }

            return res;
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        public IEnumerable<ILiveAction> HandleResult (HandStateInfo handState) {
            // Any other state yields no actions at all, rather than throwing.
            if (handState.HandState != HandStates.ROOM_GAME_STATE_Result)
                yield break;

            var result = new SummaryLive();

            foreach (var pot in handState.StGameResultInfo.StGamePotResultInfo) {
                // Winners and pot amounts are paired by index. Winner i took LUserPots[i], and
                // zero amounts are left out.
                for (var i = 0; i < pot.StUserWiner.Length; i++) {
                    var winner = pot.StUserWiner[i];
                    var potSum = pot.LUserPots[i];

                    if (potSum > 0) result.AddPotWon(_handState.GetSeatNmb(winner.Nickname), potSum);
                }
            }

            foreach (var player in handState.PlayerHandStateInfos.Where(x => x.HasKnownCards))
                result.AddPocketCards(_handState.GetSeatNmb(player.Nickname), player.PoketCards);

            // The flag is set only once enumeration reaches this point, just before the summary is
            // yielded.
            _gameStateResultHandled = true;

            yield return result;
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        public IEnumerable<ILiveAction> HandleShownCards(HandStateInfo handState) {
            if (handState.HandState != HandStates.ROOM_GAME_STATE_SHOWCARD)
                yield break;

            // A summary is built here only when no result packet was handled and pot results are
            // present. This path does not set the flag.
            if (!_gameStateResultHandled && handState.StGameResultInfo?.StGamePotResultInfo?.Length > 0) {

                var summary = new SummaryLive();

                foreach (var pot in handState.StGameResultInfo.StGamePotResultInfo) {
                    for (var i = 0; i < pot.StUserWiner.Length; i++) {
                        var winner = pot.StUserWiner[i];
                        var potSum = pot.LUserPots[i];

                        if (potSum > 0) summary.AddPotWon(_handState.GetSeatNmb(winner.Nickname), potSum);
                    }
                }

                if (handState.PlayerHandStateInfos?.Count > 0) {
                    foreach (var player in handState.PlayerHandStateInfos.Where(x => x.HasKnownCards))
                        summary.AddPocketCards(_handState.GetSeatNmb(player.Nickname), player.PoketCards);
                }

                yield return summary;
            }

            // For example, with two players whose cards are known and no earlier result, this
            // packet yields a summary, two shown-card actions and the hand end, four in all.
            foreach (var player in handState.PlayerHandStateInfos.Where(x => x.HasKnownCards)) {
                var result = new ShowedCardsLive();
                result.SeatNmb = _handState.GetSeatNmb(player.Nickname);
                result.PoketCards = player.PoketCards;

                yield return result;
            }

            // The hand end is yielded last for every show-card packet, even when no cards are
            // known.
            yield return new HandEndLive();
        }

        /// <summary>
        /// Fills in only the roles that the snapshot still lacks. It returns true if anything was
        /// changed, not whether every role is now set.
        /// </summary>
        [MethodImpl (MethodImplOptions.NoInlining)]
        bool presantSittingPlayersAndBlinds(StartHandLive startHand, HandStateInfo handState) {
            var res = false;

            if (startHand.FindDealer() is null) {
                var dealer = handState.PlayerHandStateInfos.FirstOrDefault(x => x.IsDealer);

                if (dealer is object) {
                    startHand.GetPlayer(dealer.Nickname).IsDealer = true;
                    res = true;
                }
            }

            if (startHand.FindBigBlind() is null) {
                var bigBlind = handState.PlayerHandStateInfos.FirstOrDefault(x => x.EGameRoles == UserGameRoles.USER_GAME_ROLE_BIG_BLIND);

                if (bigBlind is object) {
                    startHand.GetPlayer(bigBlind.Nickname).PostedBigBlind = true;
                    res = true;
                }
            }

            if (startHand.FindSmallBlind() is null) {
                var smallBlind = handState.PlayerHandStateInfos.FirstOrDefault(x => x.EGameRoles == UserGameRoles.USER_GAME_ROLE_SMALL_BLIND);

                if (smallBlind is object) {
                    startHand.GetPlayer(smallBlind.Nickname).PostedSmallBlind = true;
                    res = true;
                }
            }

            // If the straddle poster cannot be found, the straddle is set to zero. That counts as
            // a change, so the method returns true.
            if (startHand.HasStraddle) {
                if (startHand.FindStraddlePoster() is null) {
                    var stradlePlayer = handState.PlayerHandStateInfos.FirstOrDefault(x => x.EGameRoles == UserGameRoles.USER_GAME_ROLE_STRADDLE);

                    if (stradlePlayer is object) {
                        startHand.GetPlayer(stradlePlayer.Nickname).PostedStraddle = true;
                        res = true;
                    } else {
                        startHand.Straddle = 0;
                        res = true;
                    }
                }
            }

            return res;
        }

        [MethodImpl (MethodImplOptions.NoInlining)]
        void removeSittingOutPlayers (SCGameRoomStateChange stateChange) {
            if (InitialState is null) {
                throw new InvalidOperationException("InitialState can't be null.");
            }

            // Adds players who are seated in this packet but missing from the snapshot. Each one's
            // seat is taken from a conversion of the whole packet, and names absent from that
            // conversion are skipped.
            foreach (var player in stateChange.HandStateInfo.PlayerHandStateInfos.Where(x => !x.IsEmpty)) {
                if (InitialState.FindPlayer(player.Nickname) != null) continue;

                var newPlayer = stateChange.HandStateInfo.ToStartHandLive(stateChange.Uuid).FindPlayer(player.Nickname);

                if (newPlayer is null) continue;

                InitialState.Seats.Add(newPlayer);
            }

            // Drops snapshot seats whose nickname has no non-empty entry in this packet. ToList
            // copies the matches first, so removing them does not change the collection while it
            // is being enumerated.
            foreach (var sittingOutPlayer in InitialState.Seats.Where(
                    x => !stateChange.HandStateInfo.PlayerHandStateInfos.Any(y => y.Nickname == x.Nickname && !y.IsEmpty)
                ).ToList()) {
                InitialState.Seats.Remove(sittingOutPlayer);
            }
        }
    }
}
