using System.Globalization;

using Autodesk.Map.IM.Modules.Survey.ImportAPI;
using Proper = Autodesk.Map.IM.Modules.Survey.Import.RO.Properties;

namespace Autodesk.Map.IM.Modules.Survey.Import.RO
{
    /// <summary>
    /// This class offers some API methods frequently invoked by other classes.
    /// </summary>
    public class ROTools
    {
        /// <summary>
        /// Assemble the string value of sign and number, fetch corresponding integer, if + or
        /// no signal is reserved, if - is reserved -1 will be return.
        /// </summary>
        /// <param name="str">String to be parsed.</param>
        /// <param name="index">Start position of the string to be parse.</param>
        /// <returns>Data fetched.</returns>
        public static int FetchSignData(string str, int index)
        {
            // Positions are 1-based, so the sign is the character just before index is read as
            // index - 1; anything except "-" counts as positive.
            string signStr = str.Substring(index - 1, 1);

            if (signStr.Equals("-"))
            {
                return -1;
            }
            return 1;
        }

        /// <summary>
        /// This method fetches a double code data.
        /// </summary>
        ///<param name="str">This is the string to be processed.</param>
        ///<param name="startIndex">Start position of the string to be parse.</param>
        ///<param name="length">The length of the double code.</param>
        ///<param name="word">The name of parameter to be parse.</param>
        ///<param name="lineNumber">The line to be parse in the whole data.</param>
        public static double FetchDoubleCodeData(string str, int startIndex, int length, string word, int lineNumber)
        {
            // The start index is 1-based; a field running past the line end throws
            // ArgumentOutOfRangeException, which is not caught here.
            string neededStr = str.Substring(startIndex - 1, length);
            double result = Constant.NullDouble;

            try
            {
                // An all-blank field yields the null marker instead of an error.
                if (neededStr.Trim() == string.Empty)
                {
                    return result;
                }

                // Only FormatException is turned into a format error; a value outside the range of
                // double would not become one here.
                result = double.Parse(neededStr, CultureInfo.InvariantCulture);
            }
            catch (System.FormatException)
            {                
                // The reported end position is startIndex + length, one past the last column of
                // the field.
                throw new Exceptions.ROFormatException(Proper.Resources.ExceptionROFormatContainNonnumbericalChar012, 
                                                     word, lineNumber, startIndex, (startIndex + length));    
            }

            return result;
        }

        /// <summary>
        /// This method fetches a int code data.
        /// </summary>
        ///<param name="str">This is the string to be processed.</param>
        ///<param name="startIndex">Start position of the string to be parse.</param>
        ///<param name="length">The length of the int code.</param>
        ///<param name="word">The name of parameter to be parse.</param>
        ///<param name="lineNumber">The line to be parse in the whole data.</param>
        public static int FetchIntCodeData(string str, int startIndex, int length, string word, int lineNumber)
        {
            string neededStr = str.Substring(startIndex - 1, length);
            int result = Constant.NullInt;

            try
            {
                // Unlike the double variant, a blank field fails here and is reported as
                // non-numeric; an OverflowException is not caught.
                result = int.Parse(neededStr, CultureInfo.InvariantCulture);
            }
            catch (System.FormatException)
            {
                throw new Exceptions.ROFormatException(Proper.Resources.ExceptionROFormatContainNonnumbericalChar012,
                                                     word, lineNumber, startIndex, (startIndex + length));
            }

            return result;
        }

        /// <summary>
        /// This method fetches a byte code data.
        /// </summary>
        ///<param name="str">This is the string to be processed.</param>
        ///<param name="startIndex">Start position of the string to be parse.</param>
        ///<param name="length">The length of the byte code.</param>
        ///<param name="word">The name of parameter to be parse.</param>
        ///<param name="lineNumber">The line to be parse in the whole data.</param>
        public static byte FetchByteCodeData(string str, int startIndex, int length, string word, int lineNumber)
        {
            string neededStr = str.Substring(startIndex - 1, length);
            byte result = 0;

            try
            {
                // Values above 255 raise OverflowException, which passes through unconverted.
                result = byte.Parse(neededStr, CultureInfo.InvariantCulture);
            }
            catch (System.FormatException)
            {
                throw new Exceptions.ROFormatException(Proper.Resources.ExceptionROFormatContainNonnumbericalChar012,
                                                     word, lineNumber, startIndex, (startIndex + length));
            }

            return result;
        }

        /// <summary>
        /// This method fetches a long int code data.
        /// </summary>
        ///<param name="str">This is the string to be processed.</param>
        ///<param name="startIndex">Start position of the string to be parse.</param>
        ///<param name="length">The length of the long code.</param>
        ///<param name="word">The name of parameter to be parse.</param>
        ///<param name="lineNumber">The line to be parse in the whole data.</param>
        public static long FetchLongCodeData(string str, int startIndex, int length, string word, int lineNumber)
        {
            string neededStr = str.Substring(startIndex - 1, length);
            long result = Constant.NullLong;

            try
            {
                // Parsed with the current culture, unlike the other numeric helpers that use the
                // invariant culture.
                result = long.Parse(neededStr);
            }
            catch (System.FormatException)
            {
                throw new Exceptions.ROFormatException(Proper.Resources.ExceptionROFormatContainNonnumbericalChar012,
                                                     word, lineNumber, startIndex, (startIndex + length));
            }

            return result;
        }

        /// <summary>
        /// This method fetches a string code data.
        /// </summary>
        ///<param name="str">This is the string to be processed.</param>
        ///<param name="startIndex">Start position of the string to be parse.</param>
        ///<param name="length">The length of the string code.</param>
        public static string FetchStringCodeData(string str, int startIndex, int length)
        {
            string neededStr = str.Substring(startIndex - 1, length);
            // Leading zeros are removed after trimming, so "007" becomes "7" and "000" becomes
            // empty.
            return neededStr.Trim().TrimStart('0');
        }
    }
}
