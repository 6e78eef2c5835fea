// Stand-in for SaveRestoreSettings.
namespace Autodesk.Map.IM.Settings
{
    public class SaveRestoreSettings
    {
    }
}
