/*
 * Holds the two-letter control codes that ROFile uses as the keys of its control table.
 */
namespace Autodesk.Map.IM.Modules.Survey.Import.RO
{
    /// <summary>
    /// Class for collecting all control strings for Leica construction layout format.
    /// </summary>
    internal class ROControlStrings
    {
        /// <summary>
        /// Each value is one key that ROFile.InitControlCharsTable adds with a null value.
        /// </summary>
        internal static readonly string instrumentHeight = "ih";

        internal static readonly string targetHeight = "zh";

        internal static readonly string lengthOffset = "lv";

        internal static readonly string crossOffset = "qv";

        internal static readonly string distanceType = "dc";

        internal static readonly string verticalInfoType = "hc";

        internal static readonly string temperature = "te";

        internal static readonly string pressure = "dr";
    }
}
