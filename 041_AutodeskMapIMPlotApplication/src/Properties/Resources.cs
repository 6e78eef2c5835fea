/*
 * Exposes the plot application's localized texts as static members. Each member reads its key from
 * one lazily created ResourceManager, which is bound to the resource table embedded in this
 * assembly. Keys whose text has a placeholder are methods that pass the looked-up template and one
 * argument to string.Format, with an optional format provider. Culture, once assigned, applies to
 * every lookup. KeyNames lists the same keys as constants so callers can name a resource without
 * writing the string themselves.
 */
namespace Autodesk.Map.IM.Plot.Application.Properties {
    using System;
    using System.Reflection;
    using JetBrains.Annotations;

    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("Autodesk.Map.IM.ResXFileCodeGenerator.IMResXFileCodeGenerator", "1.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        /// <summary>
        /// Each constant equals the key used by the matching member below. The getters use their
        /// own string literals rather than these constants, so renaming a resource means changing
        /// the constant and the literal together.
        /// </summary>
        public static class KeyNames {
            public const string ButtonBatchPlot = "ButtonBatchPlot";

            public const string ButtonPlot = "ButtonPlot";

            public const string ButtonPlotNew = "ButtonPlotNew";

            public const string ButtonShowPlotPane = "ButtonShowPlotPane";

            public const string ButtonShowPlotPaneDescription = "ButtonShowPlotPaneDescription";

            public const string error_ExtensionNotEnabledInitialized = "error_ExtensionNotEnabledInitialized";

            public const string error_PlotExtensionNotEnabled = "error_PlotExtensionNotEnabled";

            public const string error_PlotLibraryIsCorrupt = "error_PlotLibraryIsCorrupt";

            public const string error_PlotRequiresSelectPermissions = "error_PlotRequiresSelectPermissions";

            public const string errorCouldntDeleteTempPlots = "errorCouldntDeleteTempPlots";

            public const string FlyInText = "FlyInText";

            public const string MiCreatePlot = "MiCreatePlot";

            public const string MiStartPlot = "MiStartPlot";

            public const string MsgCannotCloseWorkspace = "MsgCannotCloseWorkspace";

            public const string msgCreatePlotStructure = "msgCreatePlotStructure";

            public const string msgCreatePlotStructureCapture = "msgCreatePlotStructureCapture";

            public const string MsgDoYouWantToDeleteTemporaryPlots = "MsgDoYouWantToDeleteTemporaryPlots";

            public const string Preview = "Preview";
        }
        /// <summary>
        /// Holds the cached manager; it stays null until ResourceManager is first read.
        /// </summary>
        private static global::System.Resources.ResourceManager resourceMan;

        /// <summary>
        /// Stays null until Culture is assigned; GetString given a null culture uses the current
        /// thread's CurrentUICulture.
        /// </summary>
        private static global::System.Globalization.CultureInfo resourceCulture;

        /// <summary>
        /// The class keeps no per-instance state, and every member that reads resources is static.
        /// </summary>
        internal Resources() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        [NotNull]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                // Creation happens on the first read only, and later reads return the cached
                // instance. No lock is taken, so concurrent first reads may each build a manager;
                // the last assignment is kept, and each manager reads the same embedded table.
                if (object.ReferenceEquals(resourceMan, null)) {
                    // The base name must match the embedded resource's manifest name. If it does
                    // not, the mismatch surfaces on the first GetString call as a
                    // MissingManifestResourceException, not here.
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Autodesk.Map.IM.Plot.Application.Properties.Resources", typeof(Resources).Assembly);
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
        [NotNull]
        internal static global::System.Globalization.CultureInfo Culture {
            // Returns null until a value is assigned, and while it is null the lookups follow each
            // thread's UI culture.
            get {
                return resourceCulture;
            }
            // The field is static, so assigning here changes the language of every later lookup on
            // every thread.
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        /// Properties do a fresh lookup on each read rather than caching text, so a change to
        /// Culture shows on the next access.
        /// </summary>
        [NotNull]
        internal static string ButtonBatchPlot {
            get {
                return ResourceManager.GetString("ButtonBatchPlot", resourceCulture);
            }
        }

        [NotNull]
        internal static string ButtonPlot {
            get {
                return ResourceManager.GetString("ButtonPlot", resourceCulture);
            }
        }

        [NotNull]
        internal static string ButtonPlotNew {
            get {
                return ResourceManager.GetString("ButtonPlotNew", resourceCulture);
            }
        }

        [NotNull]
        internal static string ButtonShowPlotPane {
            get {
                return ResourceManager.GetString("ButtonShowPlotPane", resourceCulture);
            }
        }

        [NotNull]
        internal static string ButtonShowPlotPaneDescription {
            get {
                return ResourceManager.GetString("ButtonShowPlotPaneDescription", resourceCulture);
            }
        }

        [NotNull]
        internal static string error_ExtensionNotEnabledInitialized {
            get {
                return ResourceManager.GetString("error_ExtensionNotEnabledInitialized", resourceCulture);
            }
        }

        /// <summary>
        /// The template is fetched in resourceCulture, then its {0} placeholder is filled from arg0
        /// using the current culture's formatting. For example, a template "A {0} B" with arg0 = 5
        /// yields "A 5 B".
        /// </summary>
        [NotNull]
        internal static string error_PlotExtensionNotEnabled(object arg0) {
            return string.Format(ResourceManager.GetString("error_PlotExtensionNotEnabled", resourceCulture), arg0);
        }

        /// <summary>
        /// The provider controls how arg0 is formatted, such as digit grouping of numbers; a null
        /// provider falls back to the current culture. arg0 is wrapped in an array to reach the
        /// params overload of string.Format.
        /// </summary>
        [NotNull]
        internal static string error_PlotExtensionNotEnabled([CanBeNull] global::System.IFormatProvider provider, object arg0) {
            return string.Format(provider, ResourceManager.GetString("error_PlotExtensionNotEnabled", resourceCulture), new object[] {
                        arg0});
        }

        /// <summary>
        /// Plain properties like this one return the stored text unchanged, with no formatting
        /// step.
        /// </summary>
        [NotNull]
        internal static string error_PlotLibraryIsCorrupt {
            get {
                return ResourceManager.GetString("error_PlotLibraryIsCorrupt", resourceCulture);
            }
        }

        [NotNull]
        internal static string error_PlotRequiresSelectPermissions {
            get {
                return ResourceManager.GetString("error_PlotRequiresSelectPermissions", resourceCulture);
            }
        }

        [NotNull]
        internal static string errorCouldntDeleteTempPlots {
            get {
                return ResourceManager.GetString("errorCouldntDeleteTempPlots", resourceCulture);
            }
        }

        [NotNull]
        internal static string FlyInText {
            get {
                return ResourceManager.GetString("FlyInText", resourceCulture);
            }
        }

        [NotNull]
        internal static string MiCreatePlot {
            get {
                return ResourceManager.GetString("MiCreatePlot", resourceCulture);
            }
        }

        [NotNull]
        internal static string MiStartPlot {
            get {
                return ResourceManager.GetString("MiStartPlot", resourceCulture);
            }
        }

        [NotNull]
        internal static string MsgCannotCloseWorkspace {
            get {
                return ResourceManager.GetString("MsgCannotCloseWorkspace", resourceCulture);
            }
        }

        /// <summary>
        /// Works like error_PlotExtensionNotEnabled: one argument fills placeholder {0} of the
        /// looked-up template.
        /// </summary>
        [NotNull]
        internal static string msgCreatePlotStructure(object arg0) {
            return string.Format(ResourceManager.GetString("msgCreatePlotStructure", resourceCulture), arg0);
        }

        [NotNull]
        internal static string msgCreatePlotStructure([CanBeNull] global::System.IFormatProvider provider, object arg0) {
            return string.Format(provider, ResourceManager.GetString("msgCreatePlotStructure", resourceCulture), new object[] {
                        arg0});
        }

        /// <summary>
        /// Unlike msgCreatePlotStructure, this key is a property that takes no argument, so its
        /// text is returned as stored.
        /// </summary>
        [NotNull]
        internal static string msgCreatePlotStructureCapture {
            get {
                return ResourceManager.GetString("msgCreatePlotStructureCapture", resourceCulture);
            }
        }

        /// <summary>
        /// Only one argument is supplied, so a template that referenced {1} or higher would make
        /// string.Format throw FormatException.
        /// </summary>
        [NotNull]
        internal static string MsgDoYouWantToDeleteTemporaryPlots(object arg0) {
            return string.Format(ResourceManager.GetString("MsgDoYouWantToDeleteTemporaryPlots", resourceCulture), arg0);
        }

        /// <summary>
        /// Same template as the overload above, with number and date formatting taken from the
        /// given provider.
        /// </summary>
        [NotNull]
        internal static string MsgDoYouWantToDeleteTemporaryPlots([CanBeNull] global::System.IFormatProvider provider, object arg0) {
            return string.Format(provider, ResourceManager.GetString("MsgDoYouWantToDeleteTemporaryPlots", resourceCulture), new object[] {
                        arg0});
        }

        /// <summary>
        /// The last key in KeyNames, read through the same manager and culture as the others.
        /// </summary>
        [NotNull]
        internal static string Preview {
            get {
                return ResourceManager.GetString("Preview", resourceCulture);
            }
        }
    }
}
