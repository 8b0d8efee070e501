// Strongly typed access to the strings of Poker.resx; keep it in step with that file.

namespace ZenreVex.Properties {
    using System;


    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Poker {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Poker() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZenreVex.Properties.Poker", typeof(Poker).Assembly);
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
        ///   Looks up a localized string similar to Position.
        /// </summary>
        public static string Position {
            get {
                return ResourceManager.GetString("Position", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Unknown buy-in.
        /// </summary>
        public static string UnknownBuyin {
            get {
                return ResourceManager.GetString("UnknownBuyin", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Preflop spot.
        /// </summary>
        public static string PreflopActionFacing {
            get {
                return ResourceManager.GetString("PreflopActionFacing", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Preflop.
        /// </summary>
        public static string Preflop {
            get {
                return ResourceManager.GetString("Preflop", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Flop.
        /// </summary>
        public static string Flop {
            get {
                return ResourceManager.GetString("Flop", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Turn.
        /// </summary>
        public static string Turn {
            get {
                return ResourceManager.GetString("Turn", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to River.
        /// </summary>
        public static string River {
            get {
                return ResourceManager.GetString("River", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to All-in street.
        /// </summary>
        public static string AllInStreet {
            get {
                return ResourceManager.GetString("AllInStreet", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Last street.
        /// </summary>
        public static string LastStreet {
            get {
                return ResourceManager.GetString("LastStreet", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Players on the flop.
        /// </summary>
        public static string PlayersCountOnFlop {
            get {
                return ResourceManager.GetString("PlayersCountOnFlop", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Unopened.
        /// </summary>
        public static string Unopened {
            get {
                return ResourceManager.GetString("Unopened", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Limpers.
        /// </summary>
        public static string Limpers {
            get {
                return ResourceManager.GetString("Limpers", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Raise.
        /// </summary>
        public static string Raise {
            get {
                return ResourceManager.GetString("Raise", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 3-bet.
        /// </summary>
        public static string ThreeBet {
            get {
                return ResourceManager.GetString("ThreeBet", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to 4-bet and more.
        /// </summary>
        public static string FourBetAndMore {
            get {
                return ResourceManager.GetString("FourBetAndMore", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to All folded to the big blind.
        /// </summary>
        public static string AllFoldedToBB {
            get {
                return ResourceManager.GetString("AllFoldedToBB", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to All folded to the straddle.
        /// </summary>
        public static string AllFoldedToStraddle {
            get {
                return ResourceManager.GetString("AllFoldedToStraddle", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Room.
        /// </summary>
        public static string Room {
            get {
                return ResourceManager.GetString("Room", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Fish count.
        /// </summary>
        public static string FishCount {
            get {
                return ResourceManager.GetString("FishCount", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Big blind size.
        /// </summary>
        public static string BigBlindSize {
            get {
                return ResourceManager.GetString("BigBlindSize", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Players in hand.
        /// </summary>
        public static string PlayersInHand {
            get {
                return ResourceManager.GetString("PlayersInHand", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Table size.
        /// </summary>
        public static string TableSize {
            get {
                return ResourceManager.GetString("TableSize", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Distance to fish.
        /// </summary>
        public static string DistanceToFish {
            get {
                return ResourceManager.GetString("DistanceToFish", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Fish VPIP.
        /// </summary>
        public static string FishVpip {
            get {
                return ResourceManager.GetString("FishVpip", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Current session length, minutes.
        /// </summary>
        public static string CurrentSessionLengthMinutes {
            get {
                return ResourceManager.GetString("CurrentSessionLengthMinutes", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Hour played.
        /// </summary>
        public static string DateTimeHourPlayed {
            get {
                return ResourceManager.GetString("DateTimeHourPlayed", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Zoom.
        /// </summary>
        public static string IsZoom {
            get {
                return ResourceManager.GetString("IsZoom", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Cap.
        /// </summary>
        public static string IsCap {
            get {
                return ResourceManager.GetString("IsCap", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Regular table.
        /// </summary>
        public static string RegularTable {
            get {
                return ResourceManager.GetString("RegularTable", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Limit.
        /// </summary>
        public static string IsLimit {
            get {
                return ResourceManager.GetString("IsLimit", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Pot limit.
        /// </summary>
        public static string IsPotLimit {
            get {
                return ResourceManager.GetString("IsPotLimit", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to No limit.
        /// </summary>
        public static string IsNoLimit {
            get {
                return ResourceManager.GetString("IsNoLimit", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Hold'em.
        /// </summary>
        public static string IsHoldem {
            get {
                return ResourceManager.GetString("IsHoldem", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Omaha.
        /// </summary>
        public static string IsOmaha {
            get {
                return ResourceManager.GetString("IsOmaha", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Rebuys.
        /// </summary>
        public static string Rebuys {
            get {
                return ResourceManager.GetString("Rebuys", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Went to showdown.
        /// </summary>
        public static string WentToShowdown {
            get {
                return ResourceManager.GetString("WentToShowdown", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Blinds posted out of queue.
        /// </summary>
        public static string BlindPostersOutOfQueue {
            get {
                return ResourceManager.GetString("BlindPostersOutOfQueue", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Won hand.
        /// </summary>
        public static string WonHand {
            get {
                return ResourceManager.GetString("WonHand", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to In position on the flop.
        /// </summary>
        public static string IsInPositionFlop {
            get {
                return ResourceManager.GetString("IsInPositionFlop", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Out of position on the flop.
        /// </summary>
        public static string IsOutOfPositionOnFlop {
            get {
                return ResourceManager.GetString("IsOutOfPositionOnFlop", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Positions.
        /// </summary>
        public static string Positions {
            get {
                return ResourceManager.GetString("Positions", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to first raiser's position.
        /// </summary>
        public static string FirstRaiserPositionLower {
            get {
                return ResourceManager.GetString("FirstRaiserPositionLower", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Buy-in.
        /// </summary>
        public static string BuyIn {
            get {
                return ResourceManager.GetString("BuyIn", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Initial tournament stack, BB.
        /// </summary>
        public static string InitialTrnyStacksizeInBb {
            get {
                return ResourceManager.GetString("InitialTrnyStacksizeInBb", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Players in tournament.
        /// </summary>
        public static string TotalPlayerInTrny {
            get {
                return ResourceManager.GetString("TotalPlayerInTrny", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Bounty.
        /// </summary>
        public static string HasBounty {
            get {
                return ResourceManager.GetString("HasBounty", resourceCulture);
            }
        }
    }
}
