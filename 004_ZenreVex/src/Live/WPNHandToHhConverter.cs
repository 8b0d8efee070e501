/*
 * Turns a parsed Hand into a plain-text hand history, appending one line per event to a single
 * StringBuilder. Convert writes in a fixed order. First come the header, button, seats, antes,
 * blinds, optional straddle and the dealing lines. Then, for each street, it writes the board line
 * and that street's actions. Unless the hand is partial, it ends with returned bets, the pot and
 * board summary, one result line per player and an end line. The start and end times both come
 * from DatePlayed.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Common;
using ZenreVex.Common;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.Live
{
    public class WPNHandToHhConverter : IHandToHhConverter
    {
        /// <summary>
        /// Prefixed directly to the table name in the Game ID line, so a table named "T1" is
        /// written as "$T1".
        /// </summary>
        private readonly string currencySymbol = "$";

        public string Convert(Hand hand)
        {
            StringBuilder sb = new StringBuilder();
            // The format uses a 24-hour clock and the invariant culture, so the line's layout does
            // not change with the machine's locale.
            sb.AppendLine($"Game started at: {hand.DatePlayed.ToString("yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)}");
            sb.AppendLine(
                $"Game ID: {hand.GameNumber} {hand.SBAmount.ToStringInv()}/{hand.BBAmount.ToStringInv()} {currencySymbol}{hand.TableName} ({(hand.IsOmaha ? "Omaha" : "Hold'em")}) {hand.TableSize}-max");
            sb.AppendLine($"Seat {hand.GetDealer().SeatNmb} is the button");
            foreach (PlayerInHand player in hand.Players)
            {
                sb.AppendLine($"Seat {player.SeatNmb}: {player.Nickname} ({player.InitialStacksize.ToStringInv()}).");
            }

            // When the ante is positive, every player gets an ante line with the same amount. A
            // zero ante writes no ante lines.
            if (hand.Ante > 0)
            {
                foreach (PlayerInHand player in hand.Players)
                {
                    sb.AppendLine($"Player {player.Nickname} ante ({hand.Ante.ToStringInv()})");
                }
            }

            sb.AppendLine(
                $"Player {hand.GetSmallBlindPlayer().Nickname} has small blind ({hand.SBAmount.ToStringInv()})");
            sb.AppendLine($"Player {hand.GetBigBlindPlayer().Nickname} has big blind ({hand.BBAmount.ToStringInv()})");
            if (hand.HasStraddle)
            {
                sb.AppendLine(
                    $"Player {hand.GetStraddlePlayer().Nickname} straddle ({hand.Straddle.ToStringInv()})");
            }

            // Each player gets two dealing lines, or four for Omaha. Only the hero with known
            // pocket cards gets the real cards; everyone else gets hidden "received a card."
            // lines.
            foreach (PlayerInHand player in hand.Players)
            {
                // Because this check runs first, the hero branch below is reached only with
                // non-null pocket cards.
                if (player.PocketCards == null)
                {
                    sb.AppendLine($"Player {player.Nickname} received a card.");
                    sb.AppendLine($"Player {player.Nickname} received a card.");
                    if (hand.IsOmaha)
                    {
                        sb.AppendLine($"Player {player.Nickname} received a card.");
                        sb.AppendLine($"Player {player.Nickname} received a card.");
                    }

                    continue;
                }

                if (player.IsHero)
                {
                    // AbbreviationAhJs is cut into two-character pieces, one per card. For "AhJs",
                    // offsets 0 and 2 give "Ah" and "Js". Omaha also reads offsets 4 and 6, so the
                    // string needs eight characters there.
                    sb.AppendLine(
                        $"Player {player.Nickname} received card: [{player.PocketCards?.AbbreviationAhJs.Substring(0, 2)}]");
                    sb.AppendLine(
                        $"Player {player.Nickname} received card: [{player.PocketCards?.AbbreviationAhJs.Substring(2, 2)}]");
                    if (hand.IsOmaha)
                    {
                        sb.AppendLine(
                            $"Player {player.Nickname} received card: [{player.PocketCards?.AbbreviationAhJs.Substring(4, 2)}]");
                        sb.AppendLine(
                            $"Player {player.Nickname} received card: [{player.PocketCards?.AbbreviationAhJs.Substring(6, 2)}]");
                    }

                    continue;
                }

                sb.AppendLine($"Player {player.Nickname} received a card.");
                sb.AppendLine($"Player {player.Nickname} received a card.");
                if (hand.IsOmaha)
                {
                    sb.AppendLine($"Player {player.Nickname} received a card.");
                    sb.AppendLine($"Player {player.Nickname} received a card.");
                }
            }

            // boardAbbreviation stays null when only preflop is played, and that leaves the Board
            // line out of the summary.
            Streets currentStreet = Streets.Preflop;
            var boardAbbreviation = (string) null;
            List<string> foldedPlayers = new List<string>();

            foreach (StreetData streetData in hand.StreetDatas)
            {
                currentStreet = streetData.Street;
                // Preflop gets no header. Other streets print the enum name in upper case, such as
                // "*** FLOP ***".
                if (currentStreet != Streets.Preflop)
                {
                    var street = $"*** {currentStreet.ToString().ToUpper()} ***";
                    if (currentStreet == Streets.Flop)
                    {
                        // The flop prints the whole board in one bracket. The turn and river print
                        // the earlier board, from FlopCards or TurnCards, in one bracket and
                        // BoardStreetCard in a second bracket.
                        street +=
                            $": [{streetData.BoardCards.ToCardsString().SplitCards(" ")}]";
                    }
                    else if (currentStreet == Streets.Turn)
                    {
                        street +=
                            $": [{streetData.BoardCards.FlopCards().ToCardsString().SplitCards(" ")}] " +
                            $"[{streetData.BoardStreetCard}]";
                    }
                    else if (currentStreet == Streets.River)
                    {
                        street +=
                            $": [{streetData.BoardCards.TurnCards().ToCardsString().SplitCards(" ")}] " +
                            $"[{streetData.BoardStreetCard}]";
                    }

                    sb.AppendLine(street);
                    // This is overwritten on every street, so after the loop it holds the board of
                    // the last street reached.
                    boardAbbreviation = streetData.BoardCards?.ToCardsString();
                }

                foreach (ActionInHand action in streetData.Actions)
                {
                    // The verb is the action type's name in lower case plus "s", so Call becomes
                    // "calls" and Raise becomes "raises".
                    string logMessage = $"Player {action.Nickname} {action.Type.ToString().ToLower()}s";
                    // Amounts that are almost zero, such as on checks and folds, are written with
                    // no bracketed amount.
                    if (action.Amount.IsAlmostZero())
                    {
                        sb.AppendLine(logMessage);
                    }
                    else
                    {
                        // A raise shows AmountInvestedByAction in brackets; every other type shows
                        // Amount.
                        sb.AppendLine(logMessage +
                                      $" ({(action.Type == ActionTypes.Raise ? action.AmountInvestedByAction.ToStringInv() : action.Amount.ToStringInv())})");
                    }

                    if (action.Type == ActionTypes.Fold)
                    {
                        foldedPlayers.Add(action.Nickname);
                    }
                }
            }

            // A partial hand stops after the actions, with no returned bets, summary or end line.
            if (hand.IsPartial)
            {
                return sb.ToString();
            }

            // The filter keeps only positive returned bets, and IsAlmostZero below also drops tiny
            // positive ones.
            foreach (var playerInHand in hand.Players.Where(x => x.ReturnedBet > 0))
            {
                if (playerInHand.ReturnedBet.IsAlmostZero())
                {
                    continue;
                }

                sb.AppendLine($"Uncalled bet ({playerInHand.ReturnedBet.ToString(System.Globalization.CultureInfo.InvariantCulture)}) returned to {playerInHand.Nickname}");
            }

            sb.AppendLine("------ Summary ------");
            sb.AppendLine($"Pot: {hand.FinalPotSize.ToStringInv()}. Rake 0");
            if (boardAbbreviation != null)
            {
                sb.AppendLine($"Board: [{boardAbbreviation.SplitCards(" ")}]");
            }
            foreach (PlayerInHand player in hand.Players)
            {
                var message = "";
                if (player.IsHero)
                {
                    message += "*";
                }
                if (player.PocketCards != null)
                {
                    message += $"Player {player.Nickname} shows: " +
                               $"[{player.PocketCards?.AbbreviationAhJs.SplitCards(" ")}].";
                }
                else
                {
                    message += $"Player {player.Nickname} doesn't show cards.";
                }

                // A negative result is written as "Loses" with its absolute value, so -3.5 gives
                // "Loses: 3.5". A zero or positive result is written as "Wins".
                if (player.AmountWonInHand.IsLessZero())
                {
                    message += $" Bets: {player.InvestmentInHand.ToStringInv()}. Collects: {player.PotWonAtSd.ToStringInv()}. Loses: {System.Math.Abs(player.AmountWonInHand).ToStringInv()}";
                }
                else
                {
                    message += $" Bets: {player.InvestmentInHand.ToStringInv()}. Collects: {player.PotWonAtSd.ToStringInv()}. Wins: {player.AmountWonInHand.ToStringInv()}";
                }

                sb.AppendLine(message);
            }
            
            // The end line reuses DatePlayed, so it shows the same time as the start line.
            sb.AppendLine($"Game ended at: {hand.DatePlayed.ToString("yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)}");

            return sb.ToString();
        }
    }
}
