// Stand-in for the framework's line vertex: a point with its interpretation.
namespace Autodesk.Map.IM.Graphic
{
    public class LinePoint : Point
    {
        public LinePoint(double x, double y) : base(x, y)
        {
        }

        public LinePoint(double x, double y, Interpretations interpretation) : base(x, y)
        {
            Interpretation = interpretation;
        }

        public LinePoint(double x, double y, double z, Interpretations interpretation) : base(x, y, z)
        {
            Interpretation = interpretation;
        }

        public Interpretations Interpretation { get; set; }
    }
}
