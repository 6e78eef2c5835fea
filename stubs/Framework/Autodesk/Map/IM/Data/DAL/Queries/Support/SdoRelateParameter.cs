// Stand-in for the framework's spatial relate parameters: the mask a spatial query tests, with its tolerance, distance and query type.
using Autodesk.Map.IM.Data.Spatial_Mask;

namespace Autodesk.Map.IM.Data.DAL.Queries.Support
{
    public class SdoRelateParameter
    {
        public SdoRelateParameter(Struct mask, double tolerance, double distance, string queryType)
        {
            Mask = mask;
            Tolerance = tolerance;
            Distance = distance;
            QueryType = queryType;
        }

        public Struct Mask { get; }

        public double Tolerance { get; }

        public double Distance { get; }

        public string QueryType { get; }
    }
}
