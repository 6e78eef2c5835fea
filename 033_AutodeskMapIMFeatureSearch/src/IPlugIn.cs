/*
 * Contract a plug-in class fulfils to build a geometry from search parameters.
 */
using Autodesk.Map.IM.Graphic;

namespace Autodesk.Map.IM.FeatureSearch
{
    public interface IPlugIn
    {
        Geometry GetGeometry(string[] parameters);
    }
}
