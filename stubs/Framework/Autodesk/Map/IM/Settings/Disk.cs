// Stand-in for the framework's settings kept on disk per user: texts by theme and key, held for the life of the process.
using System.Collections.Generic;

namespace Autodesk.Map.IM.Settings
{
    public class Disk
    {
        private static readonly Dictionary<string, string> values = new Dictionary<string, string>();

        private static string Key(string thema, string key, Dependency dependency)
        {
            return dependency + "\n" + thema + "\n" + key;
        }

        /// <summary>The stored text, or null when none is stored.</summary>
        public string ReadString(string thema, string key, Dependency dependency)
        {
            return ReadString(thema, key, dependency, null);
        }

        public string ReadString(string thema, string key, Dependency dependency, string defaultValue)
        {
            lock (values)
            {
                string value;
                return values.TryGetValue(Key(thema, key, dependency), out value) ? value : defaultValue;
            }
        }

        public void Write(string thema, string key, Dependency dependency, string value)
        {
            lock (values)
            {
                values[Key(thema, key, dependency)] = value;
            }
        }
    }
}
