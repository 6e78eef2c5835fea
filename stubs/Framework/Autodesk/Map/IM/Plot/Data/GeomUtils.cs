// Stand-in for the framework's plot geometry helpers: rectangles, turns (degrees, counter-clockwise) and the world area a map place holder shows.
using System;
using System.Linq;
using Autodesk.Map.IM.Data.UnitSupport;
using Autodesk.Map.IM.Graphic;

namespace Autodesk.Map.IM.Plot.Data
{
    public static class GeomUtils
    {
        /// <summary>The closed rectangle from the corner, width along X and height along Y.</summary>
        public static Polygon BuildPolygon(Point corner, double width, double height)
        {
            return new Polygon(new[]
            {
                new LinePoint(corner.X, corner.Y), new LinePoint(corner.X + width, corner.Y),
                new LinePoint(corner.X + width, corner.Y + height), new LinePoint(corner.X, corner.Y + height),
                new LinePoint(corner.X, corner.Y)
            });
        }

        /// <summary>The point turned around the centre by the angle (degrees, counter-clockwise).</summary>
        public static Point Rotate(Point center, Point point, double angleDegrees)
        {
            double angle = angleDegrees * Math.PI / 180.0;
            double dx = point.X - center.X, dy = point.Y - center.Y;
            return new Point(center.X + dx * Math.Cos(angle) - dy * Math.Sin(angle), center.Y + dx * Math.Sin(angle) + dy * Math.Cos(angle), point.Z);
        }

        /// <summary>The polygon turned around the centre by the angle (degrees, counter-clockwise).</summary>
        public static Polygon Rotate(Point center, Polygon polygon, double angleDegrees)
        {
            return new Polygon(polygon.Select(p =>
            {
                Point turned = Rotate(center, p, angleDegrees);
                return new LinePoint(turned.X, turned.Y, turned.Z, p.Interpretation);
            }));
        }

        /// <summary>
        /// The world area the map place holder shows, in the given length unit: the place holder's size on the
        /// plot taken to the world at the map's scale (relative to the plot's), laid from the world capture
        /// point and turned by the map's orientation. Null when the capture is not defined.
        /// </summary>
        public static Polygon CalculateWorldCapture(IPlotMap plotMap, MeasuringUnit lengthUnit)
        {
            if (!plotMap.IsCaptureDefined(CaptureDefinitions.PlotCapture | CaptureDefinitions.WorldCapture | CaptureDefinitions.Scale))
                return null;
            Autodesk.Map.IM.Data.TBConnection connection = plotMap.Connection.Connection;
            MeasuringUnit documentUnit = connection.GetUnit(MeasuringUnitType.Length);
            Polygon capture = plotMap.PlotCapture;
            double factor = plotMap.PlotMapScale.NormalizedDenominator / plotMap.Parent.PlotScale.NormalizedDenominator;
            double width = capture[1].Distance2D(capture[0]) * factor;
            double height = capture[2].Distance2D(capture[1]) * factor;
            if (lengthUnit != MeasuringUnit.Unitless && lengthUnit != documentUnit)
            {
                width = Conversion.FromUnitToUnit(width, documentUnit, lengthUnit);
                height = Conversion.FromUnitToUnit(height, documentUnit, lengthUnit);
            }
            Point origin = plotMap.WorldCapture;
            double orientation = Conversion.FromUnitToUnit(plotMap.Orientation, connection.GetUnit(MeasuringUnitType.Angle), MeasuringUnit.Degree);
            return Rotate(origin, BuildPolygon(origin, width, height), orientation);
        }
    }
}
