// Stand-in for SettingsNameAttribute.
namespace Autodesk.Map.IM.Settings
{
    public class SettingsNameAttribute : System.Attribute
    {
    }
}
