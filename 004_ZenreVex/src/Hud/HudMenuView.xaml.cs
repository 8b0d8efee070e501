/*
 * Backs the HUD menu shown on a table. The view model has toggles that write straight to the
 * general HUD settings, and a command that lists recent notable hands from the table identified by
 * TableHwnd.
 */
using Common;
using ZenreVex.Common;
using ZenreVex.Config;
using System;
using ZenreVex.DataView;
using ZenreVex.Hud.Helpers;
using ZenreVex.Import;
using ZenreVex.Model;
using ZenreVex.ParseAndProcess;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZenreVex.Hud {
    public partial class HudMenuView : UserControl {
        public HudMenuView() {
            InitializeComponent();
        }
    }

    public partial class HudMenuViewModel : ObservableObject {
        
        #region Variables
        
        private bool _isPopupsDisabled;
        private bool _isHudLocked;
        private IntPtr _tableHwnd;
        private SwitchGametypeProfileDialogViewModel<HudProfile> _switchDialog;
        #endregion

        #region Properties
        
        public IntPtr TableHwnd {
            get => _tableHwnd;
            set => _tableHwnd = value;
        }

        /// <summary>
        /// The setting is written and saved only when it differs from the stored value, but the
        /// change notification is always raised.
        /// </summary>
        public bool IsPopupsDisabled {
            get => _isPopupsDisabled;
            set {
                _isPopupsDisabled = value;

                if (ConfigHudGeneral.I.DisablePopups != value) {
                    ConfigHudGeneral.I.DisablePopups = value;
                    ConfigHudGeneral.I.Save();
                }

                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Unlike IsPopupsDisabled, every assignment writes and saves the setting, even when the
        /// value is unchanged.
        /// </summary>
        public bool IsHudLocked {
            get => _isHudLocked;
            set {
                _isHudLocked = value;
                ConfigHudGeneral.I.IsHudLocked = value;
                ConfigHudGeneral.I.Save();
                RaisePropertyChanged();
            }
        }

        public SwitchGametypeProfileDialogViewModel<HudProfile> SwitchDialog {
            get => _switchDialog;
            set {
                _switchDialog = value;
                RaisePropertyChanged();
            }
        }

        /// <summary>
        /// Each read returns a new command. It can run only when the provider returns a non-null
        /// list with at least one interesting hand. Running it shows up to 50 such hands, each
        /// built for the hand's hero.
        /// </summary>
        public ICommand ShowLastHandsCommand {
            get {
                return new RelayCommand(() => {
                    new HandListWindow(Workflow.Get<IHandsOnTableProvider>()
                        .GetLastHandsOnTable(TableHwnd)
                        .Where(IsInterestingHand)
                        .Take(50)
                        .Select(x => HandViewProps.Create(x)
                            .Player(x.Heroname)
                            .Build())
                        .ToList()){
                        MaxHeight = 500,
                    }
                    .SetOpenInCenterMouse()
                    .Show();
                }, () => Workflow.Get<IHandsOnTableProvider>()
                    .GetLastHandsOnTable(TableHwnd)?.Any(IsInterestingHand) == true);
            }
        }
        #endregion

        /// <summary>
        /// A hand is interesting if it is a tournament hand, reached showdown, or has at least two
        /// non-fold actions. It is also interesting if any action is more than four times the
        /// straddle, or four times the big blind when there is no straddle; e.g. with a big blind
        /// of 2, a bet of 10 gives 10 / 2 = 5 &gt; 4.
        /// </summary>
        private bool IsInterestingHand(Hand hand) {
            if (hand.IsTourney || hand.HasShowDown)
                return true;

            bool hasAction = false;

            foreach (ActionInHand action in hand.GetAllActions()) {
                if (hand.HasStraddle && action.Amount / hand.Straddle > 4 || !hand.HasStraddle && action.Amount / hand.BBAmount > 4)
                    return true;

                if (action.Type == Poker.ActionTypes.Fold)
                    continue;

                if (hasAction)
                    return true;

                hasAction = true;
            }

            return false;
        }
    }
}
