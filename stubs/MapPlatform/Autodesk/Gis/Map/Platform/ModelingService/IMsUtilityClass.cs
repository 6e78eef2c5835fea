// Stand-in for the map platform's modeling utility class: a class of a utility, by name, id and kind.
namespace Autodesk.Gis.Map.Platform.ModelingService
{
    public class IMsUtilityClass
    {
        internal IMsUtilityClass(string name, long id, UtilityClassType type)
        {
            Name = name;
            ID = id;
            Type = type;
        }

        public string Name { get; }

        public long ID { get; }

        public UtilityClassType Type { get; }
    }
}
