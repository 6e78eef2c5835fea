// Stand-in for the feature data objects API's geometry literal: geometry in the FDO binary format (FGF), written as GeomFromText('...').
namespace OSGeo.FDO.Expression
{
    public class GeometryValue : DataValue
    {
        private byte[] geometry;

        public GeometryValue(byte[] geometry)
        {
            this.geometry = geometry;
        }

        public byte[] Geometry
        {
            get { return geometry; }
            set { geometry = value; }
        }

        public override string ToString()
        {
            return "GeomFromText('" + Fgf.ToText(geometry) + "')";
        }
    }
}
