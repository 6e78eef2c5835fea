namespace Autodesk.Gis.Map.MdfModelHelpers
{
    public partial class SupplementalSpatialContextInfoHelper
    {
        /// <summary>
        /// Protected constructor
        /// </summary>
        protected SupplementalSpatialContextInfoHelper()
        {
        }

        /// <summary>
        /// Set the supplemental spatial context information.
        /// </summary>
        /// <param name="strFeatureSource">Feature source name.</param>
        /// <param name="strName">Name of mesh, dynamic layer.</param>
        /// <param name="strCS">Coordinate system name to set.</param>
        /// <returns>True is successful. False otherwise.</returns>
        public static bool SetSSCI(string strFeatureSource, string strName, string strCS)
        {
            // Same as the four-argument overload with an empty string as the last argument.
            return SetSSCI(strFeatureSource, strName, strCS, string.Empty);
        }
    }
}
