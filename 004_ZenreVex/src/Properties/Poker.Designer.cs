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
    }
}
