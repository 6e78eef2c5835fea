/*
 * Converts ints and booleans to and from attribute strings using the invariant culture, so values
 * read back the same under any thread culture. Booleans are written as "True" or "False" and
 * parsed case-insensitively; empty or other text throws FormatException.
 */
using System;
using System.Globalization;

namespace Autodesk.Gis.Publish
{
    internal class XmlUtil
    {
        public static string GetString(int value)
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public static string GetString(bool value)
        {
            return Convert.ToString(value, CultureInfo.InvariantCulture);
        }

        public static bool GetBoolean(string value)
        {
            return Convert.ToBoolean(value, CultureInfo.InvariantCulture);
        }

        public static int GetInt(string value)
        {
            return Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }
    }
}
