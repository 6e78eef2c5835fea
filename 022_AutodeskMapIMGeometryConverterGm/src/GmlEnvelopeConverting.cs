/*
 * Converts between a GML Envelope and a 2D BoundingCube. Reading accepts either exactly two pos
 * elements or a lowerCorner and upperCorner pair. It returns null for any other layout and for an
 * object that is not an envelope. Writing always produces the two-pos form.
 */
using Autodesk.Map.IM.GeometryConverter.Gml.Structure;
using Autodesk.Map.IM.Graphic;

namespace Autodesk.Map.IM.GeometryConverter.Gml
{
    internal class GmlEnvelopeConverting : IGmlConverting
    {
        public Geometry ConvertToGeometry(object gmlGeometry)
        {
            var gmlPoint = gmlGeometry as EnvelopeType;
            if (gmlPoint == null)
            {
                return null;
            }
            Point firstPoint;
            Point secondPoint;
            // The two-pos form is checked first, so it wins when both forms are present. The
            // points are passed on as given, with no swap into min and max order.
            if (gmlPoint.posCount == 2)
            {
                firstPoint = GmlHelperConverting.ConvertPositionToPoint(gmlPoint.GetposAt(0));
                secondPoint = GmlHelperConverting.ConvertPositionToPoint(gmlPoint.GetposAt(1));
            }
            else if (gmlPoint.HaslowerCorner() && gmlPoint.HasupperCorner())
            {
                firstPoint = GmlHelperConverting.ConvertPositionToPoint(gmlPoint.lowerCorner);
                secondPoint = GmlHelperConverting.ConvertPositionToPoint(gmlPoint.upperCorner);
            }
            else
            {
                return null;
            }
            return new BoundingCube(firstPoint.X, firstPoint.Y, secondPoint.X, secondPoint.Y);
        }

        public object ConvertFromGeometry(Geometry tbGeometry)
        {
            var boundingBox = tbGeometry as BoundingCube;
            if (boundingBox == null)
            {
                return null;
            }
            var gmlEnvelope = new EnvelopeType();
            // Z is dropped; for example, MinX 1, MinY 2, MaxX 3, MaxY 4 gives the pos values "1 2"
            // and then "3 4".
            var positionLow = GmlHelperConverting.ConvertTBPoint(new Point(boundingBox.MinX, boundingBox.MinY));
            gmlEnvelope.Addpos(positionLow);
            var positionHigh = GmlHelperConverting.ConvertTBPoint(new Point(boundingBox.MaxX, boundingBox.MaxY));
            gmlEnvelope.Addpos(positionHigh);
            return gmlEnvelope;
        }
    }
}
