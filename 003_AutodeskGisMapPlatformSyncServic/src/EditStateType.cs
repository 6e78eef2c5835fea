/*
 * Defines five edit states with fixed integer values 0 through 4.
 */
namespace Autodesk.Gis.Map.Platform.SyncService
{
    public enum EditStateType
    {
        Original = 0,
        New = 1,
        Modified = 2,
        Deleted = 3,
        Conflict = 4
    }
}
