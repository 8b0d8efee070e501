/*
 * Exposes the hand-plot settings as bindable properties and mirrors them into the shared
 * ConfigHandPlot instance. SetModel copies stored values into the view model, and GetModel copies
 * them back out. Any raised property change writes every setting into ConfigHandPlot.I, saves it,
 * and then fires Changed so listeners can redraw.
 */
using System;
using System.Collections.Generic;
using ZenreVex.Config;

namespace ZenreVex.DataView
{
    public class ConfigHandPlotViewModel : ConfigViewModelBase<ConfigHandPlot>
    {
        /// <summary>
        /// Raised after each save, once the shared settings already hold the new values.
        /// </summary>
        public event Action Changed;

        private bool _showStats;

        private bool _hideNicknames;

        private int _fontSize;

        private List<int> _availableFontSizes;

        private bool _showActionInBb;

        private bool _showBetSizing;

        /// <summary>
        /// Every later change of a setting is saved at once (OnPropertyChanged).
        /// </summary>
        public ConfigHandPlotViewModel(ConfigHandPlot model) : base(model)
        {
            // These are the choices offered for FontSize; the setter does not check a value
            // against this list.
            AvailableFontSizes = new List<int> { 10, 11, 12, 13, 14, 16, 18 };
            PropertyChanged += OnPropertyChanged;
        }

        private void OnPropertyChanged(object o, System.ComponentModel.PropertyChangedEventArgs e)
		{
			// This writes to the shared instance and not to the model given to the constructor, so
			// saving always targets ConfigHandPlot.I.
			GetModel(ConfigHandPlot.I);
			ConfigHandPlot.I.Save();
	        Changed?.Invoke();
        }

		/// <summary>
		/// Each assignment goes through a setter that raises PropertyChanged, so loading values
		/// after construction also triggers a save and Changed for each of the five settings.
		/// </summary>
		public override void SetModel(ConfigHandPlot model)
		{
			ShowStats = model.ShowStats;
			HideNicknames = model.HideNicknames;
			FontSize = model.FontSize;
			ShowActionInBb = model.ShowActionInBb;
            ShowBetSizing = model.ShowBetSizing;
		}

		/// <summary>
		/// The model passed in is overwritten in place and returned, not copied; HidePokerRoom is
		/// left untouched.
		/// </summary>
		public override ConfigHandPlot GetModel(ConfigHandPlot model)
		{
			model.ShowStats = ShowStats;
			model.HideNicknames = HideNicknames;
			model.FontSize = FontSize;
            model.ShowActionInBb = ShowActionInBb;
            model.ShowBetSizing = ShowBetSizing;
            return model;
		}

        public bool ShowStats
        {
            get => _showStats;
            set
            {
                _showStats = value;
                // This is raised even when the value is unchanged, so setting the same value still
                // causes a save.
                RaisePropertyChanged(nameof(ShowStats));
            }
        }

        public bool HideNicknames
        {
            get => _hideNicknames;
            set
            {
                _hideNicknames = value;
                RaisePropertyChanged(nameof(HideNicknames));
            }
        }

        public int FontSize
        {
            get => _fontSize;
            set
            {
                _fontSize = value;
                RaisePropertyChanged(nameof(FontSize));
            }
        }

        public List<int> AvailableFontSizes { get => _availableFontSizes; set => _availableFontSizes = value; }

        public bool ShowActionInBb
		{
			get => _showActionInBb;
            set
			{
				_showActionInBb = value;
				RaisePropertyChanged(nameof(ShowActionInBb));
			}
		}

        public bool ShowBetSizing
		{
			get => _showBetSizing;
            set
			{
				_showBetSizing = value;
				RaisePropertyChanged(nameof(ShowBetSizing));
			}
		}
	}
}
