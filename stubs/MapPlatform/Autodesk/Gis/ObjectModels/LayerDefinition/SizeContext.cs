// Stand-in for the layer definition object model's size contexts: whether symbol sizes are in device or in mapping units.
namespace Autodesk.Gis.ObjectModels.LayerDefinition
{
    public enum SizeContext
    {
        DeviceUnits,
        MappingUnits
    }
}
