/*
 * Publishes a progress provider's figures as change-notifying properties for binding, polling the
 * provider with a DispatcherTimer while an operation runs. The provider's Started event sets
 * IsWorking and starts the timer. Each tick copies the details, description, percent, progressless
 * flag and elapsed time. Completed copies them once more, then stops the timer and clears
 * IsWorking. The timer belongs to the dispatcher of the thread that creates the view model, so
 * ticks and their notifications run there.
 */
using System;
using System.Windows.Threading;
using Common;

namespace ZenreVex.Common {
    public class ProgressViewModel : ObservableObject {
        /// <summary>
        /// Polling every 500 ms means the shown figures can lag the provider by up to half a
        /// second.
        /// </summary>
        private static int TIMER_INTERVAL = 500;
        private IProgressProvider iProgressProvider;
        private string progressDetails;
        private string currentOperationDesctription;
        private string elapsedTimeString;
        private double progressPercents;
        private bool performingProgresslessOperation;
        private bool isWorking;
        private DispatcherTimer dTimer;

        /// <summary>
        /// While the provider's operation runs, its figures are copied every TIMER_INTERVAL ms, and
        /// once more when it completes.
        /// </summary>
        public ProgressViewModel(IProgressProvider progressProvider) {
            IProgressProvider = progressProvider;
            dTimer = new DispatcherTimer { Interval = TimeSpan.FromMilliseconds(TIMER_INTERVAL) };
            // The timer only reads the provider; it never changes the provider's state.
            dTimer.Tick += (sender, args) => BackgroundWorker_OnProgressChanged();
            progressProvider.Started += Start;
            // The final read makes the last figures visible even when the operation ends between
            // ticks or before the first tick.
            progressProvider.Completed += () => {
                BackgroundWorker_OnProgressChanged();
                Stop();
            };
        }

        /// <summary>
        /// Replacing the provider here changes which object is read, but the Started and Completed
        /// handlers stay attached to the provider given to the constructor.
        /// </summary>
        public IProgressProvider IProgressProvider {
            get { return iProgressProvider; }
            set { iProgressProvider = value; }
        }

        public string ProgressDetails {
            get { return progressDetails; }
            set {
                progressDetails = value;
                RaisePropertyChanged("ProgressDetails");
            }
        }

        public string CurrentOperationDesctription {
            get { return currentOperationDesctription; }
            set {
                currentOperationDesctription = value;
                RaisePropertyChanged("CurrentOperationDesctription");
            }
        }

        public string ElapsedTimeString {
            get { return elapsedTimeString; }
            set {
                elapsedTimeString = value;
                RaisePropertyChanged("ElapsedTimeString");
            }
        }

        public double ProgressPercents {
            get { return progressPercents; }
            set {
                progressPercents = value;
                RaisePropertyChanged("ProgressPercents");
            }
        }

        public bool PerformingProgresslessOperation {
            get { return performingProgresslessOperation; }
            set {
                performingProgresslessOperation = value;
                RaisePropertyChanged("PerformingProgresslessOperation");
            }
        }

        public bool IsWorking {
            get { return isWorking; }
            set {
                isWorking = value;
                RaisePropertyChanged("IsWorking");
            }
        }

        /// <summary>
        /// Each setter raises PropertyChanged even when the value is unchanged, so every tick
        /// raises six notifications.
        /// </summary>
        private void BackgroundWorker_OnProgressChanged() {
            ProgressDetails = IProgressProvider.ProgressDetails;
            CurrentOperationDesctription = IProgressProvider.CurrentOperationDescription;
            ProgressPercents = IProgressProvider.ProgressPercents;
            PerformingProgresslessOperation = IProgressProvider.PerformingProgresslessOperation;
            TimeSpan elapsedTime = IProgressProvider.ElapsedTime;
            // The colons are escaped as the custom TimeSpan format requires. "hh" shows only the
            // hours component, so days are dropped: 1 day 2 h 3 min 4 s shows as 02:03:04.
            ElapsedTimeString = elapsedTime.ToString("hh\\:mm\\:ss");
        }

        /// <summary>
        /// Bound to the provider's Started event. IsWorking is set before the first tick, so a view
        /// can switch to its busy state at once.
        /// </summary>
        private void Start() {
            IsWorking = true;
            dTimer.Start();
        }

        private void Stop() {
            IsWorking = false;
            dTimer.Stop();
        }
    }
}
