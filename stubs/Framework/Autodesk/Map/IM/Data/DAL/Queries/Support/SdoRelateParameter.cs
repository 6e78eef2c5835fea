// Stand-in for the framework's spatial relate parameters: the mask a spatial query tests (the tolerance, distance and query type given are not kept).
using Autodesk.Map.IM.Data.Spatial_Mask;

namespace Autodesk.Map.IM.Data.DAL.Queries.Support
{
    public class SdoRelateParameter
    {
        public SdoRelateParameter(Struct mask, double tolerance, double distance, string queryType)
        {
            Mask = mask;
        }

        public Struct Mask { get; }
    }
}
