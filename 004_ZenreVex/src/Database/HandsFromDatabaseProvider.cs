using System.Linq;
using System.Text;
using Common;
using Npgsql;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.Database
{
    /// <summary>
    /// Reads stored hands back by their id in the hands table.
    /// </summary>
    public static class HandsFromDatabaseProvider
    {
        /// <summary>
        /// The processed hand; null when no hand has the id.
        /// </summary>
        public static Hand GetHand(int handId)
        {
            var handHistory = "SELECT hand_history FROM hands WHERE hand_id = @id"
                .ExecuteQuery(dr => (string)dr[0], new NpgsqlParameter("id", handId))
                .FirstOrDefault();
            if (handHistory == null)
                return null;

            var hand = Hand.FromHandHistory(new StringBuilder(handHistory))?.Process(Workflow.Get<IRegHelper>());
            if (hand != null)
                hand.IdInDatabase = handId;
            return hand;
        }
    }
}
