using System.Collections.Generic;
using System.Linq;
using Common;
using Npgsql;
using NpgsqlTypes;
using ProtoBuf.Meta;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// Reads and stores the players' statistics in the player_statistics table.
    /// </summary>
    public class PsdFromDatabaseProvider
    {
        /// <summary>
        /// The report rows are dropped after reading, for callers that only count statistics.
        /// </summary>
        public bool IgnoreReportData;

        /// <summary>
        /// The protobuf model to read with; null for the default one.
        /// </summary>
        public TypeModel PsdProtoModel;

        /// <summary>
        /// Null when the player has no statistics stored.
        /// </summary>
        public PlayerStatisticsData GetPsd(NicknameRoom player)
        {
            byte[] data = "SELECT data FROM player_statistics WHERE nickname = @nickname AND room = @room".ExecuteQuery(
                dr => (byte[])dr[0],
                new NpgsqlParameter("nickname", player.Nickname),
                new NpgsqlParameter("room", (int)player.Room)).FirstOrDefault();
            if (data == null)
                return null;

            var psd = data.Deserialize<PlayerStatisticsData>(PsdProtoModel);
            psd.Player = player;
            if (IgnoreReportData)
                psd.ReportData = new PlayerReportData();
            return psd;
        }

        public void Save(PlayerStatisticsData psd)
        {
            @"INSERT INTO player_statistics (nickname, room, data) VALUES (@nickname, @room, @data)
                ON CONFLICT (nickname, room) DO UPDATE SET data = EXCLUDED.data".ExecuteNonQuery(
                new NpgsqlParameter("nickname", psd.Player.Nickname),
                new NpgsqlParameter("room", (int)psd.Player.Room),
                new NpgsqlParameter("data", NpgsqlDbType.Bytea) { Value = psd.SerializeToBytes() });
        }

        public List<NicknameRoom> GetPlayers()
        {
            return "SELECT nickname, room FROM player_statistics ORDER BY nickname".ExecuteQuery(
                dr => ((string)dr[0]).ToNicknameRoom((Rooms)(int)dr[1]));
        }
    }
}
