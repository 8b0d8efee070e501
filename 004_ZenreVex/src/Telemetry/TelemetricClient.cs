/*
 * Sends usage telemetry through one shared Application Insights client. The Telemetric static
 * constructor sets up that client once: endpoint, a per-run session id, a fingerprint-based user
 * id, and version and device details. It also subscribes to application-closing and manual-import
 * events, so publishing those events is enough to report them. The other static methods add
 * context properties or send events, with metrics given as name/value pairs, or send an event only
 * once per process. TeleProperties, TeleMetrics and TeleEvents hold the text used as property
 * keys, metric names and event names.
 */
using Gurock.SmartInspect;
using Microsoft.ApplicationInsights;
using Microsoft.ApplicationInsights.Extensibility;
using System;
using System.Globalization;
using System.Windows;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Common;
using Common.CompositeEvents;
using static Common.Workflow;
using ZenreVex.Import;
using ZenreVex.Hud;

namespace ZenreVex.Telemetry
{
    public class Telemetric
    {
        /// <summary>
        /// Created in the static constructor; every tracking call goes through it, and properties
        /// set on its context attach to every later item it sends.
        /// </summary>
        public static TelemetryClient Main;
        /// <summary>
        /// Names already sent by TrackEventOnce; the set is static, so a name stays blocked for the
        /// rest of the process, matched case-sensitively by the default string comparer.
        /// </summary>
        public static HashSet<string> TrackedOneTimeEvents;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static Telemetric()
        {
            TrackedOneTimeEvents = new HashSet<string>();
            // The parameterless TelemetryClient takes its settings from
            // TelemetryConfiguration.Active, so the endpoint has to be set before the client is
            // built on the next line.
            TelemetryConfiguration.Active.TelemetryChannel.EndpointAddress = ConfigTelemetry.I.EndpointAddress;
            Main = new TelemetryClient { InstrumentationKey = "YOUR_INSTRUMENTATION_KEY" };
            // A new GUID on each static initialization gives every application run its own session
            // id.
            Main.Context.Session.Id = Guid.NewGuid().ToString();
            Main.Context.User.Id = new FingerPrintProvider().GetFingerPrint();
            // The account id copies the user id, so both carry the same fingerprint text.
            Main.Context.User.AccountId = Main.Context.User.Id;
            Main.Context.Component.Version = VersionProvider.VersionString.ToString();
            // InstalledUICulture is the language the operating system was installed with, not the
            // current user's UI language.
            Main.Context.Device.Language = CultureInfo.InstalledUICulture.Name;
            Main.Context.Device.OperatingSystem = Environment.OSVersion.VersionString;
            // The two doubles join into text such as "1920x1080"; WPF reports these in
            // device-independent units, so a scaled display gives smaller numbers than its raw
            // pixels.
            Main.Context.Device.ScreenResolution = SystemParameters.PrimaryScreenWidth + "x" + SystemParameters.PrimaryScreenHeight;
            // This call writes to Main.Context, so it has to stay after Main is assigned; it sends
            // the fingerprint again as a custom property under the "Finger print" key.
            SetContextProperty(TeleProperties.FingerPrint, new FingerPrintProvider().GetFingerPrint());
            EventAggregator.GetEvent<ApplicationClosing>().Subscribe(x =>
            {
                Main.TrackEvent(TeleEvents.ApplicationClosing, HudTelemetry.GetProperties(), null);
                // Flush sends the buffered items straight away, so the closing event is not left
                // in the buffer when the process exits.
                Main.Flush();
            });
            EventAggregator.GetEvent<ManualImportStarted>().Subscribe(x =>
            {
                Main.TrackEvent(TeleEvents.ImportStarted);
            });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TelemetryClient SetContextProperty(string property, object value)
        {
            // Overwrites any earlier value for the same key. A null value is stored as null. The
            // value then goes with every later item from Main.
            Main.Context.Properties[property] = value?.ToString();
            return Main;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static TelemetryClient TrackEvent(string eventName, params object[] metrics)
        {
            // Sends no custom properties; the metrics come from the name/value pairs in metrics,
            // or none at all when no pairs are given.
            Main.TrackEvent(eventName, default(Dictionary<string, string>), GetMetricDictionary(metrics));
            return Main;
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void TrackEventOnce(string eventName, Dictionary<string, string> properties = null, Dictionary<string, double> metrics = null)
        {
            // Only the first call per name sends anything, so later calls with different
            // properties or metrics are dropped silently.
            if (TrackedOneTimeEvents.Contains(eventName))
            {
                return;
            }
            // The name is recorded before the send, so even if Main.TrackEvent throws, the event
            // is not retried by later calls.
            TrackedOneTimeEvents.Add(eventName);
            Main.TrackEvent(eventName, properties, metrics);
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        private static Dictionary<string, double> GetMetricDictionary(object[] a)
        {
            // No pairs gives null rather than an empty dictionary, which TrackEvent takes as an
            // event without measurements.
            if (a == null || a.Length == 0)
            {
                return null;
            }
            var res = new Dictionary<string, double>();
            // Reads a[i] as the metric name and a[i + 1] as its value. For example,
            // (TeleMetrics.MaxTablesCount, 4, TeleMetrics.ErrorsCount, "2.5") gives {"Max tables
            // count": 4, "Errors count": 2.5}. The count must be even, because an odd count makes
            // a[i + 1] throw IndexOutOfRangeException.
            for (var i = 0; i < a.Length; i += 2)
            {
                // A non-string name throws InvalidCastException, and a repeated name makes Add
                // throw ArgumentException. String values are parsed with the invariant culture, so
                // "2.5" reads the same whatever the user's regional settings.
                res.Add((string)a[i], Convert.ToDouble(a[i + 1], CultureInfo.InvariantCulture));
            }
            return res;
        }
    }

    /// <summary>
    /// Property keys passed to SetContextProperty; the text, not the field name, is what the
    /// telemetry service records.
    /// </summary>
    public class TeleProperties
    {
        public static string FingerPrint;
        public static string SerialKey;
        public static string PosgressPasswordType;
        public static string HasActiveTrial;
        public static string HasExpiredTrial;
        public static string HasSerialKey;
        public static string HasActiveSubscription;
        public static string HasExpiredSubsctiption;
        public static string NLMaxBB;
        public static string LimMaxBB;
        public static string TrnyMaxBuyIn;
        public static string SideTrackerAIDatabase;
        public static string SideTrackerDatabase;
        public static string IsImporting;
        public static string PgVersion;
        public static string UsesPokerMaster;
        public static string HasActivePokerMasterSubscription;
        public static string HasActivePokerMasterTrial;
        public static string HasExpiredPokerMasterTrial;
        public static string PokerMasterSubscriptionType;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static TeleProperties()
        {
            FingerPrint = "Finger print";
            SerialKey = "Serial key";
            PosgressPasswordType = "Postgress password";
            HasActiveTrial = "Has active trial";
            HasExpiredTrial = "Has expired trial";
            HasSerialKey = "Has Serial Key";
            HasActiveSubscription = "Has active subscription";
            HasExpiredSubsctiption = "Has expired subscription";
            NLMaxBB = "NL max bb";
            LimMaxBB = "LIM max bb";
            TrnyMaxBuyIn = "Tourney max buy-in";
            SideTrackerAIDatabase = "Side tracker ai database";
            SideTrackerDatabase = "Side tracker database";
            IsImporting = "Is importing";
            PgVersion = "PostgreSQL version";
            UsesPokerMaster = "Uses PokerMaster";
            HasActivePokerMasterSubscription = "Has Active PokerMaster subscription";
            HasActivePokerMasterTrial = "Has Active PokerMaster trial";
            HasExpiredPokerMasterTrial = "Has Expired PokerMaster trial";
            PokerMasterSubscriptionType = "PokerMaster subscription type";
        }
    }

    /// <summary>
    /// Metric names for the pairs given to Telemetric.TrackEvent or the metrics dictionary of
    /// TrackEventOnce.
    /// </summary>
    public class TeleMetrics
    {
        public static string ApplicationLoadingTimeSec;
        public static string PlayersInDatabaseCount;
        public static string FirstActivePlayerHandsCount;
        public static string SecondActivePlayerHandsCount;
        public static string ThirdActivePlayerHandsCount;
        public static string ReplayerCustomProfilesCount;
        public static string HandsInDatabaseTotal;
        public static string TrialDaysLeft;
        public static string DaysSubscriptionLeft;
        public static string DaysWhenSubscriptionExpired;
        public static string DaysPokerMasterSubscriptionLeft;
        public static string DaysPokerMasterTrialLeft;
        public static string MaxTablesCount;
        public static string MostOftenTablesCount;
        public static string MainRoom;
        public static string HandsPerSecond;
        public static string TotalHands;
        public static string ErrorsCount;
        public static string AvailableMemoryMb;
        public static string UsedMemoryMb;
        public static string ConvertionFromOldTime;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static TeleMetrics()
        {
            ApplicationLoadingTimeSec = "App loading (sec)";
            PlayersInDatabaseCount = "Player in db count";
            FirstActivePlayerHandsCount = "First active player hands count";
            SecondActivePlayerHandsCount = "Second active player hands count";
            ThirdActivePlayerHandsCount = "Third active player hands count";
            ReplayerCustomProfilesCount = "Replayer custom profiles count";
            HandsInDatabaseTotal = "Hands in db total";
            TrialDaysLeft = "Trial days left";
            DaysSubscriptionLeft = "Days subscription left";
            DaysWhenSubscriptionExpired = "Days subscription expired";
            DaysPokerMasterSubscriptionLeft = "Days PokerMaster subscription left";
            DaysPokerMasterTrialLeft = "Days PokerMaster trial left";
            MaxTablesCount = "Max tables count";
            MostOftenTablesCount = "Most often tables count";
            MainRoom = "Main room";
            HandsPerSecond = "Hands per second";
            TotalHands = "Total hands";
            ErrorsCount = "Errors count";
            AvailableMemoryMb = "Available memory (mb)";
            UsedMemoryMb = "Used memory (mb)";
            ConvertionFromOldTime = "Convertion from old (ms)";
        }
    }

    /// <summary>
    /// Event names for Telemetric.TrackEvent and TrackEventOnce; ApplicationClosing and
    /// ImportStarted are also sent by the Telemetric static constructor's event subscriptions.
    /// </summary>
    public class TeleEvents
    {
        public static string ApplicationStarted;
        public static string MainWindowLoaded;
        public static string ConnectionToDbFailedOnStartUp;
        public static string StartupDbDialogFailed;
        public static string LoadingShutdownTimerElapsed;
        public static string ApplicationClosing;
        public static string HudShown;
        public static string EditorOpened;
        public static string FilterEditorOpened;
        public static string CustomFilterTested;
        public static string CustomFilterShownInEditorPreview;
        public static string ImportFromSideDatabaseStarted;
        public static string ImportStarted;
        public static string LightImportCompleted;
        public static string LightImportStopped;
        public static string BuildStatsCompleted;
        public static string BuildStatsStopped;
        public static string MemoryLimitReahed;
        public static string RunNotFromAdmin;

        [MethodImpl(MethodImplOptions.NoInlining)]
        static TeleEvents()
        {
            ApplicationStarted = "Application started";
            MainWindowLoaded = "Main window loaded";
            ConnectionToDbFailedOnStartUp = "Connection to db failed on startup";
            StartupDbDialogFailed = "Database dialog failed on startup";
            LoadingShutdownTimerElapsed = "Loading shut down timer elapsed";
            ApplicationClosing = "Application closing";
            HudShown = "Hud shown";
            EditorOpened = "Editor opened";
            FilterEditorOpened = "Filter editor opened";
            CustomFilterTested = "Custom filter tested";
            CustomFilterShownInEditorPreview = "Custom filter shown in editors preview";
            ImportFromSideDatabaseStarted = "Import from side database started";
            ImportStarted = "Import started";
            LightImportCompleted = "Light import completed";
            LightImportStopped = "Light import stopped";
            BuildStatsCompleted = "Build stats completed";
            BuildStatsStopped = "Build stats stopped";
            MemoryLimitReahed = "Memory limit reached";
            RunNotFromAdmin = "Run not from admin";
        }
    }

    public class SessionMetrics
    {

    }
}
