/*
 * Holds one board group's counts for a filter. AddData sums another group's cases, opportunities,
 * profit and next actions into this one, and Clone copies it. GetNextHerosActionsStatData creates
 * the next-action set on first use and wraps it in BoardGroupNextActions, whose Increment records
 * an action by passing true as the first argument.
 */
using ProtoBuf;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// Counts of a filter on one group of boards, with the hero's next action there.
    /// </summary>
    [ProtoContract]
    public class BoardGroupStatData
    {
        [ProtoMember(1)]
        public byte BoardGroupId;

        [ProtoMember(2)]
        public int Cases;

        [ProtoMember(3)]
        public int Opportunites;

        [ProtoMember(4)]
        public double ActionProfit;

        [ProtoMember(5)]
        public NextActionStatDataSet NextHerosActions;

        /// <summary>
        /// protobuf-net needs a parameterless constructor by default to create objects when
        /// reading.
        /// </summary>
        public BoardGroupStatData()
        {
        }

        public BoardGroupStatData(byte boardGroupId)
        {
            BoardGroupId = boardGroupId;
        }

        public BoardGroupNextActions GetNextHerosActionsStatData()
        {
            // The new set is stored before it is wrapped, so the wrapper writes into this object's
            // own data. One call leaves NextHerosActions non-null even if nothing is recorded.
            return new BoardGroupNextActions(NextHerosActions ?? (NextHerosActions = new NextActionStatDataSet()));
        }

        public BoardGroupStatData Clone()
        {
            return new BoardGroupStatData(BoardGroupId)
            {
                Cases = Cases,
                Opportunites = Opportunites,
                ActionProfit = ActionProfit,
                NextHerosActions = NextHerosActions?.Clone()
            };
        }

        /// <summary>
        /// AddData does not compare BoardGroupId, so it merges whatever group it is given.
        /// </summary>
        public BoardGroupStatData AddData(BoardGroupStatData other)
        {
            Cases += other.Cases;
            Opportunites += other.Opportunites;
            ActionProfit += other.ActionProfit;
            if (other.NextHerosActions != null)
            {
                if (NextHerosActions == null)
                    NextHerosActions = other.NextHerosActions.Clone();
                else
                    NextHerosActions.AddData(other.NextHerosActions);
            }

            return this;
        }
    }

    /// <summary>
    /// The hero's side of a next-action set.
    /// </summary>
    public class BoardGroupNextActions
    {
        private readonly NextActionStatDataSet _data;

        public BoardGroupNextActions(NextActionStatDataSet data)
        {
            _data = data;
        }

        public void Increment(ActionTypes actionType, bool hitCase, bool hitOpp)
        {
            _data.Increment(true, actionType, hitCase, hitOpp);
        }
    }
}
