// Stand-in for the framework's coordinate transformation between two systems.
using System;

namespace Autodesk.Map.IM.CoordinateSystem.API
{
    public interface ITransformation : IDisposable
    {
        /// <summary>False when both systems are the same, so coordinates stay as they are.</summary>
        bool IsTransformationNeeded { get; }

        ICoordinateSystem From { get; }

        ICoordinateSystem To { get; }

        Coordinate Transform(Coordinate coordinate);

        /// <summary>The geometry in the target system, of the same kind.</summary>
        T Transform<T>(T geometry) where T : Graphic.Geometry;
    }
}
