using System;
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.ParseAndProcess.Helpers;
using ZenreVex.Poker;

namespace ZenreVex.Live
{
    // Inside the namespace, so its IndexOf is found before Common's.
    using JalriVo.Common;

    /// <summary>
    /// Содержит состояние всех игроков, им принадлежащих
    /// а так же общие для них состояния - лучшие позиция и т.п. состояния,
    /// содержит интерфейсные методы получения состояния конкретного игрока,
    /// состояния игроков за исключением конкретного и т.п.
    /// </summary>
    public class PlayersStatesSetLive
    {
        public PlayerInfo LastActedPlayer { get; set; }
        
        public PlayerInfo LastActedPlayerOnStreet { get; set; }

        private List<PlayerStateLive> PlayerStates;
        
        public static PlayersStatesSetLive FromInitialHandFrame(HandFrame handFrame)
        {
            if (handFrame == null)
                throw new ArgumentNullException("handFrame");
            
            if (handFrame.StreetFrame == null)
                throw new ArgumentException(string.Format("{0} can't be null", nameof(handFrame.StreetFrame)), "handFrame");
            
            if (handFrame.StreetFrame.PlayerFramesSet == null)
                throw new ArgumentException(string.Format("{0} can't be null", nameof(handFrame.StreetFrame.PlayerFramesSet)));
            
            var playersStates = new PlayersStatesSetLive
            {
                ActivePlayersCount = handFrame.PlayerFrames.Count(),
                PlayerStates = handFrame.StreetFrame.PlayerFramesSet.PlayerFrames.ToList(x => PlayerStateLive.FromInitialPlayerFrame(x, handFrame.HandInfo))
            };

            // Positions must be filled before sorting, because the sort key is Position.
            // ActivePlayersCount is set first in the initializer because the postflop comparer
            // takes it.
            playersStates.FillPositions(handFrame.Dealer?.Player.SeatNmb, handFrame.HandInfo.HasStraddle, handFrame.HandInfo.TableSize);
            playersStates.SortPlayerStates(handFrame.StreetFrame.Street);
            
            return playersStates;
        }
        
        public int ActivePlayersCount;

        public double PotInCenter
        {
            get
            {
                // This is the sum of the current street's bets only.
                return PlayerStates.Sum(x => x.BetAmount);
            }
        }
        
        public PlayerStateLive GetPlayerState(int seatNmb)
        {
            var playerState = PlayerStates.FirstOrDefault(x => x.PlayerInfo.SeatNmb == seatNmb);
            if (playerState == null)
                throw new InvalidOperationException(string.Format("Player at {0} = {1} not found", nameof(seatNmb), seatNmb));

            return playerState;
        }

        public PlayerStateLive GetPlayerState(string nickname)
        {
            var playerState = PlayerStates.FirstOrDefault(x => x.PlayerInfo.Nickname == nickname);
            if (playerState == null)
                throw new InvalidOperationException(string.Format("Player with {0} = {1} not found", nameof(nickname), nickname));

            return playerState;
        }

        public PlayerStateLive FindPlayerState(int seatNmb)
        {
            // Returns null for a seat with no player, where GetPlayerState throws.
            return PlayerStates.FirstOrDefault(x => x.PlayerInfo.SeatNmb == seatNmb);
        }

        public IEnumerable<PlayerStateLive> PlayerStatesExcept(PlayerInfo player)
        {
            // The filter is lazy, so it reflects the list at enumeration time.
            return PlayerStates.Where(x => x.PlayerInfo.IsSame(player) == false);
        }
        
        public IEnumerable<PlayerStateLive> PlayerStatesExcept(PlayerStateLive player)
        {
            return PlayerStates.Where(x => x.PlayerInfo.IsSame(player.PlayerInfo) == false);
        }

        public PlayerInfo Hero
        {
            get
            {
                // Null when no player is marked as hero.
                return PlayerStates.FirstOrDefault(x => x.PlayerInfo.IsHero)?.PlayerInfo;
            }
        }

        public IEnumerable<PlayerStateLive> EnumeratePlayerStates
        {
            get
            {
                return PlayerStates;
            }
        }
        
        public PlayersStatesSetLive SetPlayerStates(List<PlayerStateLive> playerStates, Streets street)
        {
            // The caller's list object becomes the stored list; it is not copied. The method
            // returns this so calls can be chained.
            PlayerStates = playerStates;
            SortPlayerStates(street);
            return this;
        }

        private void SortPlayerStates(Streets street)
        {
            // players states sets are always are sorted in most active player position first (CO , ... UTG, SB, BB) 
            PlayerStates.SortBy(x => x.PlayerInfo.Position,
                               (street == Streets.Preflop) ? 
                                    (IComparer<Positions>)new PositionsPreflopComparer() :
                                    (IComparer<Positions>)new PositionsPostflopComparer(this.ActivePlayersCount)
                               );
        }
        
        public bool IsBlindsAndPositionsFilled()
        {
            var dealerPositionFilled = false;
            var bigBlindPosted = false;
            var smallBlindPosted = false;

            var playersCount = 0;
            var allPositionsFilled = true;
            
            foreach (var playerState in PlayerStates)
            {
                if (playerState.PlayerInfo.IsDealer)
                    dealerPositionFilled = true;
                if (playerState.PlayerInfo.PostedBigBlind)
                    bigBlindPosted = true;
                if (playerState.PlayerInfo.PostedSmallBlind)
                    smallBlindPosted = true;
                // One player without a position is tolerated. A second one makes the result false,
                // so the loop stops there.
                if (playerState.PlayerInfo.Position == 0)
                {
                    if (++playersCount >= 2)
                    {
                        allPositionsFilled = false;
                        break;
                    }
                }
            }

            return dealerPositionFilled && bigBlindPosted && smallBlindPosted && allPositionsFilled;
        }
        
        // note: if called on preflop or might return sb
        // works poorly if cards are mucked!!!
        public PlayerStateLive FindNextPlayerStateToAct()
        {
            if (LastActedPlayerOnStreet == null)
                return PlayerStates.FirstOrDefault(x => x.IsActive);

            // we can never know 100% if betting is closed on our tables
            // 6max: 2 big ins is only allowed on PF and could be capped here
            // 9max: 1 big ins is only allowed on PF and could be capped here
            // 6max-MTT betting is closed earlier even if action is open!!! (2.5)
            if (IsActionCapped())
                return null;
            
            return PlayerStates.RoundEnumerateNext(PlayerStates.IndexOf(x => x.PlayerInfo.IsSame(LastActedPlayerOnStreet)))
                                .FirstOrDefault(x => x.IsActive);
        }

        /// <summary>
        /// не следует пытаться использовать для на-префлоп
        /// </summary>
        public IEnumerable<PlayerStateLive> EnumerateNextPlayersToAct()
        {
            if (LastActedPlayerOnStreet == null)
                return PlayerStates.Where(x => x.IsActive);

            // we can never know 100% if betting is closed on our tables
            // 6max: 2 big ins is only allowed on PF and could be capped here
            // 9max: 1 big ins is only allowed on PF and could be capped here
            // 6max-MTT betting is closed earlier even if action is open!!! (2.5)
            if (IsActionCapped())
                return Enumerable.Empty<PlayerStateLive>();
            
            return PlayerStates.RoundEnumerateNext(PlayerStates.IndexOf(x => x.PlayerInfo.IsSame(LastActedPlayerOnStreet)))
                                .Where(x => x.IsActive);
        }
        
        public IEnumerable<PlayerStateLive> EnumerateNextPlayersToActIncludingNextStreet()
        {
            // When the street is closed this returns every active player in current order, not an
            // empty sequence as EnumerateNextPlayersToAct does.
            if (LastActedPlayerOnStreet == null || IsActionCapped())
                return PlayerStates.Where(x => x.IsActive);

            return PlayerStates.RoundEnumerateNext(PlayerStates.IndexOf(x => x.PlayerInfo.IsSame(LastActedPlayerOnStreet)))
                                .Where(x => x.IsActive);
        }
        
        /// <summary>
        /// вернет игроков начиная с последнего делавшего инвест на текущих круге, подразумевая, что игрок на которого указывает nickname
        /// еще не ходил, включая последний ход
        /// </summary>
        public IEnumerable<PlayerStateLive> EnumerateNextPlayersToActUntil(string nickname)
        {
            // This runs lazily, each time it is enumerated, against the state at that moment. If
            // no player has this nickname, every player from EnumerateNextPlayersToAct is yielded.
            foreach (var playerState in EnumerateNextPlayersToAct())
            {
                if (playerState.PlayerInfo.Nickname == nickname)
                    yield break;
                
                yield return playerState;
            }
        }
        
        /// <summary>
        /// Not accurate enough to find next player to act, since not takes into account that betting round could be closed
        /// </summary>
        public IEnumerable<PlayerStateLive> EnumeratePlayersToActAfter(PlayerInfo player)
        {
            if (player == null)
                throw new ArgumentNullException(nameof(player));
            
            // A closed street yields nothing, whoever the player is.
            if (IsActionCapped())
                return Enumerable.Empty<PlayerStateLive>();
            
            return PlayerStates.RoundEnumerateNext(PlayerStates.IndexOf(x => x.PlayerInfo.IsSame(player)));
        }

        /// <summary>
        /// Not accurate enough to find next player to act, since not takes into account that betting round could be closed
        /// </summary>
        public IEnumerable<PlayerStateLive> EnumeratePlayersToActAfterInRound(PlayerInfo player)
        {
            // First throws when the player is not in the set.
            return PlayerStates.Where(x => x.IsActive).EnumerateAfter(PlayerStates.First(x => x.PlayerInfo.IsSame(player)));
        }
        
        /// <summary>
        ///  // может вернуть и игрока, после которого начинается раунд !!!
        /// </summary>
        public IEnumerable<PlayerStateLive> EnumerateActivePlayersToActBefore(PlayerInfo player)
        {
            // ничего не должно быть включительно !!!, нам нужно все до некоего первого игрока
            foreach (var playerState in PlayerStates.Where(x => x.IsActive))
            {
                // The given player is never yielded. If he is not among the active players, all
                // active players are yielded.
                if (playerState.PlayerInfo.IsSame(player))
                    yield break;
                yield return playerState;
            }
        }
        
        /// <summary>
        /// not accurately tells who will act next if hand is about to move into next street, for more 
        /// use <see cref="FindNextPlayerStateToAct()"/> declared above  
        /// </summary>
        public PlayerStateLive FindPlayerToActAfter(PlayerInfo player)
        {
            if (player == null)
                throw new ArgumentNullException(nameof(player));
            
            // A closed street gives null even when active players remain.
            if (IsActionCapped())
                return null;
            
            return PlayerStates.RoundEnumerateNext(PlayerStates.IndexOf(x => x.PlayerInfo.IsSame(player)))
                                .FirstOrDefault(x => x.IsActive);
        }

        /// <summary>
        /// по сути это свойства STreet - выбор номера стрита - необходимо выделить куда-то
        /// </summary>
        public bool IsActionCapped()
        {
            // Check for everyone LastActionOnStreet to cover Preflop when all UTG+X players might be All-Ined
            // (so their action is not closed yet, but we can detect that players act is no needed).
            if (PlayerStates.All(x => x.LastActionOnStreet == null))
                return false;
            
            // next AllIn by one player could be the last - so Street could be is capped in this case
            // ReSharper disable once PossibleNullReferenceException
            // ReSharper disable once PossibleInvalidOperationException
            var maxBetAmount = PlayerStates.Max(x => x.BetAmount);
            
            // Betting counts as closed when every active player has acted on this street and has
            // put in at least the largest bet, allowing 0.001 for floating-point drift. It also
            // counts as closed when only one active player is left. An empty set returns false
            // from the check above, because All is true on no items, so Max never runs on an empty
            // list.
            var activeInBetPlayersAllInvested = PlayerStates.Where(x => x.IsActive)
                                                            .All(x => x.LastActionOnStreet.HasValue && x.BetAmount >= maxBetAmount - 0.001);
            
            // it's closed if everyone all-in already, remained one player may 
            // call all-in + add his remained stack and never change not its VPIP or PFR stats
            // return true only if all actions are already happened
            return activeInBetPlayersAllInvested ||
                   PlayerStates.Count(x => x.IsActive) == 1;
        }

        public void HandleDeal(Streets streets)
        {
            foreach (var player in PlayerStates)
            {
                // since this is a new street - nobody never acted on this street
                player.LastActionOnStreet = null;
                // Bets are zeroed every street, so PotInCenter and the largest-bet check in
                // IsActionCapped see only the current street.
                player.BetAmount = 0;
            }
            
            // Only the flop sorts again, because preflop and postflop orders differ. Turn and
            // river keep the flop order.
            if (streets == Streets.Flop)
                SortPlayerStates(streets); // now order is reversed - SB ... CO, Dealer
            
            // With nobody acted on the street, the next-to-act methods start from the first active
            // player in sort order.
            LastActedPlayerOnStreet = null;
        }
        
        public void HandleAction(ActionLive actionLive)
        {
            var player = GetPlayerState(actionLive.Player.SeatNmb);

            // MTT has no Uncalled Bets, Cash game has it, if being sent (Ignition, GG and others doesn't have them)  
            var playerAmount = actionLive.Amount;
            // A raise amount is the total the player raises to, so the chips already in front of
            // him are subtracted. Other action types carry only the chips added. Example: with 10
            // already bet, a raise to 30 moves 20 from stack to bet.
            if (actionLive.Type == ActionTypes.Raise)
                playerAmount -= player.BetAmount;
           
            // relax comparision cheking to avoid bugs coz real is 104 vs 104 and calculated is 104.000001
            if (player.Stacksize - playerAmount < -0.001)
                throw new InvalidOperationException(string.Format("Remained stacksize {0} is less then amount invested by action {1}", player.Stacksize, playerAmount));

            // Stack and bet change by the same amount, so their sum stays fixed within a street.
            // Because of the 0.001 tolerance above, the stack may end a fraction below zero.
            player.Stacksize -= playerAmount;
            player.BetAmount += playerAmount;

            player.LastActionOnStreet = actionLive.Type;
            player.LastAction = actionLive.Type;
            
            LastActedPlayer = player.PlayerInfo;
            LastActedPlayerOnStreet = player.PlayerInfo;
        }
        
        public void FillPositions(int? dealerSeatNmb, bool hasStraddle, int tableSize)
        {
            // Without a dealer seat no positions can be derived, so they stay unchanged.
            if (!dealerSeatNmb.HasValue) 
                return;
            
            // Position 0 means unassigned. With fewer than two unassigned players the positions
            // count as filled and are left as they are.
            if (!PlayerStates.CountAtLeast(2, x => x.Position == 0))
                return;
            
            PositionsHelper.FillPositions(PlayerStates, dealerSeatNmb.Value, hasStraddle, tableSize);
        }
        
        /// <summary>
        /// compares actions for sets recursively
        /// </summary>
        public void CompareOrThrow(PlayersStatesSetLive other)
        {
            if (ActivePlayersCount != other.ActivePlayersCount)
                throw new InvalidHandDataException($"Failed to compare {nameof(PlayersStatesSetLive)}: TableSize");

            // Static Equals treats two nulls as equal, so sets where nobody has acted still match.
            if (Equals(LastActedPlayer, other.LastActedPlayer) == false)
                throw new InvalidHandDataException($"Failed to compare {nameof(PlayersStatesSetLive)} by {nameof(LastActedPlayer)}: {LastActedPlayer} vs. {other.LastActedPlayer}");

            if (Equals(LastActedPlayerOnStreet, other.LastActedPlayerOnStreet) == false)
                throw new InvalidHandDataException($"Failed to compare {nameof(PlayersStatesSetLive)} by {nameof(LastActedPlayerOnStreet)}: {LastActedPlayerOnStreet} vs. {other.LastActedPlayerOnStreet}");

            if (PlayerStates.Count != other.PlayerStates.Count)
                throw new InvalidHandDataException($"Failed to compare {nameof(PlayersStatesSetLive)}: {nameof(PlayerStates)}.Count");
            
            // Order matters here: the same players in a different order fail the comparison.
            for (int i = 0; i < PlayerStates.Count; i++)
            {
                if (PlayerStates[i].Equals(other.PlayerStates[i]) == false)
                    throw new InvalidHandDataException($"Failed to compare {nameof(PlayersStatesSetLive)} #{i}: {PlayerStates[i]} vs. {other.PlayerStates[i]}");
            }
        }
        
        public void RemoveLeftPlayers(HandFrame handFrame)
        {
            // Players are matched to the frame by nickname, not by seat.
            PlayerStates.RemoveAll(x => handFrame.FindPlayerFrame(x.PlayerInfo.Nickname) == null);
        }
    }
}
