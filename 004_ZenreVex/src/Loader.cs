/*
 * Drives application startup. LoadAsync runs one ordered sequence: it enables logging, requires
 * administrator rights and prepares and upgrades the PostgreSQL database. It then initializes the
 * application module and opens an encrypted server connection. Finally it checks the client
 * version, loads trial, license and PokerMaster license answers, and initializes the live module.
 * Progress and connection state go to the observer passed in, and the answers are kept in static
 * providers as shared state. ComponentLoad is a shorter path: it starts the bundled database
 * server if needed and initializes modules without any server requests.
 */
using Common;
using Common.Database;
using System;
using System.Diagnostics;
using System.Threading.Tasks;
using System.Windows;
using ClientServerCommon;
using Gurock.SmartInspect;
using ZenreVex.Common;
using ZenreVex.Common.Providers;
using ZenreVex.Database;
using ZenreVex.Live;
using ZenreVex.Model;
using ZenreVex.PokerMaster;
using ZenreVex.Telemetry;
using ZenreVex.Upgrade;
using ZenreVex.Upgrade.PackageUpgrade;
using ZenreVex.Properties;
using JsonHelper = Common.JsonHelper;
using Task = System.Threading.Tasks.Task;

namespace ZenreVex {
    public class Loader {
        /// <summary>
        /// Started at the beginning of LoadAsync and never stopped here, so its elapsed time
        /// measures time since loading began.
        /// </summary>
        public static Stopwatch LoadingClock;

        /// <summary>
        /// Returns true after the live module is initialized. It returns false only when a version
        /// check stops startup early: either the version is unsupported or a required update was
        /// downloaded.
        /// </summary>
        public static async Task<bool> LoadAsync(ILoadStatusObserver observer) {
            LoadingClock = Stopwatch.StartNew();

            LogSessions.Enable();
            LogSessions.OnStart();

            // A non-administrator run shows a message, records a telemetry event and requests
            // shutdown.
            if (!WindowsRolesHelper.IsAdministrator()) {
                MessageBox.Show("Please, start application from Administrator. (Right click on calsalia's icon -> Run as Administrator)");
                Telemetric.Main.TrackEvent(TeleEvents.RunNotFromAdmin);
                ApplicationHelper.ShutDown();
            }

            observer.OnStatusChanged("Connecting to database...");

            // Both configurations are logged as JSON before any database work, so the log shows
            // the settings used for connecting.
            LogSessions.Config.LogString(nameof(ConfigDbServer), JsonHelper.Serialize(ConfigDbServer.I));
            LogSessions.Config.LogString(nameof(ConfigGameTypes), JsonHelper.Serialize(ConfigGameTypes.I));

            await DatabaseLoader.LoadAsync(observer);


            // With a custom server the code neither checks, drops nor creates the database. Only
            // the default server gets this repair-and-create step.
            if (!ConfigDbServer.I.IsUsingCustomServer) {
                // check in background thread whether an existing database was left incomplete
                var isDatabaseBuilt = await Task<bool>.Factory.StartNew(() => {
                    // The result is false only when the database exists but is not marked as
                    // built. A missing database yields true, so nothing is dropped and the create
                    // call below builds it.
                    if (PgDatabaseHelper.DatabaseExists(ConfigDbServer.I.DatabaseName, ConfigDbServer.I.ServerConnection)
                        && !DatabaseService.IsBuilt(ConfigDbServer.I.ServerConnection, ConfigDbServer.I.DatabaseName)) {
                        return false;
                    }

                    return true;
                });
                if (!isDatabaseBuilt) {
                    // Dropping a half-built database lets CreateDatabaseIfNotExists build it from
                    // scratch instead of finding an existing, incomplete one.
                    PgDatabaseHelper.DropDatabase(ConfigDbServer.I.ServerConnection, ConfigDbServer.I.DatabaseName);
                }
                await DatabaseLoader.CreateDatabaseIfNotExists(ConfigDbServer.I.DatabaseName, ConfigDbServer.I.ServerConnection, observer);
            }

            // The provider is assigned before UpdateDatabase and the version query, so those calls
            // run after it is set.
            ConnectionProvider.IConnectionProvider = ConfigDbServer.I;
            // Awaited so the schema update finishes before the version query and module
            // initialization.
            await Task.Factory.StartNew(DatabaseService.UpdateDatabase);

            var pgVersion = PgDatabaseHelper.GetVersion();
            LogSessions.Database.LogString("PostgreSQL version", pgVersion);
            Telemetric.SetContextProperty(TeleProperties.PgVersion, pgVersion);

            observer.OnStatusChanged("Loading application...");
            await Task.Factory.StartNew(() => {
                // The module is initialized before the two update runners, which run in the listed
                // order.
                new ZenreVexModule().Initialize(null);
                UpdateFirstRunner.Run(new Update3_2_1_177());
                UpdateFirstRunner.Run(new Update3_2_1_208());
            });

            ZenreVexModule.OverrideMetadata();

            // The observer is put into the disconnected state first. The key request retries until
            // the server answers, and only then is OnReconnected reported.
            observer.OnConnectionLost();
            var encryptedMessageSender = Workflow.Get<EncryptedMessageSender>();
            // Registers the same instance that Workflow just resolved.
            Workflow.RegisterInstance(encryptedMessageSender);
            await encryptedMessageSender.RequestKeyUntilConnectedAsync(observer);

            observer.OnReconnected();
            LogSessions.Main.LogMessage("Connected to server");

            // load version info
            var versionInfo = await encryptedMessageSender.RequestUntilConnectedAsync(
                new VersionInfoRequest { CurrentClientVersion = VersionProvider.VersionString.ToString() },
                observer);

            // An unsupported version leaves its message visible for three seconds before loading
            // stops.
            if (versionInfo.IsUnsupported) {
                observer.OnStatusChanged(MainWindow.UnsupportedVersion);
                await Task.Delay(3000);
                return false;
            }

            // A required update is applied only when the server's current version string differs
            // from this client's. A client already on that version continues normally.
            if (versionInfo.IsRequired && versionInfo.CurrentVersion != VersionProvider.VersionString.ToString()) {
                observer.OnStatusChanged(MainWindow.DownloadingRequiredUpdate);
                await UpdateHelper.DownloadAndUpdate(new DownloadProgressObserver());
                return false;
            }

            VersionProvider.VersionInfo = versionInfo;
            ExternalUrlProvider.ReadLinksFromVersionInfo(versionInfo);

            // A null serial key selects the trial path. Otherwise license info is requested.
            var serialKey = SerialKeyProvider.SerialKey;
            if (serialKey == null) {
                Telemetric.SetContextProperty(TeleProperties.HasSerialKey, false);

                LicenseProvider.TrialInfoAnswer = await encryptedMessageSender.RequestUntilConnectedAsync(new TrialInfoRequest(), observer);
                // The sender's decryptor is stored so the encrypted answer fields can be read
                // through it.
                LicenseProvider.Decryptor = encryptedMessageSender.Decryptor;
                Telemetric.SetContextProperty(TeleProperties.HasActiveTrial, LicenseProvider.TrialInfoAnswer.TrialInfo(LicenseProvider.Decryptor).IsActive);
                Telemetric.SetContextProperty(TeleProperties.HasExpiredTrial, !LicenseProvider.TrialInfoAnswer.TrialInfo(LicenseProvider.Decryptor).IsActive);
                Telemetric.Main.TrackMetric(TeleMetrics.TrialDaysLeft, LicenseProvider.TrialInfoAnswer.TrialInfo(LicenseProvider.Decryptor).DaysLeft);
            } else {
                Telemetric.SetContextProperty(TeleProperties.HasSerialKey, true);

                // load license info
                LicenseProvider.LicenseInfoAnswer = await encryptedMessageSender.RequestUntilConnectedAsync(new LicenseInfoRequest(), observer);
                LicenseProvider.Decryptor = encryptedMessageSender.Decryptor;

                if (LicenseProvider.LicenseInfoAnswer?.SubscriptionInfo(LicenseProvider.Decryptor) != null) {
                    if (LicenseProvider.LicenseInfoAnswer.SubscriptionInfo(LicenseProvider.Decryptor).IsActive) {
                        Telemetric.SetContextProperty(TeleProperties.HasActiveSubscription, true);
                        // Both branches report a positive day count. An active subscription
                        // reports days until it ends, and an expired one reports days since it
                        // ended, e.g. ended ten days ago gives 10.
                        Telemetric.Main.TrackMetric(TeleMetrics.DaysSubscriptionLeft, (LicenseProvider.LicenseInfoAnswer.SubscriptionInfo(LicenseProvider.Decryptor).DateEnds - DateTime.Now).TotalDays);
                    } else {
                        Telemetric.SetContextProperty(TeleProperties.HasExpiredSubsctiption, true);
                        Telemetric.Main.TrackMetric(TeleMetrics.DaysSubscriptionLeft, (DateTime.Now - LicenseProvider.LicenseInfoAnswer.SubscriptionInfo(LicenseProvider.Decryptor).DateEnds).TotalDays);
                    }
                }

                // The same null check guards the plan limits, so no limit properties are set
                // without subscription info.
                if (LicenseProvider.LicenseInfoAnswer?.SubscriptionInfo(LicenseProvider.Decryptor) != null) {
                    Telemetric.SetContextProperty(TeleProperties.NLMaxBB, LicenseProvider.LicenseInfoAnswer.SubscriptionInfo(LicenseProvider.Decryptor).NlCashMaxBb);
                    Telemetric.SetContextProperty(TeleProperties.LimMaxBB, LicenseProvider.LicenseInfoAnswer.SubscriptionInfo(LicenseProvider.Decryptor).LimCashMaxBb);
                    Telemetric.SetContextProperty(TeleProperties.TrnyMaxBuyIn, LicenseProvider.LicenseInfoAnswer.SubscriptionInfo(LicenseProvider.Decryptor).MaxBuyinInCents);
                }
            }

            // Runs after license answers are stored, before the PokerMaster request.
            ModelModule.RemoveHighlyLockedMultiEntities<HudProfile>();
            ModelModule.RemoveHighlyLockedMultiEntities<PopupProfile>();

            var pokerMasterLicenseAnswer = await encryptedMessageSender.RequestUntilConnectedAsync(new PokerMasterLicenseRequest(), observer);
            PokerMasterLicenseProvider.PokerMasterLicenseAnswer = pokerMasterLicenseAnswer;
            // A null answer is only logged, and no PokerMaster telemetry is set.
            if (pokerMasterLicenseAnswer != null) {
                pokerMasterLicenseAnswer.Log(LogSessions.PokerMaster, LicenseProvider.Decryptor);

                Telemetric.SetContextProperty(TeleProperties.HasActivePokerMasterTrial, pokerMasterLicenseAnswer.TrialInfo(LicenseProvider.Decryptor)?.IsActive);
                Telemetric.SetContextProperty(TeleProperties.HasExpiredPokerMasterTrial, !pokerMasterLicenseAnswer.TrialInfo(LicenseProvider.Decryptor)?.IsActive);
                // With no trial info the metric is recorded as 0 days.
                Telemetric.Main.TrackMetric(TeleMetrics.DaysPokerMasterTrialLeft, pokerMasterLicenseAnswer.TrialInfo(LicenseProvider.Decryptor)?.DaysLeft ?? 0);

                var subscriptionInfo = pokerMasterLicenseAnswer.PokerMasterSubscriptionInfo(LicenseProvider.Decryptor);
                if (subscriptionInfo != null) {
                    // Set and saved only when subscription info exists. Nothing here resets it to
                    // false.
                    ConfigPokerMaster.I.IsRelevantToUser = true;
                    ConfigPokerMaster.I.Save();

                    Telemetric.SetContextProperty(TeleProperties.HasActivePokerMasterSubscription, subscriptionInfo.IsActive);
                    Telemetric.SetContextProperty(TeleProperties.PokerMasterSubscriptionType, subscriptionInfo.IsHyper ? "HYPER" : "STANDARD");

                    Telemetric.Main.TrackMetric(TeleMetrics.DaysPokerMasterSubscriptionLeft, subscriptionInfo.DaysLeft);
                }
            } else {
                LogSessions.PokerMaster.LogMessage("PokerMaster license is NULL");
            }

            // The live module is initialized last, after all license answers are stored.
            await Task.Run(() => { new ZenreVex.Live.LiveModule().Initialize(); });

            return true;
        }

        /// <summary>
        /// Starts without the administrator check, database repair or any server requests. It
        /// starts the bundled server only when it is not already active in the configured data
        /// directory.
        /// </summary>
        public static void ComponentLoad() {
            LogSessions.Enable();
            LogSessions.OnStart();
            new global::Common.CommonModule().Initialize();
            if (!PgBundledServerHelper.IsServerActive(ConfigDbServer.I.DataDirectory, LogSessions.Database)) {
                PgBundledServerHelper.StartServer(ConfigDbServer.I.DataDirectory, ConfigDbServer.I.BundledServerConnection.Port);
            }

            ConnectionProvider.IConnectionProvider = ConfigDbServer.I;
            // Proto metadata is loaded before the module is initialized and its metadata
            // overridden, in that order.
            ModelModule.LoadProtoMetadata();
            new ZenreVexModule().Initialize(null);
            ZenreVexModule.OverrideMetadata();
        }
    }
}
