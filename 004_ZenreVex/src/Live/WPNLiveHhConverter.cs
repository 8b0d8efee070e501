/*
 * Turns a live hand into the same plain-text hand history layout: a start record followed by an
 * ordered list of action items. The header, seats, antes, blinds, straddle and dealing lines come
 * from StartHandLive. The action list is then walked once and each item is matched by its type.
 * Deal items print street headers and update the board. Player actions print moves, with nicknames
 * looked up by seat. A summary item prints returned bets, the pot, the board and per-seat lines.
 * The end line is appended after the loop even when no summary item appeared.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Common;
using ZenreVex.Common;
using JalriVo;
using JalriVo.HandHistoryConverter;
using JalriVo.LiveActions;

namespace ZenreVex.Live
{
    public class WPNLiveHhConverter : ILiveActionHhConverter
    {
        private readonly string currencySymbol = "$";

        public StringBuilder Convert(LiveHandActions liveHandActions)
        {
            StringBuilder sb = new StringBuilder();
            
            var startHandLive = liveHandActions.StartHandLive;
            sb.AppendLine($"Game started at: {startHandLive.Date.ToString("yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)}");
            // Omaha or Hold'em is chosen from startHandLive.IsOmaha here, while the dealing lines
            // below take the card count from liveHandActions.IsOmaha.
            sb.AppendLine($"Game ID: {startHandLive.GameNumber} {startHandLive.SBAmount.ToStringInv()}/{startHandLive.BBAmount.ToStringInv()} {currencySymbol}{startHandLive.TableName} ({(startHandLive.IsOmaha ? "Omaha" : "Hold'em")}) {startHandLive.TableSize}-max");
            sb.AppendLine($"Seat {startHandLive.GetDealerSeatNmb()} is the button");
            foreach (var playerSeatInfo in startHandLive.Seats)
            {
                sb.AppendLine($"Seat {playerSeatInfo.SeatNmb}: {playerSeatInfo.Nickname} ({playerSeatInfo.Stacksize.ToStringInv()}).");
            }

            // When the ante is positive, every seat gets an ante line with the same amount.
            if (startHandLive.Ante > 0)
            {
                foreach (var playerSeatInfo in startHandLive.Seats)
                {
                    sb.AppendLine($"Player {playerSeatInfo.Nickname} ante ({startHandLive.Ante.ToStringInv()})");
                }
            }

            sb.AppendLine(
                $"Player {startHandLive.GetSmallBlind().Nickname} has small blind ({startHandLive.SBAmount.ToStringInv()})");
            sb.AppendLine($"Player {startHandLive.GetBigBlind().Nickname} has big blind ({startHandLive.BBAmount.ToStringInv()})");
            if (startHandLive.HasStraddle)
            {
                sb.AppendLine(
                    $"Player {startHandLive.GetStraddlePoster().Nickname} straddle ({startHandLive.Straddle.ToStringInv()})");
            }

            foreach (PlayerSeatInfoLive playerSeatInfo in startHandLive.Seats)
            {
                // Only the hero with known cards gets real card lines. PocketCards is a plain
                // string cut at offsets 0 and 2, plus 4 and 6 for Omaha, so "AhJs" gives "Ah" and
                // "Js". Every other seat, including a hero without cards, gets hidden lines.
                if (playerSeatInfo.IsHero && playerSeatInfo.PocketCards != null)
                {
                    sb.AppendLine($"Player {playerSeatInfo.Nickname} received card: [{playerSeatInfo.PocketCards.Substring(0, 2)}]");
                    sb.AppendLine($"Player {playerSeatInfo.Nickname} received card: [{playerSeatInfo.PocketCards.Substring(2, 2)}]");
                    if (liveHandActions.IsOmaha)
                    {
                      sb.AppendLine($"Player {playerSeatInfo.Nickname} received card: [{playerSeatInfo.PocketCards.Substring(4, 2)}]");
                      sb.AppendLine($"Player {playerSeatInfo.Nickname} received card: [{playerSeatInfo.PocketCards.Substring(6, 2)}]");
                    }

                    continue;
                }

                sb.AppendLine($"Player {playerSeatInfo.Nickname} received a card.");
                sb.AppendLine($"Player {playerSeatInfo.Nickname} received a card.");
                if (liveHandActions.IsOmaha)
                {
                    sb.AppendLine($"Player {playerSeatInfo.Nickname} received a card.");
                    sb.AppendLine($"Player {playerSeatInfo.Nickname} received a card.");
                }
            }

            // currentStreet follows the latest deal. boardAbbreviation stays null until a deal
            // arrives, which keeps the Board line out of the summary.
            Street currentStreet = Street.Preflop;
            var boardAbbreviation = (string) null;
            List<string> foldedPlayers = new List<string>();

            foreach (var action in liveHandActions.Actions)
            {
                // A deal's header uses the street name in upper case. Any street other than Flop
                // or Turn falls to the last branch, which prints TurnBoard and StreetCards.
                if (action is DealLive deal)
                {
                    currentStreet = deal.Street;
                    var street = $"*** {currentStreet.ToString().ToUpper()} ***";
                    if (currentStreet == Street.Flop)
                    {
                        street +=
                            $": [{deal.Board.SplitCards(" ")}]";
                    }
                    else if (currentStreet == Street.Turn)
                    {
                        street +=
                            $": [{deal.FlopBoard.SplitCards(" ")}] [{deal.StreetCards}]";
                    }
                    else
                    {
                        street +=
                            $": [{deal.TurnBoard.SplitCards(" ")}] [{deal.StreetCards}]";
                    }

                    sb.AppendLine(street);
                    // The stored board is replaced by this deal's full board, and continue skips
                    // the checks for the other item types.
                    boardAbbreviation = deal.Board;
                    continue;
                }

                if (action is JalriVo.ActionLive actionLive)
                {
                    // Nicknames come from GetNickname by seat number. The verb is the action type
                    // in lower case plus "s".
                    string logMessage = $"Player {startHandLive.GetNickname(actionLive.SeatNmb)} {actionLive.Type.ToString().ToLower()}s";
                    // An amount is printed only when present and not almost zero. A raise shows
                    // RaiseAmountDifference through .Value, so that must have a value whenever a
                    // raise has a non-zero Amount.
                    if (actionLive.Amount.HasValue && !actionLive.Amount.Value.IsAlmostZero())
                    {
                        logMessage += 
                            $" ({(actionLive.Type == ActionType.Raise ? actionLive.RaiseAmountDifference.Value.ToStringInv() : actionLive.Amount.Value.ToStringInv())})";
                    }

                    sb.AppendLine(logMessage);

                    if (actionLive.Type == ActionType.Fold)
                    {
                        foldedPlayers.Add(startHandLive.GetNickname(actionLive.SeatNmb));
                    }

                    continue;
                }

                if (action is SummaryLive summaryLive)
                {
                    // The lifted comparison is false for a null ReturnedBet, so nulls are filtered
                    // out here. The inner check also drops amounts that are almost zero.
                    foreach (SummaryPlayerInfoLive playerInHand in summaryLive.SummaryPlayerInfos.Where(x => x.ReturnedBet > 0))
                    {
                        if (!playerInHand.ReturnedBet.HasValue || playerInHand.ReturnedBet.Value.IsAlmostZero())
                        {
                            continue;
                        }

                        sb.AppendLine($"Uncalled bet ({playerInHand.ReturnedBet.Value.ToString(System.Globalization.CultureInfo.InvariantCulture)}) returned to {startHandLive.GetNickname(playerInHand.SeatNmb)}");
                    }

                    // The summary block is written inside the loop, once for each summary item
                    // met.
                    sb.AppendLine("------ Summary ------");
                    sb.AppendLine($"Pot: {summaryLive.FinalPot.ToStringInv()}. Rake 0");
                    if (boardAbbreviation != null)
                    {
                        sb.AppendLine($"Board: [{boardAbbreviation.SplitCards(" ")}]");
                    }
                    // Each seat gets one summary line in seat-list order, and the hero's line
                    // starts with "*".
                    foreach (PlayerSeatInfoLive playerInHand in startHandLive.Seats)
                    {
                        var message = "";
                        if (playerInHand.IsHero)
                        {
                            message += "*";
                        }

                        if (playerInHand.PocketCards != null)
                        {
                            message += $"Player {playerInHand.Nickname} shows: " +
                                       $"[{playerInHand.PocketCards.SplitCards(" ")}].";
                        }
                        else
                        {
                            message += $"Player {playerInHand.Nickname} doesn't show cards.";
                        }

                        // A seat with no summary info collects 0 through the ?? fallback. Bets and
                        // Wins are written as 0 for every seat.
                        var summaryPlayerInfo = summaryLive.FindPlayerInfo(playerInHand.SeatNmb);
                        message += $" Bets: 0. Collects: {(summaryPlayerInfo?.PotWon ?? 0).ToStringInv()}. Wins: 0";

                        sb.AppendLine(message);
                    }
                }
            }
            
            // The end line reuses the start record's Date, so it shows the same time as the start
            // line.
            sb.AppendLine($"Game ended at: {startHandLive.Date.ToString("yyyy/MM/dd HH:mm:ss", System.Globalization.CultureInfo.InvariantCulture)}");

            // The builder itself is returned rather than a string, so the caller can append to it
            // or convert it.
            return sb;
        }
    }
}
