// Stand-in for the map platform expression editor's value helpers: numbers and literals of style expressions, written with a decimal point in every culture.
using System.Globalization;

namespace Autodesk.Gis.UI.ExpressionEditor
{
    public static class ExpressionValues
    {
        public static bool IsDouble(this string value)
        {
            double result;
            return double.TryParse(value, NumberStyles.Float, CultureInfo.InvariantCulture, out result);
        }

        public static double ToDouble(this string value)
        {
            return double.Parse(value, NumberStyles.Float, CultureInfo.InvariantCulture);
        }

        public static string GetZeroString(this object caller)
        {
            return 0.0.ToString("0.0", CultureInfo.InvariantCulture);
        }

        public static string GetTrueString(this object caller)
        {
            return "true";
        }

        public static string GetFalseString(this object caller)
        {
            return "false";
        }
    }
}
