// Stand-in for SettingsThemaNameAttribute.
namespace Autodesk.Map.IM.Settings
{
    public class SettingsThemaNameAttribute : System.Attribute
    {
    }
}
