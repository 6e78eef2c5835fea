using OSGeo.FDO.Filter;
using Polygon = Autodesk.Map.IM.Graphic.Polygon;

namespace Autodesk.Map.IM.Display.DisplayModelManagement
{
    /// <summary>
    /// Adds the "and" combination of a viewport with attribute filters on top of FilterSetter,
    /// which does the filtering work.
    /// </summary>
    internal class FilterSetterExtension : FilterSetter, IFilterSetterExtension
    {
        /// <summary>
        /// Targets every layer of a display model.
        /// </summary>
        public FilterSetterExtension(IDisplayModel displayModel)
            : base(displayModel)
        {
        }

        /// <summary>
        /// Targets a single map layer only.
        /// </summary>
        public FilterSetterExtension(IDisplayModelMapLayer displayModelMapLayer)
            : base(displayModelMapLayer)
        {
        }

        /// <summary>
        /// Apply a viewport filter as a composition(with "and") instead of overwriting the attribute filters.
        /// The resultant viewport filter is cached and together with attribute filters returned with GetFilter.
        /// No change to attribute filters added by SetAttributeFilter.
        /// </summary>
        /// <param name="polygon">viewport</param>
        public void CombineViewportWithAttribute(Polygon polygon)
        {
            // Envelope intersection is the default relation, so features whose bounding box
            // touches the viewport are kept.
            ApplyViewport(polygon, DefaultGeometryColumnName, SpatialOperations.SpatialOperations_EnvelopeIntersects, CombineType.CombineAttribute);
        }

        /// <summary>
        /// Apply a viewport filter as a composition(with "and") instead of overwriting the attribute filters.
        /// The resultant viewport filter is cached and together with attribute filters returned with GetFilter.
        /// No change to attribute filters added by SetAttributeFilter.
        /// </summary>
        /// <param name="polygon">viewport</param>
        /// <param name="spatialOperation">The kind of relationship between the polygon and geometric data of the features to be selected.</param>
        public void CombineViewportWithAttribute(Polygon polygon, SpatialOperations spatialOperation)
        {
            // Same as the one-argument overload, but the caller picks how feature geometry must
            // relate to the polygon.
            ApplyViewport(polygon, DefaultGeometryColumnName, spatialOperation, CombineType.CombineAttribute);
        }
    }
}
