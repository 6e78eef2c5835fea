// Stand-in for the map platform's layer group: a map server layer group with its draw order.
using OSGeo.MapGuide;

namespace Autodesk.Gis.Map.Platform
{
    public class AcMapLayerGroup : MgLayerGroup
    {
        private int order;

        public AcMapLayerGroup(string name) : base(name)
        {
        }

        public int GetOrder() => order;

        public void SetOrder(int value) => order = value;
    }
}
