/*
 * Holds the live state of one hand: hand-level info, the current street's frame with its per-seat
 * player frames, and a completion flag. Every player lookup and enumeration goes through
 * StreetFrame.PlayerFramesSet, so StreetFrame must be set before any of them is used. FromHand
 * fills HandInfo and StreetFrame from a parsed hand but leaves Pot and PotFrame unset.
 */
namespace ZenreVex.Live
{
    using System;
    using System.Collections.Generic;
    using System.Linq;

    using JalriVo.Common;

    public class HandFrame
    {
        public HandInfo HandInfo;

        public StreetFrame StreetFrame;

        public PotFrame Pot;

        public PotFrame PotFrame;

        public bool IsCompleted;

        public PlayerFrame FindPlayerFrame(int seatNmb)
        {
            return this.StreetFrame.PlayerFramesSet.FindPlayerFrame(seatNmb);
        }

        public PlayerFrame FindPlayerFrame(string nickname)
        {
            return this.StreetFrame.PlayerFramesSet.FindPlayerFrame(nickname);
        }

        /// <summary>
        /// Same lookup as FindPlayerFrame, but a missing seat raises InvalidOperationException
        /// instead of giving null.
        /// </summary>
        public PlayerFrame GetPlayerFrame(int seatNmb)
        {
            return StreetFrame.PlayerFramesSet.FindPlayerFrame(seatNmb)
                ?? throw new InvalidOperationException($"Player on seat {seatNmb} not found in the frame");
        }

        public PlayerFrame GetPlayerFrame(string nickname)
        {
            return StreetFrame.PlayerFramesSet.FindPlayerFrame(nickname)
                ?? throw new InvalidOperationException($"Player with nickname \"{nickname}\" not found in the frame");
        }

        public IEnumerable<PlayerFrame> PlayerFrames => StreetFrame.PlayerFramesSet.PlayerFrames;

        /// <summary>
        /// Gives null when no player in the current street's set is flagged as dealer.
        /// </summary>
        public PlayerFrame Dealer => PlayerFrames.FirstOrDefault(x => x.Player.IsDealer);

        public IEnumerable<PlayerFrame> EnumeratePlayersAfterDealer
        {
            get
            {
                // Sorting by seat number makes list order follow the table, so the rotation below
                // starts from the dealer's seat.
                var sortedFramesList = PlayerFrames.OrderBy(x => x.Player.SeatNmb).ToList();
                // This holds the dealer's index in the sorted list, not a frame.
                var playerFrame = sortedFramesList.IndexOf(s => s.Player.IsDealer);
                return sortedFramesList.RoundEnumerateNext(playerFrame);
            }
        }

        public static HandFrame FromHand(ZenreVex.ParseAndProcess.Hand hand)
        {
            var frame = new HandFrame
                            {
                                HandInfo = HandInfo.FromHand(hand),
                                StreetFrame = StreetFrame.FromHand(hand)
                            };
            return frame;
        }

        public void RemovePlayer(PlayerInfo player)
        {
            StreetFrame.PlayerFramesSet.RemovePlayer(player);
        }
    }
}
