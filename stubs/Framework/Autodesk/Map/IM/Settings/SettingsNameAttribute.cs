// Stand-in for the framework's marker of a property that is saved as a setting.
using System;

namespace Autodesk.Map.IM.Settings
{
    [AttributeUsage(AttributeTargets.Property)]
    public class SettingsNameAttribute : Attribute
    {
    }
}
