// Stand-in for the framework's settings theme: the name the settings of a class are saved under.
using System;

namespace Autodesk.Map.IM.Settings
{
    [AttributeUsage(AttributeTargets.Class)]
    public class SettingsThemaNameAttribute : Attribute
    {
        public SettingsThemaNameAttribute(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }
}
