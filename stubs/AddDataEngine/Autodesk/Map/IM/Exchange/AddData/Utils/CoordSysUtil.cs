// Stand-in for the add-data engine's coordinate system helper: the geometries (GeomFromText('...')) of an expression taken from one coordinate system into another through the framework's transformations.
using System;
using System.Globalization;
using System.Text.RegularExpressions;
using Autodesk.Map.IM.CoordinateSystem.API;
using Autodesk.Map.IM.CoordinateSystem.Factory;

namespace Autodesk.Map.IM.Exchange.AddData.Utils
{
    public static class CoordSysUtil
    {
        /// <summary>The expression with its geometries' coordinates transformed; an error when no transformation between the systems is known.</summary>
        public static string TransformExpression(string expression, string sourceCode, string targetCode)
        {
            var factory = new CoordinateSystemFactory();
            using (ICoordinateSystem source = factory.CoordinateSystems().CreateFromCode(sourceCode))
            using (ICoordinateSystem target = factory.CoordinateSystems().CreateFromCode(targetCode))
            {
                ITransformation transformation = factory.Transformations().Create(source, target);
                if (transformation == null)
                    throw new AddDataException("No transformation from " + sourceCode + " to " + targetCode + " is known.");
                using (transformation)
                {
                    if (!transformation.IsTransformationNeeded)
                        return expression;
                    return Regex.Replace(expression, @"GeomFromText\('([^']*)'\)", geometry => "GeomFromText('"
                        + Regex.Replace(geometry.Groups[1].Value, @"(-?\d+(?:\.\d+)?(?:[eE][-+]?\d+)?)\s+(-?\d+(?:\.\d+)?(?:[eE][-+]?\d+)?)", pair =>
                        {
                            Coordinate point = transformation.Transform(new Coordinate(
                                double.Parse(pair.Groups[1].Value, CultureInfo.InvariantCulture), double.Parse(pair.Groups[2].Value, CultureInfo.InvariantCulture)));
                            return point.Easting.ToString("R", CultureInfo.InvariantCulture) + " " + point.Northing.ToString("R", CultureInfo.InvariantCulture);
                        }) + "')", RegexOptions.IgnoreCase);
                }
            }
        }
    }
}
