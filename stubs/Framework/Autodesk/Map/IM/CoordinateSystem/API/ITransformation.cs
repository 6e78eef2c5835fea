// Stand-in for the framework's coordinate transformation between two systems.
using System;

namespace Autodesk.Map.IM.CoordinateSystem.API
{
    public interface ITransformation : IDisposable
    {
        /// <summary>False when both systems are the same, so coordinates stay as they are.</summary>
        bool IsTransformationNeeded { get; }

        Coordinate Transform(Coordinate coordinate);
    }
}
