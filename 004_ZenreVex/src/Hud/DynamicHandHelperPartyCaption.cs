/*
 * Turns a raw PartyPoker dynamic-history message into a Hand for the HUD, or returns null if the
 * message is not a usable hand. OnReceived reads the table handle line and an optional SITOUT
 * line, then parses the rest with Hand.FromPartyPokerDynamicHhOrCatch. It then fills in the
 * dynamic-hand fields and adjusts players by sit-out status. The set of game numbers already seen
 * is shared between calls and guarded by padLock.
 */
using Common;
using Gurock.SmartInspect;
using ZenreVex.Database;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Runtime.CompilerServices;

using Log = ZenreVex.Common.LogSessions;

namespace ZenreVex.Hud
{
    /// <summary>
    /// Builds Hand class instance by dynamic history
    /// </summary>
    public class DynamicHandHelperPartyCaption : IDynamicHandHelper
    {
        private readonly IHeronameProvider heronameProvider;
        private object padLock = new object();
        /// <summary>
        /// Remembers GameNumbers already returned, so that only the first message of a hand is
        /// flagged as the startup dynamic hand.
        /// </summary>
        private ExpirableHashSet<long> startupDynamicHands = new ExpirableHashSet<long>(10000);
        private IRegHelper regHelper;

        public DynamicHandHelperPartyCaption(IHeronameProvider heronameProvider, IRegHelper regHelper)
        {
            this.heronameProvider = heronameProvider;
            this.regHelper = regHelper;
        }

        public Hand OnReceived(string msg)
        {
            // The whole parse runs under the lock, so concurrent messages cannot race on
            // startupDynamicHands.
            lock (padLock)
            {
                try
                {
                    ((Session)Log.Hud).LogString("PP Dynamic", msg);

                    // Messages without a "Dealt to " line are ignored before any parsing is done.
                    if (!msg.Contains("Dealt to "))
                        return null;

                    // The handle is hex, so "HANDLE=1A2B" gives the pointer value 6699. The handle
                    // line is then cut off before the next prefix check.
                    var tableHwnd =
                        new IntPtr(
                            long.Parse(StringExtensions.BetweenFirstAndNext(msg, "HANDLE=", "\r\n", 0),
                                NumberStyles.HexNumber));
                    msg = msg.FromFirstToEnd("\r\n");

                    string sitStatus = null;
                    if (msg.StartsWith("SITOUT"))
                    {
                        sitStatus = StringExtensions.BetweenFirstAndNext(msg, "SITOUT=", "\r\n", 0);
                        msg = msg.FromFirstToEnd("\r\n");
                    }

                    if (msg.StartsWith("#Game"))
                        msg = msg.FromFirstToEnd("\r\n");

                    // A hand counts only if some player posted the big blind first and some player
                    // posted the small blind first. Otherwise null is returned.
                    var replayerHand = Hand.FromPartyPokerDynamicHhOrCatch(msg, regHelper, tableHwnd);
                    if (replayerHand == null || !replayerHand.Players.Any(x => x.PostedBigBlindFirst)
                        || !replayerHand.Players.Any(x => x.PostedSmallBlindFirst))
                        return null;

                    replayerHand.IsDynamic = true;
                    replayerHand.TableHwnd = tableHwnd;
                    // The hand is in its initial state when no action has been recorded on any
                    // street yet.
                    replayerHand.IsInInitialState = !replayerHand.GetAllActions().Any();
                    if (replayerHand.Heroname == null)
                        replayerHand.Heroname = heronameProvider.GetHeroname(replayerHand.Room,
                            replayerHand.Players.Select(x => x.Nickname).ToList());

                    if (sitStatus != null)
                    {
                        // SITOUT is hex. Each seat index i below TableSize is tested with GetBits,
                        // and index i matches SeatNmb i + 1, so index 0 is seat 1.
                        var sitStatusBits = int.Parse(sitStatus, NumberStyles.HexNumber);
                        for (var i = 0; i < replayerHand.TableSize; ++i)
                        {
                            if (ZenreVex.Common.BitHelper.GetBits(sitStatusBits, 1, i) <= 0)
                                continue;

                            // In tournaments, flagged players stay in the hand and are only marked
                            // as sitting out.
                            if (replayerHand.IsTourney)
                            {
                                var player = replayerHand.Players.FirstOrDefault(x => x.SeatNmb == i + 1);
                                if (player == null)
                                    continue;

                                player.IsSittingOut = true;
                                continue;
                            }

                            // In cash games, a flagged player is removed, but only if they have no
                            // action on any street.
                            var cashPlayer = replayerHand.Players.FirstOrDefault(x => x.SeatNmb == i + 1);
                            if (cashPlayer == null ||
                                replayerHand.StreetDatas.Any(s => s.Actions.Any(a => a.Nickname == cashPlayer.Nickname)))
                                continue;

                            replayerHand.Players.Remove(cashPlayer);
                        }
                    }

                    replayerHand.SideSoftware = SideSoftware.PartyCaption;
                    if (!startupDynamicHands.Contains(replayerHand.GameNumber))
                    {
                        replayerHand.IsStartupDynamicHand = true;
                        startupDynamicHands.AddExpirable(replayerHand.GameNumber);
                    }

                    return replayerHand;
                }
                catch (Exception ex)
                {
                    // Any failure is logged together with the current message text and gives null,
                    // so callers never see the exception.
                    Log.Hud.LogExceptionUnique("in HandBuilderPartyCaption.OnmsgReceived\n" + msg, ex);
                }

                return null;
            }
        }

        public string GetHandDynamicId(string msg)
        {
            // Returns the first element of GetStrokes for the message.
            var strokes = StringExtensions.GetStrokes(msg);
            var dynamicId = strokes[0];
            return dynamicId;
        }
    }
}
