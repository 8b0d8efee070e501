using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using Common;
using ZenreVex.Common;
using ZenreVex.Database;
using ZenreVex.Hud;
using ZenreVex.Model;
using ZenreVex.Poker;

namespace ZenreVex.ParseAndProcess
{
    public partial class Hand
    {
        /// <summary>
        /// The first message the side software sent for the hand's game.
        /// </summary>
        public bool IsStartupDynamicHand;

        private static readonly Regex PpGameLine = new Regex(@"Hand History for Game (\d+)");
        private static readonly Regex PpStakesLine = new Regex(@"^\$?([\d.,]+)/\$?([\d.,]+) .*?(Texas Hold'em|Omaha)");
        private static readonly Regex PpTableLine = new Regex(@"^Table (.+?) \(");
        private static readonly Regex PpTableSizeLine = new Regex(@"^Total number of players : \d+/(\d+)");
        private static readonly Regex PpButtonLine = new Regex(@"^Seat (\d+) is the button");
        private static readonly Regex PpSeatLine = new Regex(@"^Seat (\d+): (.+?) \( \$?([\d.,]+)");
        private static readonly Regex PpPostLine = new Regex(@"^(.+?) posts (small blind|big blind|ante) \[\$?([\d.,]+)");
        private static readonly Regex PpDealtLine = new Regex(@"^Dealt to (.+?) \[\s*(.+?)\s*\]");
        private static readonly Regex PpStreetLine = new Regex(@"^\*\* Dealing (Flop|Turn|River) \*\* \[(.+)\]");
        private static readonly Regex PpActionLine = new Regex(@"^(.+?) (folds|checks|calls|bets|raises|is all-In)\s*(?:\[\$?([\d.,]+))?");

        /// <summary>
        /// Reads the PartyPoker hand history the caption tool sends while a hand is played, and
        /// processes it; null when it cannot be read or processed (the cause is logged).
        /// Amounts in it are what each action adds, as Process expects of this room.
        /// </summary>
        public static Hand FromPartyPokerDynamicHhOrCatch(string hh, IRegHelper regHelper, IntPtr tableHwnd)
        {
            try
            {
                return ReadPartyPokerHandHistory(hh, tableHwnd).Process(regHelper);
            }
            catch (Exception e)
            {
                LogSessions.Hud.LogExceptionUnique("in Hand.FromPartyPokerDynamicHhOrCatch\n" + hh, e);
                return null;
            }
        }

        private static Hand ReadPartyPokerHandHistory(string hh, IntPtr tableHwnd)
        {
            var hand = new Hand
            {
                HH = new StringBuilder(hh),
                HHString = hh,
                Room = Rooms.PartyPoker,
                HhFormatRoom = Rooms.PartyPoker,
                Currency = Currencies.Dollar,
                TableHwnd = tableHwnd,
                DatePlayed = DateTime.Now,
                IsDynamic = true
            };

            int buttonSeat = 0;
            var street = new StreetData { Street = Streets.Preflop };
            hand.StreetDatas.Add(street);
            var streetBets = new Dictionary<string, double>();
            Match m;

            foreach (string line in hh.GetStrokes().Select(x => x.Trim()).Where(x => x.Length > 0))
            {
                if ((m = PpGameLine.Match(line)).Success)
                {
                    hand.GameNumber = long.Parse(m.Groups[1].Value);
                }
                else if (line.StartsWith("Trny:"))
                {
                    hand.IsTourney = true;
                }
                else if ((m = PpStakesLine.Match(line)).Success)
                {
                    hand.SBAmount = ReadPpAmount(m.Groups[1].Value);
                    hand.BBAmount = ReadPpAmount(m.Groups[2].Value);
                    hand.IsOmaha = m.Groups[3].Value == "Omaha";
                    hand.IsPotLimit = line.Contains(" PL ");
                    hand.IsLimit = line.Contains(" FL ");
                }
                else if ((m = PpTableLine.Match(line)).Success)
                {
                    hand.TableName = m.Groups[1].Value;
                }
                else if ((m = PpTableSizeLine.Match(line)).Success)
                {
                    hand.TableSize = int.Parse(m.Groups[1].Value);
                }
                else if ((m = PpButtonLine.Match(line)).Success)
                {
                    buttonSeat = int.Parse(m.Groups[1].Value);
                }
                else if ((m = PpSeatLine.Match(line)).Success)
                {
                    int seat = int.Parse(m.Groups[1].Value);
                    hand.Players.Add(new PlayerInHand(hand) { SeatNmb = seat, Nickname = m.Groups[2].Value, InitialStacksize = ReadPpAmount(m.Groups[3].Value), IsDealer = seat == buttonSeat });
                }
                else if ((m = PpPostLine.Match(line)).Success)
                {
                    PlayerInHand player = hand.FindPlayer(m.Groups[1].Value);
                    double amount = ReadPpAmount(m.Groups[3].Value);
                    if (m.Groups[2].Value == "ante")
                    {
                        hand.Ante = amount;
                        player.PostedAnteAmount = amount;
                        continue;
                    }

                    if (m.Groups[2].Value == "small blind")
                    {
                        player.PostedSmallBlindFirst = true;
                        player.PostedSmallBlindAmount = amount;
                        if (hand.IsTourney) hand.SBAmount = amount;
                    }
                    else
                    {
                        player.PostedBigBlindFirst = true;
                        player.PostedBigBlindAmount = amount;
                        if (hand.IsTourney) hand.BBAmount = amount;
                    }

                    streetBets[player.Nickname] = amount;
                }
                else if ((m = PpDealtLine.Match(line)).Success)
                {
                    hand.HasHero = true;
                    hand.Heroname = m.Groups[1].Value;
                    hand.FindPlayer(hand.Heroname).PocketCards = m.Groups[2].Value.Replace(",", "").RemoveSpaces().TryParsePocketCards();
                }
                else if ((m = PpStreetLine.Match(line)).Success)
                {
                    street = new StreetData
                    {
                        Street = m.Groups[1].Value == "Flop" ? Streets.Flop : m.Groups[1].Value == "Turn" ? Streets.Turn : Streets.River,
                        StreetBoardCards = m.Groups[2].Value.Replace(",", "").RemoveSpaces().ReadCards()
                    };
                    hand.StreetDatas.Add(street);
                    streetBets.Clear();
                }
                else if ((m = PpActionLine.Match(line)).Success && hand.FindPlayer(m.Groups[1].Value) != null)
                {
                    string nickname = m.Groups[1].Value;
                    double added = m.Groups[3].Success ? ReadPpAmount(m.Groups[3].Value) : 0;
                    double before = streetBets.GetValue(nickname);
                    double maxBet = streetBets.Values.DefaultIfEmpty(0).Max();
                    ActionTypes type;
                    switch (m.Groups[2].Value)
                    {
                        case "folds": type = ActionTypes.Fold; break;
                        case "checks": type = ActionTypes.Check; break;
                        case "calls": type = ActionTypes.Call; break;
                        case "bets": type = ActionTypes.Bet; break;
                        case "raises": type = ActionTypes.Raise; break;
                        // All-in: a call when it does not top the bet faced, else a bet or raise.
                        default: type = (before + added).IsLessOrEqual(maxBet) ? ActionTypes.Call : maxBet.IsAlmostZero() ? ActionTypes.Bet : ActionTypes.Raise; break;
                    }

                    streetBets[nickname] = before + added;
                    street.Actions.Add(new ActionInHand
                    {
                        Nickname = nickname,
                        Type = type,
                        Amount = added,
                        Street = street.Street,
                        ParsedData = { IsAllin = m.Groups[2].Value == "is all-In" ? true : (bool?)null }
                    });
                }
            }

            hand.GameTypeOption = GameTypeHelper.GetGameTypeOption(hand) ?? GameTypeOption.Unrecognized;
            return hand;
        }

        private static double ReadPpAmount(string amount)
        {
            return double.Parse(amount.Replace(",", ""), CultureInfo.InvariantCulture);
        }
    }
}
