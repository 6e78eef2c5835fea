// Stand-in for the map server's envelope: the box from a lower-left to an upper-right coordinate.
namespace OSGeo.MapGuide
{
    public class MgEnvelope
    {
        public MgEnvelope(MgCoordinate lowerLeft, MgCoordinate upperRight)
        {
            LowerLeftCoordinate = lowerLeft;
            UpperRightCoordinate = upperRight;
        }

        public MgCoordinate LowerLeftCoordinate { get; }

        public MgCoordinate UpperRightCoordinate { get; }

        public double Width => UpperRightCoordinate.X - LowerLeftCoordinate.X;

        public double Height => UpperRightCoordinate.Y - LowerLeftCoordinate.Y;
    }
}
