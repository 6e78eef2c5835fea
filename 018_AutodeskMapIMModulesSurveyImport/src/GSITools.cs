using System.Globalization;

using Autodesk.Map.IM.Modules.Survey.Import.LeicaGSI.Exceptions;
using Autodesk.Map.IM.Modules.Survey.Import.LeicaGSI.Properties;
using Autodesk.Map.IM.Modules.Survey.ImportAPI;

namespace Autodesk.Map.IM.Modules.Survey.Import.LeicaGSI
{
    /// <summary>
    /// Reads the parts of a GSI word. Positions are 0-based; a part that is not a number of its
    /// kind is a GSI format error naming the word index, the line and the position.
    /// </summary>
    public static class GSITools
    {
        /// <summary>
        /// -1 when the character at the position is "-", else 1.
        /// </summary>
        public static int FetchSignData(string str, int index)
        {
            return str[index] == '-' ? -1 : 1;
        }

        /// <summary>
        /// An all-blank part gives Constant.NullDouble.
        /// </summary>
        public static double FetchDoubleCodeData(string str, int startIndex, int length, int wordIndex, int line)
        {
            string neededStr = str.Substring(startIndex, length);
            if (neededStr.Trim() == string.Empty)
            {
                return Constant.NullDouble;
            }

            double result;
            if (!double.TryParse(neededStr, NumberStyles.Float, CultureInfo.InvariantCulture, out result))
            {
                throw NotNumerical(wordIndex, line, startIndex);
            }

            return result;
        }

        public static int FetchIntCodeData(string str, int startIndex, int length, int wordIndex, int line)
        {
            int result;
            if (!int.TryParse(str.Substring(startIndex, length), NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
            {
                throw NotNumerical(wordIndex, line, startIndex);
            }

            return result;
        }

        public static byte FetchByteCodeData(string str, int startIndex, int length, int wordIndex, int line)
        {
            byte result;
            if (!byte.TryParse(str.Substring(startIndex, length), NumberStyles.Integer, CultureInfo.InvariantCulture, out result))
            {
                throw NotNumerical(wordIndex, line, startIndex);
            }

            return result;
        }

        /// <summary>
        /// The part without surrounding blanks and leading zeros: "00000A12" gives "A12".
        /// </summary>
        public static string FetchStringCodeData(string str, int startIndex, int length)
        {
            return str.Substring(startIndex, length).Trim().TrimStart('0');
        }

        private static GSIFormatException NotNumerical(int wordIndex, int line, int startIndex)
        {
            return new GSIFormatException(Resources.ExceptionGSIFormatContainNonnumbericalChar012, wordIndex.ToString(), line.ToString(), startIndex.ToString());
        }
    }
}
