/*
 * Protobuf-serializable counter for one hero id, with cases that must never exceed opportunities.
 * Both Increment overloads add to the counters, and the value is derived from them on demand.
 */
using System;
using ZenreVex.DataView;
using ProtoBuf;

namespace ZenreVex.DataModel
{
  [ProtoContract]
  public class StatVsHeroData
  {
    [ProtoMember(1)]
    public byte HeroId;
    [ProtoMember(2)]
    public int Cases;
    [ProtoMember(3)]
    public int Opps;

    public StatValue StatValue => StatValueHelper.GetStatValue(Cases, Opps);

    public void Increment(StatVsHeroData other)
    {
            // Both sums are applied before the check, so when the exception is thrown the object
            // keeps the new totals.
            Cases += other.Cases;
            Opps += other.Opps;
            if (Cases <= Opps)
        return;
      throw new InvalidOperationException(
                $"Cases = {Cases} can't be greater than Opps = {Opps}");
        }

    public void Increment(int cases, int opps)
    {
      Cases += cases;
      Opps += opps;
      // Same order as the other overload: add first, then throw if cases now exceed opps.
      if (Cases <= Opps)
        return;
      throw new InvalidOperationException($"Cases = {Cases} can't be greater than Opps = {Opps}");
    }

    /// <summary>
    /// Field-by-field copy, so later increments on the copy leave this instance unchanged.
    /// </summary>
    public StatVsHeroData Clone()
    {
      return new StatVsHeroData()
            {
                HeroId = HeroId,
                Cases = Cases,
                Opps = Opps
            };
    }
    }
}
