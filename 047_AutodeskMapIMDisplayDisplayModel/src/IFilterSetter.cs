/*
 * Declares how layer filters are set: a text filter, or a viewport polygon with an optional
 * spatial operation and geometry column, is applied, combined with the filter already there,
 * combined with OR, or combined with an attribute filter. A pattern in a filter can also be
 * replaced. Two flags choose which layers are touched and whether coordinates are transformed in
 * the filter.
 */
using OSGeo.FDO.Filter;
using Polygon = Autodesk.Map.IM.Graphic.Polygon;

namespace Autodesk.Map.IM.Display.DisplayModelManagement
{
    /// <summary>
    /// Sets text and viewport filters on the layers of a display model, a map or a layer.
    /// </summary>
    public interface IFilterSetter
    {
        bool OnlyOnTopobaseLayers { get; set; }

        bool TransformCoordSysInFilter { get; set; }

        void ApplyFilter(string filter);

        void ApplyViewport(Polygon polygon);

        void ApplyViewport(Polygon polygon, SpatialOperations spatialOperation);

        void ApplyViewport(Polygon polygon, SpatialOperations spatialOperation, string geometryColumnName);

        void CombineFilter(string filter);

        void CombineViewport(Polygon polygon);

        void CombineViewport(Polygon polygon, SpatialOperations spatialOperation);

        /// <summary>
        /// Here the geometry column name comes before the spatial operation; the three-argument
        /// ApplyViewport has them the other way round.
        /// </summary>
        void CombineViewport(Polygon polygon, string geometryColumnName, SpatialOperations spatialOperation);

        void CombineFilterWithOr(string filter);

        void CombineViewportWithOr(Polygon polygon);

        void CombineViewportWithOr(Polygon polygon, SpatialOperations spatialOperation);

        void CombineViewportWithOr(Polygon polygon, string geometryColumnName, SpatialOperations spatialOperation);

        void CombineViewportWithAttribute(Polygon polygon);

        void CombineViewportWithAttribute(Polygon polygon, SpatialOperations spatialOperation);

        void CombineViewportWithAttribute(Polygon polygon, string geometryColumnName, SpatialOperations spatialOperation);

        void ReplaceFilter(string filterPattern, string replacementFilter);
    }
}
