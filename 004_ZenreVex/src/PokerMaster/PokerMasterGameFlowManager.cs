/*
 * Turns a stream of per-table room state messages into hand results, with one live hand per game
 * number and uuid. HandleSCState closes the hand last seen at the same table and uuid when the
 * game number changes. It then passes the message through a cached converter to get a hand frame,
 * and feeds that frame into a cached HandStateLive. All dictionaries share one lock, and finished
 * games are dropped from the caches by game number. The table-to-game map keeps its last entry, so
 * later messages for a finished game are ignored.
 */
using System.Collections.Generic;
using Common;
using CalsaLia.PokerMasterCore.Packets;
using ZenreVex.Common;
using ZenreVex.Live;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.PokerMaster
{
    public class PokerMasterGameFlowManager
    {
        private readonly Dictionary<GameFlowKey, SCStateToHandFrameConverter> _converters =
            new Dictionary<GameFlowKey, SCStateToHandFrameConverter>();

        private readonly Dictionary<GameFlowKey, HandStateLive> _handStates
            = new Dictionary<GameFlowKey, HandStateLive>();

        /// <summary>
        /// Every message accepted for a game and uuid, in arrival order, kept until that game
        /// number is removed from the cache.
        /// </summary>
        private readonly Dictionary<GameFlowKey, List<SCGameRoomStateChange>> _processedMessages
            = new Dictionary<GameFlowKey, List<SCGameRoomStateChange>>();

        private readonly Dictionary<GameFlowKey2, GameFlowKey> _gameTableKey = new Dictionary<GameFlowKey2, GameFlowKey>();
            // (table id; uuid) -> game number
        private readonly object _lock = new object();

        /// <summary>
        /// One result per hand touched by a message; a message that starts a new game at a table
        /// yields two results, the closed previous hand first.
        /// </summary>
        public class HandleSCStateResult
        {
            public Hand Hand;
            public HandStateLive HandState;
            public bool IsHandCompleted;
        }

        /// <summary>
        /// Runs lazily, so nothing happens until the caller enumerates. The lock is held across
        /// each yield until enumeration ends, so the caller's loop body runs under it.
        /// </summary>
        public IEnumerable<HandleSCStateResult> HandleSCState(SCGameRoomStateChange scState)
        {
            lock (_lock)
            {
                // A state that comes after its hand was finished and left the cache (the table
                // still shows that game) opens no new hand.
                var gameKey = GameFlowKey.FromScState(scState);
                if (_gameTableKey.GetValue(GameFlowKey2.FromScState(scState)).Equals(gameKey) && !_converters.ContainsKey(gameKey))
                {
                    yield break;
                }

                _processedMessages.AddOrAddToList(GameFlowKey.FromScState(scState), scState);

                var previousGame =
                    _gameTableKey.GetValue(GameFlowKey2.FromScState(scState));
                // Example: table 7 with uuid 5 last mapped to game 100; a message for game 101
                // marks hand (100, 5) completed and yields it before game 101 is handled.
                if (!previousGame.Equals(new GameFlowKey()) &&
                    previousGame.GameNumber != scState.GameNumber)
                {
                    var previousHandState = _handStates.GetValue(previousGame);
                    if (previousHandState != null)
                    {
                        previousHandState.IsHandCompleted = true;

                        yield return new HandleSCStateResult()
                        {
                            Hand = Hand.FromHandStateLive(previousHandState),
                            IsHandCompleted = previousHandState.IsHandCompleted,
                            HandState = previousHandState
                        };
                    }
                }

                // Updated only after the previous hand is closed, because the check above reads
                // the old game from this map.
                _gameTableKey.AddOrSet(GameFlowKey2.FromScState(scState), GameFlowKey.FromScState(scState));

                // A null frame means there is nothing to report yet, though the message is already
                // recorded in the processed list.
                var handFrame = GetConverter(scState).HandleStateChange(scState);
                if (handFrame == null)
                {
                    yield break;
                }

                if (scState.HandStateInfo.HandState == HandStates.PlayerWin)
                {
                    handFrame.IsCompleted = true;
                }
                else if (scState.HandStateInfo.HandState == HandStates.HandFinish)
                {
                    handFrame.IsCompleted = true;
                }

                // Keyed by the frame's game number rather than the message's, paired with the
                // message's uuid.
                var handState = GetHandStateFromHandFrame(handFrame, scState.Uuid);
                if (handState == null)
                {
                    yield break;
                }

                PokerMasterHandFrameActionHelper.FillActionTypes(handFrame, handState);

                handState.HandleHandFrame(handFrame);
                if (handFrame.IsCompleted || handState.IsHandCompleted)
                {
                    // Clears the entries of every uuid for this game number but leaves the table
                    // map, which lets the first check discard later messages for the game.
                    RemoveFromCache(handFrame.HandInfo.GameNumber);
                }

                yield return new HandleSCStateResult()
                {
                    Hand = Hand.FromHandStateLive(handState),
                    IsHandCompleted = handState.IsHandCompleted,
                    HandState = handState
                };
            }
        }

        private SCStateToHandFrameConverter GetConverter(SCGameRoomStateChange scState)
        {
            // Re-entering the lock already held by HandleSCState works because Monitor locks are
            // re-entrant.
            lock (_lock)
            {
                var key = GameFlowKey.FromScState(scState);
                if (!_converters.TryGetValue(key, out var converter))
                {
                    _converters.Add(key, converter = new SCStateToHandFrameConverter(scState));
                }
                else if (converter.IsAnyPayerJoined(scState))
                {
                    _converters[key] = converter = new SCStateToHandFrameConverter(scState);
                }

                return converter;
            }
        }

        private HandStateLive GetHandStateFromHandFrame(HandFrame handFrame, long uuid)
        {
            lock (_lock)
            {
                var key = new GameFlowKey()
                {
                    GameNumber = handFrame.HandInfo.GameNumber,
                    Uuid = uuid
                };
                if (!_handStates.TryGetValue(key, out var handState))
                {
                    _handStates.Add(key, handState = HandStateLive.FromInitialHandFrame(handFrame, LogSessions.PokerMaster));
                }
                else if (handState.IsAnyPlayerJoined(handFrame))
                {
                    _handStates[key] = handState = HandStateLive.FromInitialHandFrame(handFrame, LogSessions.PokerMaster);
                }

                return handState;
            }
        }

        public List<SCGameRoomStateChange> GetProcessedMessages(SCGameRoomStateChange scState)
        {
            lock (_lock)
            {
                return _processedMessages.GetValue(GameFlowKey.FromScState(scState));
            }
        }

        public void RemoveFromCache(long gameNumber)
        {
            lock (_lock)
            {
                // Matches on game number alone, so entries for all uuids sharing that game go
                // together.
                _processedMessages.RemoveAll(x => x.Key.GameNumber == gameNumber);
                _converters.RemoveAll(x => x.Key.GameNumber == gameNumber);
                _handStates.RemoveAll(x => x.Key.GameNumber == gameNumber);
            }
        }

        /// <summary>
        /// Struct with default field-wise equality, so keys with equal game number and uuid hit the
        /// same dictionary entry.
        /// </summary>
        private struct GameFlowKey
        {
            public long GameNumber;
            public long Uuid;

            public static GameFlowKey FromScState(SCGameRoomStateChange a)
            {
                return new GameFlowKey()
                {
                    GameNumber = a.GameNumber,
                    Uuid = a.Uuid
                };
            }
        }

        /// <summary>
        /// Identifies a table as seen by one uuid, with the table id read from the table info
        /// inside the message's hand state info.
        /// </summary>
        private struct GameFlowKey2
        {
            public long TableId;
            public long Uuid;

            public static GameFlowKey2 FromScState(SCGameRoomStateChange a)
            {
                return new GameFlowKey2()
                {
                    TableId = a.HandStateInfo.TableInfo.TableId,
                    Uuid = a.Uuid
                };
            }
        }
    }
}
