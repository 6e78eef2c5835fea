// Stand-in for the framework's settings store of an application or document: settings by theme, key and dependency, held in memory while it lives; a read of one never written gives no value or the caller's default.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Autodesk.Map.IM.Settings
{
    public class Database
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        private static string Key(string thema, string key, Dependency dependency) => thema + "\n" + key + "\n" + dependency;

        /// <summary>Stores the value (as invariant text).</summary>
        public void Write(string thema, string key, Dependency dependency, object value)
        {
            values[Key(thema, key, dependency)] = Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        /// <summary>The stored text, or null when none is stored.</summary>
        public string ReadString(string thema, string key, Dependency dependency)
        {
            string value;
            return values.TryGetValue(Key(thema, key, dependency), out value) ? value : null;
        }

        public int ReadInt32(string thema, string key, Dependency dependency, int defaultValue)
        {
            string value = ReadString(thema, key, dependency);
            return value == null ? defaultValue : int.Parse(value, CultureInfo.InvariantCulture);
        }

        public long ReadInt64(string thema, string key, Dependency dependency, long defaultValue)
        {
            string value = ReadString(thema, key, dependency);
            return value == null ? defaultValue : long.Parse(value, CultureInfo.InvariantCulture);
        }

        public double ReadDouble(string thema, string key, Dependency dependency, double defaultValue)
        {
            string value = ReadString(thema, key, dependency);
            return value == null ? defaultValue : double.Parse(value, CultureInfo.InvariantCulture);
        }

        /// <summary>The stored flag; false when none is stored.</summary>
        public bool ReadBoolean(string thema, string key, Dependency dependency)
        {
            string value = ReadString(thema, key, dependency);
            return value != null && bool.Parse(value);
        }
    }
}
