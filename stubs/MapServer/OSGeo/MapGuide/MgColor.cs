// Stand-in for the map server's color: the color text it was made of ("AARRGGBB").
namespace OSGeo.MapGuide
{
    public class MgColor
    {
        public MgColor(string color)
        {
            Color = color;
        }

        public string Color { get; }
    }
}
