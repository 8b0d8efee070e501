/*
 * Reads one seat line in order (seat number, then nickname, then optionally stack size), each read
 * continuing from where the previous one left the shared reader.
 */
using System;
using ZenreVex.ParseAndProcess.Parsers;

namespace ZenreVex.ParseAndProcess
{
    public class PlayerSeatReader : IPlayerSeatReader
    {
        public PlayerParsedData ReadPlayerOnSeat(StringReader reader, bool readStacksize)
        {
            PlayerParsedData data;

            // The nickname ends at the last '(' in the line, so a '(' inside the nickname doesn't
            // cut it short.
            data = new PlayerParsedData
            {
                SeatNmb = reader.Skip(5).ReadInt().Value,
                Nickname = reader.Skip(2).ReadUntil(reader.Stroke.LastIndexOf('(')).TrimEnd()
            };

            if (readStacksize)
            {
                data.Stacksize = reader.Skip(1).ReadDouble();
            }

            return data;
        }
    }
}
