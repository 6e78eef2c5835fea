// Stand-in for the map platform's modeling CloneMode: what cloning a parent object does to its children.
namespace Autodesk.Gis.Map.Platform.ModelingService
{
    public enum CloneMode
    {
        CloneNone,
        CloneSame,
        CloneThrough
    }
}
