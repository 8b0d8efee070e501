/*
 * Holds one player's cash-game results as money amounts and big-blind amounts, together with the
 * number of hands they cover. FromPlayerInHand builds a one-hand record and Add merges records
 * into running totals. Clone makes an independent copy, and WinRate and EvWinRate turn the totals
 * into per-100-hand rates. The ProtoMember numbers tie each stored value to its slot in the
 * protobuf serialization.
 */
using System.Runtime.CompilerServices;

using ZenreVex.Common;
using ZenreVex.Config;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;

namespace ZenreVex.DataModel
{
    [ProtoBuf.ProtoContract]
    public class PlayerStatisticsWinData
    {
        #region Members

        private double _netWon;
        private double _allinEv;

        private double _netWonFromHero;
        private double _netWonInBB;
        private double _allinEvInBB;

        /// <summary>
        /// Starts at zero, so both win rates return 0 until hands are added.
        /// </summary>
        private int _handsCount = 0;

        #endregion

        #region Properties

        /// <summary>
        /// Protobuf matches fields by these numbers, so renumbering makes existing serialized data
        /// load into the wrong properties.
        /// </summary>
        [ProtoBuf.ProtoMember(1)]
        public double NetWon { [MethodImpl(MethodImplOptions.NoInlining)] get { return _netWon; } [MethodImpl(MethodImplOptions.NoInlining)] set { _netWon = value; } }
        [ProtoBuf.ProtoMember(2)]
        public double AllinEv { [MethodImpl(MethodImplOptions.NoInlining)] get { return _allinEv; } [MethodImpl(MethodImplOptions.NoInlining)] set { _allinEv = value; } }
        [ProtoBuf.ProtoMember(3)]
        public double NetWonFromHero { [MethodImpl(MethodImplOptions.NoInlining)] get { return _netWonFromHero; } [MethodImpl(MethodImplOptions.NoInlining)] set { _netWonFromHero = value; } }
        [ProtoBuf.ProtoMember(4)]
        public double NetWonInBB { [MethodImpl(MethodImplOptions.NoInlining)] get { return _netWonInBB; } [MethodImpl(MethodImplOptions.NoInlining)] set { _netWonInBB = value; } }
        [ProtoBuf.ProtoMember(5)]
        public double AllinEvInBB { [MethodImpl(MethodImplOptions.NoInlining)] get { return _allinEvInBB; } [MethodImpl(MethodImplOptions.NoInlining)] set { _allinEvInBB = value; } }
        [ProtoBuf.ProtoMember(6)]
        public int HandsCount { [MethodImpl(MethodImplOptions.NoInlining)] get { return _handsCount; } [MethodImpl(MethodImplOptions.NoInlining)] set { _handsCount = value; } }

        /// <summary>
        /// Big blinds won per 100 hands. For example, 15 BB over 300 hands gives 15 * 100 / 300 =
        /// 5. A zero or negative count returns 0 and avoids the division.
        /// </summary>
        public double WinRate { [MethodImpl(MethodImplOptions.NoInlining)] get { return HandsCount <= 0 ? 0 : NetWonInBB * 100 / HandsCount; } }

        /// <summary>
        /// Uses the same formula as WinRate but with all-in-EV big blinds, so the gap between the
        /// two shows how all-in luck affected the result.
        /// </summary>
        public double EvWinRate { [MethodImpl(MethodImplOptions.NoInlining)] get { return HandsCount <= 0 ? 0 : AllinEvInBB * 100 / HandsCount; } }

        #endregion

        #region Methods

        /// <summary>
        /// Sums every field, hand count included, into this instance, so rates read afterwards are
        /// weighted by hands. The argument is left unchanged.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void Add(PlayerStatisticsWinData data)
        {
            NetWon += data.NetWon;
            AllinEv += data.AllinEv;

            NetWonFromHero += data.NetWonFromHero;
            NetWonInBB += data.NetWonInBB;
            AllinEvInBB += data.AllinEvInBB;

            HandsCount += data.HandsCount;
        }

        /// <summary>
        /// Every field is a value type, so the copy shares nothing with the source.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public PlayerStatisticsWinData Clone()
        {
            return new PlayerStatisticsWinData()
            {
                NetWon = NetWon,
                AllinEv = AllinEv,
                NetWonFromHero = NetWonFromHero,
                NetWonInBB = NetWonInBB,
                AllinEvInBB = AllinEvInBB,
                HandsCount = HandsCount
            };
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static PlayerStatisticsWinData FromPlayerInHand(PlayerInHand player, Hand hand)
        {
            // The hand's amounts are converted from the hand's own currency into the configured
            // main currency.
            var amountWonInHand = player.AmountWonInHand.ConvertCurrencies(hand.Currency, ConfigCurrencies.I.MainCurrency);

            // The big-blind values divide the unconverted amounts by the hand's big blind, which
            // is in the same currency, so the ratio does not need conversion. For example, winning
            // 4 at a 0.5 big blind gives 8 BB. AllinEv subtracts AllInEvDiff from the amount won.
            var data = new PlayerStatisticsWinData()
            {
                HandsCount = 1,
                NetWon = amountWonInHand,
                AllinEv = amountWonInHand - player.AllInEvDiff.ConvertCurrencies(hand.Currency, ConfigCurrencies.I.MainCurrency),
                NetWonFromHero = player.AmountWonFromHero.ConvertCurrencies(hand.Currency, ConfigCurrencies.I.MainCurrency),
                NetWonInBB = player.AmountWonInHand / hand.BBAmount,
                AllinEvInBB = (player.AmountWonInHand - player.AllInEvDiff) / hand.BBAmount,
            };
            return data;
        }

        #endregion
    }
}
