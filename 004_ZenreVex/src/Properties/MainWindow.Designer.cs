// Strongly typed access to the strings of MainWindow.resx; keep it in step with that file.

namespace ZenreVex.Properties {
    using System;


    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class MainWindow {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal MainWindow() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZenreVex.Properties.MainWindow", typeof(MainWindow).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to This version is no longer supported. Please install the latest one.
        /// </summary>
        public static string UnsupportedVersion {
            get {
                return ResourceManager.GetString("UnsupportedVersion", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Downloading a required update...
        /// </summary>
        public static string DownloadingRequiredUpdate {
            get {
                return ResourceManager.GetString("DownloadingRequiredUpdate", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Cannot connect to the bundled PostgreSQL server.
        /// </summary>
        public static string CantConnectToBundledPostgres {
            get {
                return ResourceManager.GetString("CantConnectToBundledPostgres", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Deleting this folder may also help:
        /// </summary>
        public static string AlsoDeleteFolderMayHelp {
            get {
                return ResourceManager.GetString("AlsoDeleteFolderMayHelp", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Are you sure you want to clear the statistics?
        /// </summary>
        public static string AreYouSureClearStats {
            get {
                return ResourceManager.GetString("AreYouSureClearStats", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The statistics are not consistent with the hands. Build them again?
        /// </summary>
        public static string BuildStatsConsistencyError {
            get {
                return ResourceManager.GetString("BuildStatsConsistencyError", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Building statistics
        /// </summary>
        public static string BuildStatsOperationDescription {
            get {
                return ResourceManager.GetString("BuildStatsOperationDescription", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Building statistics
        /// </summary>
        public static string BuildingStatistics {
            get {
                return ResourceManager.GetString("BuildingStatistics", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Counting hands to date
        /// </summary>
        public static string CountingHandsUpToDate {
            get {
                return ResourceManager.GetString("CountingHandsUpToDate", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to hands
        /// </summary>
        public static string Hands {
            get {
                return ResourceManager.GetString("Hands", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to duplicates
        /// </summary>
        public static string Duplicates {
            get {
                return ResourceManager.GetString("Duplicates", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to hands per second
        /// </summary>
        public static string HandsPerSecond {
            get {
                return ResourceManager.GetString("HandsPerSecond", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to The database may be inconsistent after the last import. Continue?
        /// </summary>
        public static string LighImportConsistencyWarning {
            get {
                return ResourceManager.GetString("LighImportConsistencyWarning", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Loading hand histories
        /// </summary>
        public static string LoadingHandHistories {
            get {
                return ResourceManager.GetString("LoadingHandHistories", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Loading hand histories into the database
        /// </summary>
        public static string LoadingHandHistoriesIntoDb {
            get {
                return ResourceManager.GetString("LoadingHandHistoriesIntoDb", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Loading players' base statistics
        /// </summary>
        public static string LoadingPlayersBaseStats {
            get {
                return ResourceManager.GetString("LoadingPlayersBaseStats", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Preparing the database
        /// </summary>
        public static string PreparingDatabase {
            get {
                return ResourceManager.GetString("PreparingDatabase", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Processing tournament summaries
        /// </summary>
        public static string ProcessingTournamentSummaries {
            get {
                return ResourceManager.GetString("ProcessingTournamentSummaries", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to tournament summaries processed
        /// </summary>
        public static string TournamentSummariesProcessed {
            get {
                return ResourceManager.GetString("TournamentSummariesProcessed", resourceCulture);
            }
        }
    }
}
