// Stand-in for the framework's coordinate system helpers.
namespace Autodesk.Map.IM.CoordinateSystem.API
{
    public static class Utils
    {
        /// <summary>The document's coordinate system, made by the catalog from its WKT.</summary>
        public static ICoordinateSystem CreateCsFromConnection(Data.TBConnection connection, ICoordinateSystems coordinateSystems)
        {
            return coordinateSystems.CreateFromWKT(connection.DefaultCoordinateSystem.Wkt);
        }

        /// <summary>Transforms the easting and northing in place.</summary>
        public static void ConvertEastingNorthing(ref double easting, ref double northing, ITransformation transformation)
        {
            Coordinate coordinate = transformation.Transform(new Coordinate(easting, northing));
            easting = coordinate.Easting;
            northing = coordinate.Northing;
        }
    }
}
