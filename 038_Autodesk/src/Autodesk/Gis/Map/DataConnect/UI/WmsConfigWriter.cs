#region Using directives

using OSGeo.MapGuide;
using Autodesk.Gis.Map.Utilities;

#endregion

namespace Autodesk.Gis.Map.DataConnect.UI
{
    /// <summary>
    /// This class is mainly used for WmsFeatureSource
    /// </summary>
    public class WmsConfigWriter : ConfigWriter
    {
        #region Constructors
        #endregion

        #region Properties
        /// <summary>
        /// The default schema name of this ConfigWriter
        /// </summary>
        protected static string DEFAULT_SCHEMA_NAME = "WMSLayers";

        #endregion

        #region Methods

        /// <summary>
        /// Releases the resources used by this writer.
        /// </summary>
        /// <param name="disposing">true to release managed resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Adds nothing beyond the base class; it is kept as the place where writer-specific
            // cleanup would go.
            base.Dispose(disposing);
        }

        #endregion
    }
}
