// Stand-in for the map platform's orientation settings of a layer: the property that holds each feature's rotation, its unit, the reference angle and the turning sense.
namespace Autodesk.Gis.Map.Platform
{
    public class AcMapLayerOrientationProperties
    {
        public AcMapLayerOrientationProperties(string propertyName, int units, double referenceAngle, int direction)
        {
            PropertyName = propertyName;
            Units = units;
            ReferenceAngle = referenceAngle;
            Direction = direction;
        }

        public string PropertyName { get; }

        public int Units { get; }

        public double ReferenceAngle { get; }

        public int Direction { get; }
    }
}
