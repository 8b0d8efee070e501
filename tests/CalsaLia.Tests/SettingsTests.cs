using System;
using System.IO;
using Xunit;
using ZenreVex.Config;
using ZenreVex.Poker;

namespace CalsaLia.Tests
{
    /// <summary>
    /// Settings pages: each edits its Config object, which saves to Config\(type).cfg under the
    /// working directory.
    /// </summary>
    public class SettingsTests
    {
        /// <summary>
        /// Runs the test in a folder of its own, so that no saved setting outlives it.
        /// </summary>
        internal static void InTempDirectory(Action test)
        {
            string oldDir = Environment.CurrentDirectory;
            Environment.CurrentDirectory = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"))).FullName;
            try
            {
                test();
            }
            finally
            {
                string dir = Environment.CurrentDirectory;
                Environment.CurrentDirectory = oldDir;
                Directory.Delete(dir, true);
            }
        }

        [Fact]
        public void CurrenciesPage_SavesTheRatesThatAFreshLoadReadsBack() => InTempDirectory(() =>
        {
            var page = new ConfigCurrenciesViewModel();
            page.SetModel(new ConfigCurrencies().Load());
            page.USDToYuanRatio = 6.25;
            page.EuroToUsdRatio = 1.2;
            page.MainCurrency = Currencies.Yuan;
            page.GetModel(new ConfigCurrencies()).Save();

            var loaded = new ConfigCurrencies().Load();
            Assert.Equal(0.16, loaded.YuanToUSDRatio, 10);
            Assert.Equal(1.2, loaded.EuroToUsdRatio, 10);
            Assert.Equal(Currencies.Yuan, loaded.MainCurrency);

            var reopened = new ConfigCurrenciesViewModel();
            reopened.SetModel(loaded);
            Assert.Equal(6.25, reopened.USDToYuanRatio, 10);
        });
        /// <summary>
        /// A game type's kinds exclude each other within their groups (variant, limit, cash or
        /// tournament); the page writes back exactly the flags it holds, with room and ranges.
        /// </summary>
        [Fact]
        public void GameTypePage_KeepsOneKindPerGroupAndWritesItBack()
        {
            var page = new GameTypeViewModel();
            page.SetModel(new GameType {IsHoldem = true, IsLimit = true, IsCash = true, PlayersInHandRange = new ZenreVex.Range(2, 6), TableSizeRange = new ZenreVex.Range(2, 9), BBAmountRange = ZenreVex.Range.ZeroToInf, AnteRange = ZenreVex.Range.ZeroToInf, Room = Rooms.PokerStars});

            page.IsNoLimit = true;
            page.IsOmaha = true;
            page.IsTourney = true;
            Assert.False(page.IsLimit);
            Assert.False(page.IsHoldem);
            Assert.False(page.IsCash);

            page.IsNoLimitOrPotLimit = true;
            Assert.False(page.IsNoLimit);

            GameType saved = page.GetModel(new GameType());
            Assert.True(saved.IsOmaha && saved.IsTourney && saved.IsNoLimitOrPotLimit);
            Assert.False(saved.IsHoldem || saved.IsCash || saved.IsLimit || saved.IsNoLimit);
            Assert.Equal(6, saved.PlayersInHandRange.Right);
            Assert.Equal(Rooms.PokerStars, saved.Room);
        }
    }
}
