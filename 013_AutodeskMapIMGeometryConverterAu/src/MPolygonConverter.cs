/*
 * Holds a Map geometry, readable through the Polygon property, beside an unmanaged AcDbMPolygon
 * pointer.
 */
using Autodesk.AutoCAD.DatabaseServices;

namespace Autodesk.Map.IM.GeometryConverter.AutoCAD
{
    public class MPolygonConverter
    {
        private Autodesk.Map.IM.Graphic.Geometry polygon;

		public Autodesk.Map.IM.Graphic.Geometry Polygon
		{
			get { return polygon; }
		}

        /// <summary>
        /// A pointer field needs the unsafe modifier and a build with unsafe code allowed.
        /// </summary>
        private unsafe AcDbMPolygon* mPolygon;

    }
}
