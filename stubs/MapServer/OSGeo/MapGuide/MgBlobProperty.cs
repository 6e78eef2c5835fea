// Stand-in for the map server's blob property: a name and one value.
namespace OSGeo.MapGuide
{
    public class MgBlobProperty : MgValueProperty<MgByteReader>
    {
        public MgBlobProperty(string name, MgByteReader value)
            : base(name, value)
        {
        }

        public override int GetPropertyType() => MgPropertyType.Blob;
    }
}
