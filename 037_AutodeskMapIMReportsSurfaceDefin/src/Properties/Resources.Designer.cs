#pragma warning disable 1591

namespace Autodesk.Map.IM.Reports.SurfaceDefinition.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("Autodesk.Map.IM.Reports.SurfaceDefinition.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to SurfaceSelection.
        /// </summary>
        internal static string help_SurfaceSelection {
            get {
                return ResourceManager.GetString("help_SurfaceSelection", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Feature class {0} is not defined..
        /// </summary>
        internal static string NoFeatureClassDefined {
            get {
                return ResourceManager.GetString("NoFeatureClassDefined", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No features were selected..
        /// </summary>
        internal static string NoFeaturesSelected {
            get {
                return ResourceManager.GetString("NoFeaturesSelected", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to No point feature classes are configured for {0}..
        /// </summary>
        internal static string NoPointFeatureClasses {
            get {
                return ResourceManager.GetString("NoPointFeatureClasses", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Polygon/Line Definition.
        /// </summary>
        internal static string PolygonLineDefinition {
            get {
                return ResourceManager.GetString("PolygonLineDefinition", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Looks up a localized string similar to Only polygon and line string feature classes can be defined..
        /// </summary>
        internal static string WrongFeatureClassType {
            get {
                return ResourceManager.GetString("WrongFeatureClassType", resourceCulture);
            }
        }
    }
}
