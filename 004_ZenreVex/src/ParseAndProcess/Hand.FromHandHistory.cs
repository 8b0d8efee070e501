/*
 * Reads the WPN hand-history text into an unprocessed Hand. FromHandHistory checks the first two
 * lines (the start date and the Game ID header) and refuses anything else. ReadWpnHandHistory then
 * fills the hand from that header and makes one pass over the remaining lines, sending each line
 * to the first prefix or pattern it matches. Seats, forced bets, dealt cards, streets, actions,
 * the summary marker, rake and per-player results are read in that pass. Cards gathered by
 * nickname are attached after the loop, and the game type is classified last. Any failure while
 * reading is rethrown as HandParsingException carrying the whole text.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess.Helpers;
using ZenreVex.ParseAndProcess.Parsers;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    public partial class Hand
    {
        /// <summary>
        /// The builder the hand was read from; ReadWpnHandHistory also keeps its string copy in
        /// HHString.
        /// </summary>
        public StringBuilder HH;

        /// <summary>
        /// Groups: 1 game number, 2 small blind, 3 big blind, 4 table name, 5 game, 6 table size.
        /// For example, "Game ID: 77 0.25/0.5 $Blue (Omaha) 6-max" gives table "Blue", Omaha, 6
        /// seats.
        /// </summary>
        private static readonly Regex GameIdLine = new Regex(@"^Game ID: (\d+) ([\d.]+)/([\d.]+) \$(.*) \((Hold'em|Omaha)\) (\d+)-max$");
        /// <summary>
        /// Group 1 may contain spaces: the greedy nickname backtracks until the literal bet kind
        /// matches.
        /// </summary>
        private static readonly Regex ForcedBetLine = new Regex(@"^Player (.+) (ante|has small blind|has big blind|straddle) \(([\d.]+)\)$");
        private static readonly Regex CardLine = new Regex(@"^Player (.+) received card: \[(\w\w)\]$");
        /// <summary>
        /// The verb is followed by "s" ("folds", "raises"), and only bets, calls and raises carry
        /// an amount.
        /// </summary>
        private static readonly Regex ActionLine = new Regex(@"^Player (.+) (fold|check|call|bet|raise)s(?: \(([\d.]+)\))?$");
        /// <summary>
        /// The greedy ".*" makes the group the last bracket on the line. For example, "*** TURN
        /// ***: [Ah Kd 7c] [2s]" gives "2s", only the street's new card.
        /// </summary>
        private static readonly Regex StreetLine = new Regex(@"^\*\*\* (FLOP|TURN|RIVER) \*\*\*: .*\[([\w ]+)\]$");
        private static readonly Regex PotLine = new Regex(@"^Pot: [\d.]+\. Rake ([\d.]+)$");
        /// <summary>
        /// Group 1 is a leading "*" for the hero, 3 the shown cards (absent when none are shown), 4
        /// Collects, 5 and 6 the sign and size of the result. Bets is matched but not kept.
        /// </summary>
        private static readonly Regex SummaryLine = new Regex(@"^(\*?)Player (.+?) (?:shows: \[([\w ]+)\]|doesn't show cards)\. Bets: [\d.]+\. Collects: ([\d.]+)\. (Wins|Loses): ([\d.]+)$");

        /// <summary>
        /// Reads a hand history in the text WPNHandToHhConverter writes: the one format this
        /// program both writes and reads. The hand is not processed. Any other text is refused with
        /// HandParsingException.
        /// </summary>
        public static Hand FromHandHistory(StringBuilder hh)
        {
            string text = hh.ToString();
            // Empty lines are dropped, so blank separators never reach the dispatch loop.
            string[] lines = text.Split(new[] {"\r\n", "\n"}, StringSplitOptions.RemoveEmptyEntries);
            // This check runs outside the try, so a refused format carries no inner exception.
            if (lines.Length < 2 || !lines[0].StartsWith("Game started at: ") || !GameIdLine.IsMatch(lines[1]))
            {
                throw new HandParsingException("Unknown hand history format", text, null);
            }

            try
            {
                return ReadWpnHandHistory(lines, hh);
            }
            catch (Exception e)
            {
                throw new HandParsingException("in Hand.FromHandHistory", text, e);
            }
        }

        private static double ReadAmount(string amount)
        {
            // InvariantCulture keeps "." as the decimal point whatever the machine's locale.
            return double.Parse(amount, CultureInfo.InvariantCulture);
        }

        private static Hand ReadWpnHandHistory(string[] lines, StringBuilder hh)
        {
            Match game = GameIdLine.Match(lines[1]);
            // The hand stays IsPartial until the summary marker line is seen.
            var hand = new Hand
            {
                HH = hh,
                HHString = hh.ToString(),
                Room = Rooms.WinningPokerNetwork,
                HhFormatRoom = Rooms.WinningPokerNetwork,
                Currency = Currencies.Dollar,
                DatePlayed = DateTime.ParseExact(lines[0].Substring("Game started at: ".Length), "yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture),
                GameNumber = long.Parse(game.Groups[1].Value),
                SBAmount = ReadAmount(game.Groups[2].Value),
                BBAmount = ReadAmount(game.Groups[3].Value),
                TableName = game.Groups[4].Value,
                IsOmaha = game.Groups[5].Value == "Omaha",
                TableSize = int.Parse(game.Groups[6].Value),
                IsPartial = true
            };

            // Stays 0 until the button line. Only seat lines read after that line can get
            // IsDealer.
            int buttonSeat = 0;
            var dealtCards = new Dictionary<string, string>();
            // Actions before any street header belong to preflop.
            StreetData street = new StreetData {Street = Streets.Preflop};
            hand.StreetDatas.Add(street);
            Match m;

            foreach (string line in lines.Skip(2))
            {
                // Tested before the general "Seat " branch, which would also match. For "Seat 3 is
                // the button" (20 chars), Substring(5, 20-5-14) gives "3".
                if (line.StartsWith("Seat ") && line.EndsWith(" is the button"))
                {
                    buttonSeat = int.Parse(line.Substring(5, line.Length - 5 - " is the button".Length));
                }
                else if (line.StartsWith("Seat "))
                {
                    PlayerParsedData seat = new PlayerSeatReader().ReadPlayerOnSeat(new Parsers.StringReader(line), true);
                    hand.Players.Add(new PlayerInHand(hand) {SeatNmb = seat.SeatNmb, Nickname = seat.Nickname, InitialStacksize = seat.Stacksize, IsDealer = seat.SeatNmb == buttonSeat});
                }
                else if ((m = ForcedBetLine.Match(line)).Success)
                {
                    // A nickname without an earlier seat line gives null here, and the exception
                    // that follows is wrapped by FromHandHistory.
                    PlayerInHand player = hand.FindPlayer(m.Groups[1].Value);
                    double amount = ReadAmount(m.Groups[3].Value);
                    switch (m.Groups[2].Value)
                    {
                        case "ante":
                            // With several ante lines, the hand keeps the last amount read.
                            hand.Ante = amount;
                            player.PostedAnteAmount = amount;
                            break;
                        case "has small blind":
                            player.PostedSmallBlindFirst = true;
                            player.PostedSmallBlindAmount = amount;
                            break;
                        case "has big blind":
                            player.PostedBigBlindFirst = true;
                            player.PostedBigBlindAmount = amount;
                            break;
                        // The only kind left is straddle.
                        default:
                            hand.Straddle = amount;
                            player.PostedStraddle = true;
                            break;
                    }
                }
                else if ((m = CardLine.Match(line)).Success)
                {
                    hand.HasHero = true;
                    hand.Heroname = m.Groups[1].Value;
                    // One card per line, concatenated, so "Ah" then "Kd" gives "AhKd".
                    dealtCards[hand.Heroname] = (dealtCards.TryGetValue(hand.Heroname, out string cards) ? cards : "") + m.Groups[2].Value;
                }
                else if ((m = StreetLine.Match(line)).Success)
                {
                    // Replaces the current street, so later action lines are added to it.
                    street = new StreetData
                    {
                        Street = m.Groups[1].Value == "FLOP" ? Streets.Flop : m.Groups[1].Value == "TURN" ? Streets.Turn : Streets.River,
                        StreetBoardCards = m.Groups[2].Value.Replace(" ", "").ReadCards()
                    };
                    hand.StreetDatas.Add(street);
                }
                else if ((m = ActionLine.Match(line)).Success)
                {
                    street.Actions.Add(new ActionInHand
                    {
                        Nickname = m.Groups[1].Value,
                        Type = (ActionTypes) Enum.Parse(typeof(ActionTypes), m.Groups[2].Value, true),
                        Amount = m.Groups[3].Success ? ReadAmount(m.Groups[3].Value) : 0,
                        Street = street.Street
                    });
                }
                else if (line == "------ Summary ------")
                {
                    hand.IsPartial = false;
                }
                else if ((m = PotLine.Match(line)).Success)
                {
                    hand.ParseResult = new ParseResult {Rake = ReadAmount(m.Groups[1].Value)};
                }
                else if ((m = SummaryLine.Match(line)).Success)
                {
                    PlayerInHand player = hand.FindPlayer(m.Groups[2].Value);
                    // Set on every summary line, so only the starred player ends with IsHero true.
                    player.IsHero = m.Groups[1].Value == "*";
                    if (player.IsHero)
                    {
                        hand.HasHero = true;
                        hand.Heroname = player.Nickname;
                    }

                    if (m.Groups[3].Success)
                    {
                        // Shown cards replace any cards collected from dealt-card lines.
                        dealtCards[player.Nickname] = m.Groups[3].Value;
                    }

                    player.PotWonAtSd = ReadAmount(m.Groups[4].Value);
                    // "Loses: 2.5" gives -2.5; "Wins: 4" gives 4.
                    player.AmountWonInHand = (m.Groups[5].Value == "Loses" ? -1 : 1) * ReadAmount(m.Groups[6].Value);
                }
            }

            // Done after the loop because summary lines can replace dealt cards and all seats must
            // exist by then.
            foreach (KeyValuePair<string, string> x in dealtCards)
            {
                hand.FindPlayer(x.Key).PocketCards = x.Value.TryParsePocketCards();
            }

            // Run last, once stakes, seats and game are all set.
            hand.GameTypeOption = GameTypeHelper.GetGameTypeOption(hand) ?? GameTypeOption.Unrecognized;
            return hand;
        }
    }
}
