/*
 * Folds the message sequences of one table into shared state and rebuilds the current hand from
 * them on each call. A StartHand resets the kept messages. Later messages of that game are
 * appended, and messages of any other game, or those before any StartHand, are dropped. The hand
 * is then built from the latest StartHand and every message kept so far. It gets a hero name and
 * title data when those helpers are given. The lock keeps concurrent calls from interleaving their
 * updates.
 */
using System.Collections.Generic;
using System.Linq;
using Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Builds the hand of one table and side software from its message sequences: each sequence
    /// gives the hand as far as the messages of its game have gone, unprocessed.
    /// </summary>
    public class HandFromMessageManager
    {
        private readonly Rooms _room;
        private readonly SideSoftware _sideSoftware;
        private readonly IHeronameProvider _heronameProvider;
        private readonly ITableTitleDataHelper _tableTitleDataHelper;
        private readonly IVerifyTableTitle _verifyTableTitle;

        private StartHandMessageData _startHand;
        private readonly List<IDynamicMessageData> _messages = new List<IDynamicMessageData>();

        public HandFromMessageManager(Rooms room, SideSoftware sideSoftware, IHeronameProvider heronameProvider, ITableTitleDataHelper tableTitleDataHelper, IVerifyTableTitle verifyTableTitle)
        {
            _room = room;
            _sideSoftware = sideSoftware;
            _heronameProvider = heronameProvider;
            _tableTitleDataHelper = tableTitleDataHelper;
            _verifyTableTitle = verifyTableTitle;
        }

        /// <summary>
        /// Null when the sequence's game has had no StartHand.
        /// </summary>
        public Hand GetHand(DynamicMessagesSequence sequence)
        {
            lock (_messages)
            {
                foreach (var message in sequence.Messages)
                {
                    if (message is StartHandMessageData startHand)
                    {
                        // A new StartHand discards the previous game's messages, so that game's
                        // hand can no longer be rebuilt.
                        _startHand = startHand;
                        _messages.Clear();
                    }
                    else if (_startHand != null && message.GameNumber == _startHand.GameNumber)
                    {
                        _messages.Add(message);
                    }
                }

                // A sequence of an older game that arrives after a newer StartHand gets null,
                // though its messages were still folded in above.
                if (_startHand == null || _startHand.GameNumber != sequence.GameNumber)
                    return null;

                // The hand is built from all messages kept since the StartHand, not just this
                // sequence's, so it shows the game so far.
                var hand = Hand.FromDynamicMessages(_startHand, _messages, _room, _sideSoftware);
                hand.DynamicMessage = sequence;
                // The configured nickname is looked up only when the messages named no hero.
                if (hand.Heroname == null && _heronameProvider != null)
                {
                    hand.Heroname = _heronameProvider.GetHeroname(_room, hand.Players.Select(x => x.Nickname).ToList());
                    hand.HasHero = hand.Heroname != null;
                }

                if (_tableTitleDataHelper != null)
                {
                    hand.TableTitle = WinApiHelper.GetWindowTitle(hand.TableHwnd);
                    // Without a verifier every title is parsed. With one, a rejected title keeps
                    // only TableTitle, and the other fields stay as the messages set them.
                    if (_verifyTableTitle == null || _verifyTableTitle.IsTableTitle(hand.TableTitle))
                    {
                        var titleData = _tableTitleDataHelper.GetData(hand.TableTitle);
                        hand.TableName = titleData.TableName;
                        hand.IsOmaha = titleData.IsOmaha;
                        hand.IsLimit = titleData.IsLimit;
                        hand.IsPotLimit = titleData.IsPotLimit;
                        hand.IsTourney = titleData.IsTourney;
                        hand.IsZoom = titleData.IsZoom;
                        hand.IsCap = titleData.IsCap;
                    }
                }

                return hand;
            }
        }
    }
}
