using System.Linq;
using Xunit;
using ZenreVex;
using ZenreVex.Model;

namespace CalsaLia.Tests
{
    public class StakesAndHandStrengthTests
    {
        /// <summary>
        /// Eleven cells, of which only c11 asks for a hand value the hand has not: c1 hits, so
        /// replacing c1 inside c10 or c11 would break the expression.
        /// </summary>
        [Fact]
        public void AnExpressionOverElevenCellsGivesWhatItsCellsGive()
        {
            var proxy = new HandStrengthProxy {Exression = string.Join(" && ", Enumerable.Range(1, 11).Select(i => "c" + i))};
            for (int i = 1; i <= 11; i++)
                proxy.Cells.Add("c" + i, new HandStrengthCardCell {FlopHandValueMask = i == 11 ? HandValues.Underpair : HandValues.None});
            var mask = new HandHsMask {FlopHandValueMask = HandValues.HighCard};

            Assert.False(HandStrengthAnalyzer.HitCase(proxy, mask));
            Assert.False(HandStrengthAnalyzer.Compare(proxy, mask).Case);
            proxy.Exression = "c1 && c10 && !c11";
            Assert.True(HandStrengthAnalyzer.HitCase(proxy, mask));
            Assert.True(HandStrengthAnalyzer.Compare(proxy, mask).Case);
        }
    }
}
