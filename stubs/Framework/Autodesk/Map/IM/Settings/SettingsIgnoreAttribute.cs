// Stand-in for SettingsIgnoreAttribute.
namespace Autodesk.Map.IM.Settings
{
    public class SettingsIgnoreAttribute : System.Attribute
    {
    }
}
