/*
 * Fits text into limited space: ShortenString cuts out the middle of a long string, and WrapString
 * splits a string into fixed-width pieces joined by line breaks.
 */
using System.Collections.Generic;
using static System.Environment;

namespace Autodesk.Map.IM.MapToAcad.UI
{
    class StringUtility
    {
        internal static string ShortenString(string value, int maxLength)
        {
            if (maxLength < 6)
            {
                throw new System.ArgumentOutOfRangeException("maxLength", string.Format("maxLength must not be smaller than 6 but is {0}", maxLength));
            }

            // The result is always shorter than maxLength: maxLength / 2 - 2 characters from each
            // end plus three dots, so maxLength 6 gives 5 characters.
            if (value.Length > maxLength)
            {
                // For maxLength 10, this keeps the first 3 characters, "...", and the last 3
                // characters, giving 9 characters.
                value = value.Substring(0, maxLength / 2 - 2) + "..." + value.Substring(value.Length - (maxLength / 2 - 2));
            }
            return value;
        }

        /// <summary>
        /// A line break goes before a piece only if that piece is longer than minLength. For
        /// example, 25 characters with maxLength 10 and minLength 5 give pieces of 10, 10 and 5,
        /// joined as a 10-character line and a 15-character line.
        /// </summary>
        internal static string WrapString(string value, int maxLength, int minLength)
        {
            int length = value.Length;
            IList<string> output = new List<string>();
            while (length > maxLength)
            {
                string temporal = value.Substring(0, maxLength);
                value = value.Substring(maxLength);
                length = value.Length;
                output.Add(temporal);
            }

            output.Add(value);
            string result = string.Empty;
            for (int i = 0; i < output.Count; ++i)
            {
                result += output[i];
                if ((i < output.Count - 1) && (output[i+1].Length > minLength))
                {
                    result += NewLine;
                }
            }
            return result;
        }
    }
}
