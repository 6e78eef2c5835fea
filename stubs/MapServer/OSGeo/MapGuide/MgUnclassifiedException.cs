// Stand-in for the map server's error of no known class.
namespace OSGeo.MapGuide
{
    public class MgUnclassifiedException : MgException
    {
        public MgUnclassifiedException(string message) : base(message)
        {
        }
    }
}
