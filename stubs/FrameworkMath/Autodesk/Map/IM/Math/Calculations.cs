// Stand-in for the framework's numeric helpers.
namespace Autodesk.Map.IM.Math
{
    public static class Calculations
    {
        /// <summary>True when the two values differ by no more than the tolerance.</summary>
        public static bool ToleranceEquals(double value1, double value2, double tolerance)
        {
            return System.Math.Abs(value1 - value2) <= tolerance;
        }

        /// <summary>The value rounded to the number of decimal places, halves away from zero.</summary>
        public static double Round(double value, int decimals)
        {
            return System.Math.Round(value, decimals, System.MidpointRounding.AwayFromZero);
        }
    }
}
