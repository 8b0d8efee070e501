using System.Linq;
using ClientServerCommon;
using Xunit;
using ZenreVex;
using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using ZenreVex.Poker;

namespace CalsaLia.Tests
{
    public class StakesAndHandStrengthTests
    {
        /// <summary>
        /// The yuan rate of the currency settings counts for winnings only: at a rate of 0 a 2.00
        /// yuan big blind is still no free stake.
        /// </summary>
        [Fact]
        public void NoCurrencySettingMovesTheLicenceCheck()
        {
            double rate = ConfigCurrencies.I.YuanToUSDRatio;
            ConfigCurrencies.I.YuanToUSDRatio = 0;
            try
            {
                var hand = new Hand {Currency = Currencies.Yuan, BBAmount = 2};
                Assert.False(LicenseProvider.Hits(hand, new TrialInfoAnswer().TrialInfo(null), new LicenseInfoAnswer().SubscriptionInfo(null)));
            }
            finally
            {
                ConfigCurrencies.I.YuanToUSDRatio = rate;
            }
        }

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
