// Stand-in for the map platform's modeling CloneBackwardsMode: what cloning a child object does to its parent.
namespace Autodesk.Gis.Map.Platform.ModelingService
{
    public enum CloneBackwardsMode
    {
        CloneNone,
        CloneSame
    }
}
