#pragma warning disable 1591

namespace Autodesk.Map.IM.FeatureSearch.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "2.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;
        
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        
        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Autodesk.Map.IM.FeatureSearch.Properties.Resources", typeof(Resources).Assembly);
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
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        internal static string GenerateGraphicQuestion {
            get {
                return ResourceManager.GetString("GenerateGraphicQuestion", resourceCulture);
            }
        }
        
        internal static string Help_ResultForm {
            get {
                return ResourceManager.GetString("Help_ResultForm", resourceCulture);
            }
        }
        
        internal static string InvalidSQLStatement {
            get {
                return ResourceManager.GetString("InvalidSQLStatement", resourceCulture);
            }
        }
        
        internal static string PaletteSetTitle {
            get {
                return ResourceManager.GetString("PaletteSetTitle", resourceCulture);
            }
        }
        
        internal static string sChoose {
            get {
                return ResourceManager.GetString("sChoose", resourceCulture);
            }
        }
        
        internal static string sError {
            get {
                return ResourceManager.GetString("sError", resourceCulture);
            }
        }
        
        internal static string sGeomAttributeEmpty {
            get {
                return ResourceManager.GetString("sGeomAttributeEmpty", resourceCulture);
            }
        }
        
        internal static string sInformation {
            get {
                return ResourceManager.GetString("sInformation", resourceCulture);
            }
        }
        
        internal static string sInvalidGeomAttribute {
            get {
                return ResourceManager.GetString("sInvalidGeomAttribute", resourceCulture);
            }
        }
        
        internal static string sInvalidKeyAttribute {
            get {
                return ResourceManager.GetString("sInvalidKeyAttribute", resourceCulture);
            }
        }
        
        internal static string sItemsFound {
            get {
                return ResourceManager.GetString("sItemsFound", resourceCulture);
            }
        }
        
        internal static string sKeyAttributeEmpty {
            get {
                return ResourceManager.GetString("sKeyAttributeEmpty", resourceCulture);
            }
        }
        
        internal static string sMinAttributeSet {
            get {
                return ResourceManager.GetString("sMinAttributeSet", resourceCulture);
            }
        }
        
        internal static string sNoData {
            get {
                return ResourceManager.GetString("sNoData", resourceCulture);
            }
        }
        
        internal static string sNoDataFound {
            get {
                return ResourceManager.GetString("sNoDataFound", resourceCulture);
            }
        }
        
        internal static string sTableNotFound {
            get {
                return ResourceManager.GetString("sTableNotFound", resourceCulture);
            }
        }
        
        internal static string sWarning {
            get {
                return ResourceManager.GetString("sWarning", resourceCulture);
            }
        }
    }
}
