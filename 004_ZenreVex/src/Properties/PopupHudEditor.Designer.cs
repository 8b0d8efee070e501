// Strongly typed access to the strings of PopupHudEditor.resx; keep it in step with that file.

namespace ZenreVex.Properties {
    using System;


    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class PopupHudEditor {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal PopupHudEditor() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("ZenreVex.Properties.PopupHudEditor", typeof(PopupHudEditor).Assembly);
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
        ///   Looks up a localized string similar to Stat ranges are applied to the villains left in the hand.
        /// </summary>
        public static string StatRangesAppliedToLeftVillains {
            get {
                return ResourceManager.GetString("StatRangesAppliedToLeftVillains", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Select a filter template.
        /// </summary>
        public static string SelectFilterTemplate {
            get {
                return ResourceManager.GetString("SelectFilterTemplate", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Set a prefix, a suffix, or a text to replace and its replacement.
        /// </summary>
        public static string WrongNamingRules {
            get {
                return ResourceManager.GetString("WrongNamingRules", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Initial stack size.
        /// </summary>
        public static string InitialStacksize {
            get {
                return ResourceManager.GetString("InitialStacksize", resourceCulture);
            }
        }
    }
}
