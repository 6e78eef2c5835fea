// The strings of the map connector, read from Resources.resx.
namespace Autodesk.Map.IM.MapConnector.Properties
{
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (object.ReferenceEquals(resourceMan, null))
                    resourceMan = new global::System.Resources.ResourceManager("Autodesk.Map.IM.MapConnector.Properties.Resources", typeof(Resources).Assembly);
                return resourceMan;
            }
        }

        internal static global::System.Globalization.CultureInfo Culture { get; set; }

        /// <summary>Looks up a localized string similar to Enter height of point.</summary>
        internal static string EnterHeightOfPoint => ResourceManager.GetString("EnterHeightOfPoint", Culture);

        /// <summary>Looks up a localized string similar to No transformation to the coordinate system {0} is available..</summary>
        internal static string msgConversionGlobalToSysInvalid => ResourceManager.GetString("msgConversionGlobalToSysInvalid", Culture);

        /// <summary>Looks up a localized string similar to The coordinate system configuration is invalid..</summary>
        internal static string msgCsConfigurationInvalid => ResourceManager.GetString("msgCsConfigurationInvalid", Culture);

        /// <summary>Looks up a localized string similar to Undo.</summary>
        internal static string msgDigitLine3dPrompt => ResourceManager.GetString("msgDigitLine3dPrompt", Culture);

        /// <summary>Looks up a localized string similar to Undo/Radius/Arc/Bulge.</summary>
        internal static string msgDigitLinePrompt => ResourceManager.GetString("msgDigitLinePrompt", Culture);

        /// <summary>Looks up a localized string similar to The hatch could not be defined: .</summary>
        internal static string msgHatchNotDefined => ResourceManager.GetString("msgHatchNotDefined", Culture);

        /// <summary>Looks up a localized string similar to The map is blocked while its graphics are generated..</summary>
        internal static string msgMapIsBlocked => ResourceManager.GetString("msgMapIsBlocked", Culture);

        /// <summary>Looks up a localized string similar to No feature source was found for a layer: {0}.</summary>
        internal static string msgNoFeatureSourceFoundForLayer => ResourceManager.GetString("msgNoFeatureSourceFoundForLayer", Culture);

        /// <summary>Looks up a localized string similar to The polygon is not closed..</summary>
        internal static string msgPolygonNotClosed => ResourceManager.GetString("msgPolygonNotClosed", Culture);

        /// <summary>Looks up a localized string similar to Select entity:.</summary>
        internal static string msgSelectEntity => ResourceManager.GetString("msgSelectEntity", Culture);

        /// <summary>Looks up a localized string similar to Unable to retrieve the view extents..</summary>
        internal static string msgUnableToRetrieveViewExtends => ResourceManager.GetString("msgUnableToRetrieveViewExtends", Culture);

        /// <summary>Looks up a localized string similar to Enter bulge:.</summary>
        internal static string sBulge => ResourceManager.GetString("sBulge", Culture);

        /// <summary>Looks up a localized string similar to Close.</summary>
        internal static string sClose => ResourceManager.GetString("sClose", Culture);

        /// <summary>Looks up a localized string similar to Specify end point:.</summary>
        internal static string sEndPoint => ResourceManager.GetString("sEndPoint", Culture);

        /// <summary>Looks up a localized string similar to Specify radius.</summary>
        internal static string sRadius => ResourceManager.GetString("sRadius", Culture);

        /// <summary>Looks up a localized string similar to Specify second point of arc:.</summary>
        internal static string sSecondPointOfArc => ResourceManager.GetString("sSecondPointOfArc", Culture);

        /// <summary>Looks up a localized string similar to Select entities:.</summary>
        internal static string sSelectEntities => ResourceManager.GetString("sSelectEntities", Culture);

        /// <summary>Looks up a localized string similar to Specify next point or .</summary>
        internal static string sSpecifyNextPointOr => ResourceManager.GetString("sSpecifyNextPointOr", Culture);

        /// <summary>Looks up a localized string similar to Tangent.</summary>
        internal static string wordTangent => ResourceManager.GetString("wordTangent", Culture);
    }
}
