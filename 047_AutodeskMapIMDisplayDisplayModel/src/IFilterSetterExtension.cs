using OSGeo.FDO.Filter;
using Polygon = Autodesk.Map.IM.Graphic.Polygon;

namespace Autodesk.Map.IM.Display.DisplayModelManagement
{
    /// <summary>
    /// Extends IFilterSetter so one object can set attribute filters and combine a viewport with
    /// them, keeping both in GetFilter.
    /// </summary>
    public interface IFilterSetterExtension : IFilterSetter
    {
        /// <summary>
        /// Apply a viewport filter as a composition(with "and") instead of overwriting the attribute filters.
        /// The resultant viewport filter is cached and together with attribute filters returned with GetFilter.
        /// No change to attribute filters added by SetAttributeFilter. 
        /// </summary>
        /// <param name="polygon">viewport</param>
        void CombineViewportWithAttribute(Polygon polygon);

        /// <summary>
        /// Apply a viewport filter as a composition(with "and") instead of overwriting the attribute filters.
        /// The resultant viewport filter is cached and together with attribute filters returned with GetFilter.
        /// No change to attribute filters added by SetAttributeFilter. 
        /// </summary>
        /// <param name="polygon">viewport</param>
        /// <param name="spatialOperation">The kind of relationship between the polygon and geometric data of the features to be selected.</param>
        void CombineViewportWithAttribute(Polygon polygon, SpatialOperations spatialOperation);
    }
}
