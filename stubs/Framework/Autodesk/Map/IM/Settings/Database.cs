// Stand-in for the framework's settings store of an application or document: settings by theme and key, kept in memory for the run (one user, so one level for every dependency).
using System.Collections.Generic;
using System.Globalization;

namespace Autodesk.Map.IM.Settings
{
    public class Database
    {
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();

        /// <summary>The stored text, or null when none is stored.</summary>
        public string ReadString(string thema, string key, Dependency dependency)
        {
            string value;
            return values.TryGetValue(thema + "|" + key, out value) ? value : null;
        }

        /// <summary>The stored flag; false when none is stored.</summary>
        public bool ReadBoolean(string thema, string key, Dependency dependency)
        {
            bool value;
            return bool.TryParse(ReadString(thema, key, dependency), out value) && value;
        }

        public int ReadInt32(string thema, string key, Dependency dependency, int defaultValue)
        {
            int value;
            return int.TryParse(ReadString(thema, key, dependency), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public long ReadInt64(string thema, string key, Dependency dependency, long defaultValue)
        {
            long value;
            return long.TryParse(ReadString(thema, key, dependency), NumberStyles.Integer, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        public double ReadDouble(string thema, string key, Dependency dependency, double defaultValue)
        {
            double value;
            return double.TryParse(ReadString(thema, key, dependency), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : defaultValue;
        }

        /// <summary>Stores the text (invariant culture for numbers); null removes the setting.</summary>
        public void Write(string thema, string key, Dependency dependency, object value)
        {
            if (value == null)
                values.Remove(thema + "|" + key);
            else
                values[thema + "|" + key] = System.Convert.ToString(value, CultureInfo.InvariantCulture);
        }
    }
}
