// Stand-in for the framework's transformation factory: transformations between two coordinate systems.
namespace Autodesk.Map.IM.CoordinateSystem.API
{
    public interface ITransformations
    {
        /// <summary>The transformation from source to target; null when none is known.</summary>
        ITransformation Create(ICoordinateSystem source, ICoordinateSystem target);

        /// <summary>As <see cref="Create(ICoordinateSystem, ICoordinateSystem)"/>; when none is known, null, or an error when <paramref name="throwOnError"/> is set.</summary>
        ITransformation Create(ICoordinateSystem source, ICoordinateSystem target, bool throwOnError);
    }
}
