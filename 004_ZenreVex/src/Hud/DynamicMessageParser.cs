/*
 * Turns one delimited text message from a side program into a StartHand, Action or Deal data
 * object. Parse splits the message into elements and picks the kind from the first one. For
 * StartHand it splits the player list further and passes each entry to ParsePlayerStroke. Caption
 * sources send money as whole hundredths and the table handle in hex, while other sources send
 * invariant decimals. A StartHand stores its table handle by game number in a shared static map,
 * and later Action and Deal messages for that game read their handle from it, so the handle they
 * get depends on the StartHand having been parsed first.
 */
namespace ZenreVex.Hud
{
    using global::Common;

    using ZenreVex.Poker;

    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;

    public class DynamicMessageParser
    {
        private char delimiter;

        /// <summary>
        /// Separators nest: character 31 splits top-level elements, 30 splits the player list into
        /// entries, and 29 splits one player's fields.
        /// </summary>
        private const char elementDelim = (char)31;

        private const char subElementDelim = (char)30;

        private const char subSubElementDelim = (char)29;

        /// <summary>
        /// Maps each game number to its table handle. StartHand fills it and Action and Deal read
        /// it; it is static, so every parse shares it, and nothing here removes entries.
        /// </summary>
        private static Dictionary<long, IntPtr> tableHwnds = new Dictionary<long, IntPtr>();

        public static IDynamicMessageData Parse(string msg, SideSoftware sideSoftware)
        {
            List<string> strokes = msg.Split(elementDelim).ToList();

            switch (GetMessageType(strokes[0]))
            {
                case DynamicMessageTypes.StartHand:
                    // Caption sources encode money as hundredths, so "150" becomes 1.5, and the
                    // handle as hex. Other sources send decimals read with the invariant culture,
                    // so "1.5" parses the same under any locale.
                    var startHandMessage = new StartHandMessageData
                    {
                        Type = DynamicMessageTypes.StartHand,
                        GameNumber = Convert.ToInt64(strokes[1]),
                        TableHwnd = sideSoftware.IsCaption() ? new IntPtr(long.Parse(strokes[2], NumberStyles.HexNumber)) : new IntPtr(long.Parse(strokes[2])),
                        SBAmount = sideSoftware.IsCaption() ? strokes[3].ToInt() / 100.0 : Convert.ToDouble(strokes[3], CultureInfo.InvariantCulture),
                        BBAmount = sideSoftware.IsCaption() ? strokes[4].ToInt() / 100.0 : Convert.ToDouble(strokes[4], CultureInfo.InvariantCulture),
                        Ante = sideSoftware.IsCaption() ? strokes[5].ToInt() / 100.0 : Convert.ToDouble(strokes[5], CultureInfo.InvariantCulture),
                        TableSize = Convert.ToInt32(strokes[6]),
                        OriginalMessage = msg
                    };

                    if (sideSoftware.IsCaption())
                    {
                        startHandMessage.Heroname = strokes[7];
                    }

                    // Caption messages put the hero name at index 7, which pushes the player list
                    // to index 8. Empty entries left by trailing separators are dropped.
                    var players = strokes[sideSoftware.IsCaption() ? 8 : 7].Split(subElementDelim).Where(x => !string.IsNullOrEmpty(x));
                    foreach (var str in players)
                    {
                        // Null comes back for empty seats and entries with too few fields, and
                        // those are not added.
                        var msgPlayer = ParsePlayerStroke(str, sideSoftware);
                        if (msgPlayer != null)
                            startHandMessage.Players.Add(msgPlayer);
                    }

                    // For caption sources the ante is added onto every initial stack, so a stack
                    // of 2.4 with an ante of 0.1 becomes 2.5.
                    if (sideSoftware.IsCaption() && startHandMessage.Ante > 0)
                        startHandMessage.Players.ForEach(x => x.InitialStacksize += startHandMessage.Ante);

                    // Dictionary.Add throws when a game number that is already stored starts
                    // again, so each game can be started only once per run.
                    tableHwnds.Add(startHandMessage.GameNumber, startHandMessage.TableHwnd);

                    return startHandMessage;

                case DynamicMessageTypes.Action:
                    var actionMessage = new ActionMessageData
                    {
                        Type = DynamicMessageTypes.Action,
                        GameNumber = Convert.ToInt64(strokes[1]),
                        Nickname = strokes[2].Trim(),
                        ActionType = GetActionType(strokes[3]),
                        OriginalMessage = msg
                    };

                    // A blank nickname makes the action unusable, so parsing stops with the raw
                    // message in the error.
                    if (string.IsNullOrWhiteSpace(actionMessage.Nickname))
                    {
                        throw new InvalidDataException(string.Format("Can't read nickname from dynamic action message = '{0}'", msg));
                    }

                    actionMessage.TableHwnd = tableHwnds.GetValue(actionMessage.GameNumber);

                    // Only calls, raises and bets read an amount from element 4, and an empty
                    // amount counts as 0. Folds and checks keep the default amount.
                    if (actionMessage.ActionType != ActionTypes.Fold)
                    {
                        if (actionMessage.ActionType != ActionTypes.Check)
                        {
                            actionMessage.BetAmount = string.IsNullOrWhiteSpace(strokes[4]) ? 0 : sideSoftware.IsCaption() ? strokes[4].ToInt() / 100.0 : Convert.ToDouble(strokes[4], CultureInfo.InvariantCulture);
                        }
                    }
                    return actionMessage;

                case DynamicMessageTypes.Deal:
                    DealMessageData dealMessage = new DealMessageData
                    {
                        Type = DynamicMessageTypes.Deal,
                        GameNumber = Convert.ToInt64(strokes[1]),
                        Street = (Streets)(Convert.ToInt32(strokes[2]) + 2),
                        OriginalMessage = msg
                    };

                    dealMessage.TableHwnd = tableHwnds.GetValue(dealMessage.GameNumber);

                    // Every element from index 3 on is joined into one string. If there are none,
                    // cards stays null and card reading below is skipped.
                    string cards = null;
                    for (int i = 3; i < strokes.Count; i++)
                        cards += strokes[i].Trim();

                    // For these two caption sources the card text from the message is replaced
                    // with fixed strings: three cards on the flop and one card on later streets.
                    if (sideSoftware == SideSoftware.PacificCaption || sideSoftware == SideSoftware.FullTiltCaption)
                    {
                        if (dealMessage.Street == Streets.Flop)
                        {
                            cards = "AsAdAh";
                        }
                        else if (dealMessage.Street == Streets.Turn)
                        {
                            cards = "Ac";
                        }
                        else
                        {
                            cards = "2c";
                        }
                    }

                    // These sources write a ten as "10". Turning it into "T" makes every card two
                    // characters long.
                    if (sideSoftware == SideSoftware.WPNTools || sideSoftware == SideSoftware.IPokerTools)
                    {
                        if (cards != null)
                        {
                            cards = cards.Replace("10", "T");
                        }
                    }

                    // Cards are read only when the text holds exactly one two-character card or
                    // the street is the flop. Turn or river text of any other length adds no board
                    // cards.
                    if (cards != null && (cards.Length == 2 || dealMessage.Street == Streets.Flop))
                    {
                        // NUL characters are stripped before the card text is read.
                        List<Card> newCards = cards.Trim().Remove("\0").ReadCards();
                        if (newCards?.Count > 0)
                        {
                            dealMessage.NewBoardCards.AddRange(newCards);
                        }
                    }

                    return dealMessage;

                default:
                    throw new ArgumentException(strokes[0]);
            }
        }

        /// <summary>
        /// The element must match an enum name exactly, including case. Any other text throws.
        /// </summary>
        public static DynamicMessageTypes GetMessageType(string stroke)
        {
            if (stroke == nameof(DynamicMessageTypes.Action))
                return DynamicMessageTypes.Action;

            if (stroke == nameof(DynamicMessageTypes.StartHand))
                return DynamicMessageTypes.StartHand;

            if (stroke == nameof(DynamicMessageTypes.Deal))
                return DynamicMessageTypes.Deal;

            throw new ArgumentException(stroke);
        }

        /// <summary>
        /// Reads one player entry in this order: seat, nickname, stack, position code and active
        /// flag. The seat is 0-based in the message and stored 1-based, so "0" becomes seat 1.
        /// "EmptySeat" returns null. An entry with only two fields is a sitting-out player that has
        /// just a name. Fewer than five fields returns null.
        /// </summary>
        private static PlayerMessageData ParsePlayerStroke(string stroke, SideSoftware sideSoftware)
        {
            List<string> splitArgs = stroke.Split(subSubElementDelim).ToList();
            PlayerMessageData result = new PlayerMessageData();

            result.SeatNmb = splitArgs[0].ToInt() + 1;

            if (splitArgs[1] == "EmptySeat")
                return null;

            result.Nickname = splitArgs[1].Trim();

            if (splitArgs.Count == 2)
            {
                result.IsSittingOut = true;

                return result;
            }

            if (splitArgs.Count < 5)
                return null;

            result.InitialStacksize = sideSoftware.IsCaption() ? splitArgs[2].ToInt() / 100.0 : Convert.ToDouble(splitArgs[2], CultureInfo.InvariantCulture);
            // A stack of -1 is stored as 1.
            if (result.InitialStacksize.IsAlmostEqual(-1.0, 1e-06))
                result.InitialStacksize = 1;

            // Caption sources mark an unplaced player with position "-1", and that player is left
            // out.
            if (sideSoftware.IsCaption() && splitArgs[3] == "-1")
                return null;

            result.Position = GetPosition(splitArgs[3]);

            // The player counts as active only when the fifth field contains the character 1. Any
            // other text marks them sitting out.
            result.IsSittingOut = !splitArgs[4].Contains("1");

            // Active players must have a name. Sitting-out players may have a blank one.
            if (!result.IsSittingOut && string.IsNullOrWhiteSpace(result.Nickname))
                throw new InvalidDataException("Can't read nickname from dynamic message stroke = '" + stroke + "'");

            return result;
        }

        /// <summary>
        /// Action codes are single bits: 1 fold, 2 call, 4 raise, 8 check and 16 bet. A lone NUL
        /// character also means fold, and any other code throws.
        /// </summary>
        private static ActionTypes GetActionType(string actionType)
        {
            switch (actionType)
            {
                case "\0":
                case "1":
                    return ActionTypes.Fold;

                case "2":
                    return ActionTypes.Call;

                case "4":
                    return ActionTypes.Raise;

                case "8":
                    return ActionTypes.Check;

                case "16":
                    return ActionTypes.Bet;

                default:
                    throw new ArgumentException("in getActionType");
            }
        }

        /// <summary>
        /// Position code n becomes the flag 1 &lt;&lt; n, so "3" gives 8.
        /// </summary>
        private static Positions GetPosition(string stroke)
        {
            return (Positions)(1 << stroke.ToInt());
        }
    }
}
