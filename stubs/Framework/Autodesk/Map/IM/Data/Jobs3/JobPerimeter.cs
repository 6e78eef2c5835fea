// Stand-in for the framework's job perimeter: a row of TB_JOB_PERIMETER, the area a job's edits stay in.
using Autodesk.Map.IM.Graphic;

namespace Autodesk.Map.IM.Data.Jobs3
{
    public class JobPerimeter
    {
        internal JobPerimeter(long id, Geometry geometry)
        {
            ID = id;
            Geometry = geometry;
        }

        public long ID { get; }

        public Geometry Geometry { get; }
    }
}
