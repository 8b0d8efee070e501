/*
 * Holds exchange rates and the main currency from a ConfigCurrencies model as properties that each
 * raise a change notification when set. SetModel copies the model into those properties, and
 * GetModel writes them back into the passed model and returns it. The model stores yuan and rupee
 * as foreign-to-USD rates, but they are shown as USD-to-foreign, so both methods invert those two
 * rates.
 */
using System;
using System.Collections.Generic;

namespace ZenreVex.Config
{
    public class ConfigCurrenciesViewModel : ConfigViewModelBase<ConfigCurrencies>
    {
        private List<Poker.Currencies> _availableCurrencieses;
        private double _euroToUsdRatio;
        private double _pountToUsdRatio;
        private double _uSDToIndianRupeeRatio;
        private double _uSDToYuanRatio;
        private Poker.Currencies _mainCurrency;

        public override void SetModel(ConfigCurrencies model)
        {
            EuroToUsdRatio = model.EuroToUsdRatio;
            PountToUsdRatio = model.PountToUsdRatio;
            MainCurrency = model.MainCurrency;
            // The inverted rates are rounded to two decimals for display: a YuanToUSDRatio of 0.14
            // gives 1/0.14 = 7.142857, shown as 7.14. A model value of 0 yields an infinite
            // double, not an exception.
            USDToYuanRatio = Math.Round(1 / model.YuanToUSDRatio, 2);
            USDToIndianRupeeRatio = Math.Round(1 / model.RupeeToUsdRatio, 2);
        }

        public override ConfigCurrencies GetModel(ConfigCurrencies model)
        {
            model.EuroToUsdRatio = EuroToUsdRatio;
            model.PountToUsdRatio = PountToUsdRatio;
            model.MainCurrency = MainCurrency;
            // This inverts the rounded displayed value without rounding again, so a load followed
            // by a save can change the model. For example, 0.14 comes back as 1/7.14 ≈ 0.140056.
            model.YuanToUSDRatio = 1 / USDToYuanRatio;
            model.RupeeToUsdRatio = 1 / USDToIndianRupeeRatio;

            return model;
        }

        /// <summary>
        /// Unlike the other properties, this setter raises no change notification, so a binding is
        /// not told when the list is replaced.
        /// </summary>
        public List<Poker.Currencies> AvailableCurrencieses
        {
            get { return _availableCurrencieses; }
            set { _availableCurrencieses = value; }
        }

        public double EuroToUsdRatio
        {
            get { return _euroToUsdRatio; }
            set
            {
                _euroToUsdRatio = value;
                RaisePropertyChanged(() => EuroToUsdRatio);
            }
        }
        public double PountToUsdRatio
        {
            get { return _pountToUsdRatio; }
            set
            {
                _pountToUsdRatio = value;
                RaisePropertyChanged(() => PountToUsdRatio);
            }
        }
        public double USDToIndianRupeeRatio
        {
            get { return _uSDToIndianRupeeRatio; }
            set
            {
                _uSDToIndianRupeeRatio = value;
                RaisePropertyChanged(() => USDToIndianRupeeRatio);
            }
        }

        public double USDToYuanRatio
        {
            get { return _uSDToYuanRatio; }
            set
            {
                _uSDToYuanRatio = value;
                RaisePropertyChanged(() => USDToYuanRatio);
            }
        }

        public Poker.Currencies MainCurrency
        {
            get { return _mainCurrency; }
            set
            {
                _mainCurrency = value;
                RaisePropertyChanged(() => MainCurrency);
            }
        }
    }
}
