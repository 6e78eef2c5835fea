// Stand-in for the map platform's modeling lookup table: a feature data class of values, by its id property.
namespace Autodesk.Gis.Map.Platform.ModelingService
{
    public class ILookupTable
    {
        internal ILookupTable()
        {
        }
    }
}
