// Stand-in for the framework's settings store of an application or document: settings by theme and key; none are stored here, so every read gives no value or the caller's default.
namespace Autodesk.Map.IM.Settings
{
    public class Database
    {
        /// <summary>The stored text, or null when none is stored.</summary>
        public string ReadString(string thema, string key, Dependency dependency)
        {
            return null;
        }

        public bool ReadBoolean(string thema, string key, Dependency dependency)
        {
            return false;
        }

        public int ReadInt32(string thema, string key, Dependency dependency, int defaultValue)
        {
            return defaultValue;
        }

        public double ReadDouble(string thema, string key, Dependency dependency, double defaultValue)
        {
            return defaultValue;
        }
    }
}
