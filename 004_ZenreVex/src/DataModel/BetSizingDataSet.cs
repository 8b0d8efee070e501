/*
 * Accumulates, per bet sizing option id, how often a filter's option was a case or an opportunity,
 * the profit summed over cases, and the hero's next actions after those cases. Increment adds one
 * checked hand and creates the entry for an id it has not seen. AddData merges another set into
 * this one, adding clones of entries this set lacks rather than the entries themselves. Clone
 * copies each entry through its own Clone.
 */
using System.Collections.Generic;
using System.Linq;
using ProtoBuf;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace ZenreVex.DataModel
{
    /// <summary>
    /// Counts of one bet sizing option of a filter.
    /// </summary>
    [ProtoContract]
    public class BetSizingStatData
    {
        [ProtoMember(1)]
        public int Id;

        [ProtoMember(2)]
        public int Cases;

        [ProtoMember(3)]
        public int Opportunities;

        [ProtoMember(4)]
        public double ActionProfit;

        [ProtoMember(5)]
        public NextActionStatDataSet NextHerosActions;

        public BetSizingStatData Clone()
        {
            return new BetSizingStatData
            {
                Id = Id,
                Cases = Cases,
                Opportunities = Opportunities,
                ActionProfit = ActionProfit,
                NextHerosActions = NextHerosActions?.Clone()
            };
        }
    }

    /// <summary>
    /// Counts of a filter per bet sizing option id.
    /// </summary>
    [ProtoContract]
    public class BetSizingDataSet
    {
        [ProtoMember(1)]
        public List<BetSizingStatData> Datas = new List<BetSizingStatData>();

        public BetSizingStatData Get(int id)
        {
            // The search is linear, and ids stay unique because Increment and AddData add an entry
            // only when Get finds none.
            return Datas.FirstOrDefault(x => x.Id == id);
        }

        public void Increment(int id, bool hitCase, bool hitOpp, ActionTypes hitedActionType, ActionInHand nextHerosAction, double actionProfit)
        {
            var data = Get(id);
            if (data == null)
            {
                data = new BetSizingStatData { Id = id };
                Datas.Add(data);
            }

            // The two flags are counted independently. For example, hitCase true with hitOpp false
            // adds 1 to Cases and nothing to Opportunities.
            data.Cases += hitCase ? 1 : 0;
            data.Opportunities += hitOpp ? 1 : 0;
            // Profit and the next action are added only for a case, so an opportunity that is not
            // a case adds to Opportunities alone.
            if (hitCase)
            {
                data.ActionProfit += actionProfit;
                if (nextHerosAction != null)
                {
                    (data.NextHerosActions ?? (data.NextHerosActions = new NextActionStatDataSet()))
                        .Increment(true, nextHerosAction.Type, true, true);
                }
            }
        }

        public BetSizingDataSet Clone()
        {
            return new BetSizingDataSet { Datas = Datas.Select(x => x.Clone()).ToList() };
        }

        public BetSizingDataSet AddData(BetSizingDataSet other)
        {
            foreach (var otherData in other.Datas)
            {
                var data = Get(otherData.Id);
                if (data == null)
                {
                    Datas.Add(otherData.Clone());
                    continue;
                }

                data.Cases += otherData.Cases;
                data.Opportunities += otherData.Opportunities;
                data.ActionProfit += otherData.ActionProfit;
                if (otherData.NextHerosActions != null)
                {
                    // The first incoming next-action set is taken as a clone, so later increments
                    // here go into the copy rather than into other's set.
                    if (data.NextHerosActions == null)
                        data.NextHerosActions = otherData.NextHerosActions.Clone();
                    else
                        data.NextHerosActions.AddData(otherData.NextHerosActions);
                }
            }

            // AddData returns this same set, so merges can be chained.
            return this;
        }
    }
}
