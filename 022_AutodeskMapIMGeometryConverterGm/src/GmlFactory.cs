/*
 * Picks the converter for a GML structure object by testing its runtime type. Both directions of
 * GmlGeometryConverter use it; the writing side passes an empty object of the target GML type.
 */
using Autodesk.Map.IM.GeometryConverter.Gml.Exceptions;
using Autodesk.Map.IM.GeometryConverter.Gml.Structure;
using JetBrains.Annotations;

namespace Autodesk.Map.IM.GeometryConverter.Gml
{
    class GmlFactory
    {
        public static IGmlConverting Create([NotNull] object gmlGeometry)
        {
            if (gmlGeometry == null)
            {
                throw new System.ArgumentNullException(nameof(gmlGeometry));
            }

            IGmlConverting gmlConverting;
            // The tests run in this order and the first match wins, so an object that matches more
            // than one test gets the earlier converter.
            if (gmlGeometry is PointType)
            {
                gmlConverting = new GmlPointConverting();
            }
            else if (gmlGeometry is SurfaceType)
            {
                gmlConverting = new GmlSurfaceConverting();
            }
            else if (gmlGeometry is EnvelopeType)
            {
                gmlConverting = new GmlEnvelopeConverting();
            }
            else if (gmlGeometry is CompositeCurveType)
            {
                gmlConverting = new GmlCompositeCurveConverting();
            }
            else if (gmlGeometry is CurveType)
            {
                gmlConverting = new GmlCurveConverting();
            }
            else if (gmlGeometry is MultiPointType)
            {
                gmlConverting = new GmlMultiPointConverting();
            }
            else if (gmlGeometry is MultiCurveType)
            {
                gmlConverting = new GmlMultiCurveConverting();
            }
            else if (gmlGeometry is MultiSurfaceType)
            {
                gmlConverting = new GmlMultiSurfaceConverting();
            }
            else
            {
                // Unlisted types are reported by their full .NET type name.
                throw new GmlGeometryNotSupportedException(gmlGeometry.GetType().FullName);
            }
            return gmlConverting;
        }
    }
}
