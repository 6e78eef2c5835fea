// Stand-in for the map server's double property: a name and one value.
namespace OSGeo.MapGuide
{
    public class MgDoubleProperty : MgValueProperty<double>
    {
        public MgDoubleProperty(string name, double value)
            : base(name, value)
        {
        }

        public override int GetPropertyType() => MgPropertyType.Double;
    }
}
