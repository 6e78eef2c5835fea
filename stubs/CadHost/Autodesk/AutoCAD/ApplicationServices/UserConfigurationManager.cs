// Stand-in for the CAD host's user configuration: the current profile as a tree of sections held in memory.
using System;
using System.Collections.Generic;

namespace Autodesk.AutoCAD.ApplicationServices
{
    /// <summary>
    /// Holds the profile in memory; opening a missing subsection creates it, and a missing property
    /// reads as the given default.
    /// </summary>
    public class UserConfigurationManager
    {
        readonly Section currentProfile = new Section();

        public IConfigurationSection OpenCurrentProfile() => currentProfile;

        class Section : IConfigurationSection
        {
            readonly Dictionary<string, Section> subsections = new Dictionary<string, Section>(StringComparer.OrdinalIgnoreCase);
            readonly Dictionary<string, object> properties = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);

            public IConfigurationSection OpenSubsection(string name)
            {
                Section section;
                if (!subsections.TryGetValue(name, out section)) subsections[name] = section = new Section();
                return section;
            }

            public object ReadProperty(string name, object defaultValue)
            {
                object value;
                return properties.TryGetValue(name, out value) ? value : defaultValue;
            }

            public void WriteProperty(string name, object value) => properties[name] = value;
        }
    }
}
