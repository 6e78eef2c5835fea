using Autodesk.Gis.Map.DataConnect.UI;
using CoreApplication = Autodesk.AutoCAD.ApplicationServices.Core.Application;

namespace Autodesk.Gis.Map.MdfModelHelpers
{
    /// <summary>
    /// The supplemental spatial context information of a feature source: the coordinate system (horizontal, with an
    /// optional vertical one as "CS+VCS") that overrides a spatial context's own.
    /// </summary>
    public partial class SupplementalSpatialContextInfoHelper
    {
        private static IGWSFeatureSource FeatureSource(string strFeatureSource)
        {
            var document = CoreApplication.DocumentManager.MdiActiveDocument;
            return document == null ? null : AcMapFeatureSourceManager.GetInstance(document.Database).Find(strFeatureSource);
        }

        /// <summary>Keeps the override; false when there is no such feature source.</summary>
        public static bool SetSSCI(string strFeatureSource, string strName, string strCS, string strVCS)
        {
            IGWSFeatureSource source = FeatureSource(strFeatureSource);
            if (source == null)
            {
                return false;
            }
            source.CoordinateSystemOverrides[strName] = CoordSysUtils.CombineCoordinateSystem(strCS, strVCS);
            return true;
        }

        public static bool RemoveSSCI(string strFeatureSource, string strName)
        {
            IGWSFeatureSource source = FeatureSource(strFeatureSource);
            return source != null && source.CoordinateSystemOverrides.Remove(strName);
        }

        /// <summary>The override of the spatial context; empty when it has none.</summary>
        public static string GetSSCICoordinateSystem(string strFeatureSource, string strName)
        {
            IGWSFeatureSource source = FeatureSource(strFeatureSource);
            return source != null && source.CoordinateSystemOverrides.TryGetValue(strName, out string cs) ? cs : string.Empty;
        }
    }
}
