// Stand-in for the map server's byte property: a name and one value.
namespace OSGeo.MapGuide
{
    public class MgByteProperty : MgValueProperty<byte>
    {
        public MgByteProperty(string name, byte value)
            : base(name, value)
        {
        }

        public override int GetPropertyType() => MgPropertyType.Byte;
    }
}
