// Stand-in for the map server's clob property: a name and one value.
namespace OSGeo.MapGuide
{
    public class MgClobProperty : MgValueProperty<MgByteReader>
    {
        public MgClobProperty(string name, MgByteReader value)
            : base(name, value)
        {
        }

        public override int GetPropertyType() => MgPropertyType.Clob;
    }
}
