/*
 * Turns each raw RO line into the matching ROLine subclass and keeps the file's shared
 * control-character table current. CreateROLine first sets aside comment lines, the end marker and
 * lines of the wrong length, then reads the code in the first three columns.
 * UpdateFileControlCharactersTable clears the entries whose scope ends at that code. Only
 * afterwards does ParseControlCharacters store the values written on the line itself and blank
 * them out. The line object built last therefore sees both carried-over and new values, with its
 * fixed columns still in place.
 */
using System;
using System.Collections.Generic;
using Autodesk.Map.IM.Modules.Survey.Import.RO.Exceptions;
using Autodesk.Map.IM.Modules.Survey.ImportAPI;
using System.Text.RegularExpressions;
using Autodesk.Map.IM.Modules.Survey.Import.RO.Properties;
using System.Text;

namespace Autodesk.Map.IM.Modules.Survey.Import.RO
{
    /// <summary>
    /// Create <see cref="ROLine"/> object
    /// </summary>
    internal class ROLineCreator
    {
        /// <summary>
        /// Shared file state: ControlCharsTable carries control values from line to line, and
        /// Plugin, CurrentSession and the code flags are read or set here.
        /// </summary>
        private ROFile file;

        #region RO format keywords
        //Line type
        private const string station = "ST";
        private const string freestation = "FS";
        private const string connectingPoint1 = "AP";
        private const string connectingPoint2 = "A2";
        private const string newPoint1 = "NP";
        private const string newPoint2 = "N2";
        /// <summary>
        /// This single-letter code is found because CreateROLine trims the three-column code field,
        /// so "K" followed by two blanks compares equal.
        /// </summary>
        private const string coordinates = "K";
        private const string CONTROLDISTANCE = "KO";
        private const string newPointBackStraight = "ZG";
        private const string newPointBackRadius = "ZR";
        private const string newPointForwardIntersection = "RV";
        private const string newPointUpStation = "DH";
        private const string newPointSewer = "KP";
        #endregion


        /// <summary>
        /// Each numeric pattern matches its keyword case-insensitively with an optional colon,
        /// needs a blank, '!' or ':' on both sides, and captures a signed number of up to three
        /// integer digits and three decimals. For example " ih:1.550 " yields "1.550", while "
        /// ih:1.5500 " fails because no delimiter follows the third decimal.
        /// </summary>
        private static readonly string ihRegexPattern = @"[ !:]ih\s*:?\s*([\-\+]?\d{1,3}(\.\d{0,3})?|[\-\+]?\.\d{1,3})[ !:]";
        private static readonly string zhRegexPattern = @"[ !:]zh\s*:?\s*([\-\+]?\d{1,3}(\.\d{0,3})?|[\-\+]?\.\d{1,3})[ !:]";
        private static readonly string lvRegexPattern = @"[ !:]lv\s*:?\s*([\-\+]?\d{1,3}(\.\d{0,3})?|[\-\+]?\.\d{1,3})[ !:]";
        private static readonly string qvRegexPattern = @"[ !:]qv\s*:?\s*([\-\+]?\d{1,3}(\.\d{0,3})?|[\-\+]?\.\d{1,3})[ !:]";
        /// <summary>
        /// Flag patterns take exactly one digit, such as " dc:1 "; ROMeasurementLine later compares
        /// that digit with fixed strings.
        /// </summary>
        private static readonly string dcRegexPattern = @"[ !:]dc\s*:?\s*(\d)[ !:]";
        private static readonly string hcRegexPattern = @"[ !:]hc\s*:?\s*(\d)[ !:]";
        private static readonly string teRegexPattern = @"[ !:]te\s*:?\s*([\-\+]?\d{1,3}(\.\d{0,3})?|[\-\+]?\.\d{1,3})[ !:]";
        /// <summary>
        /// Allows four integer digits instead of three, so " dr:1013.2 " matches.
        /// </summary>
        private static readonly string drRegexPattern = @"[ !:]dr\s*:?\s*([\-\+]?\d{1,4}(\.\d{0,3})?|[\-\+]?\.\d{1,3})[ !:]";
        private static readonly int regexGroupIndex = 1;
        /// <summary>
        /// Keys are the table keys that UpdateFileControlCharactersTable clears and
        /// ROMeasurementLine.FetchControlValues reads.
        /// </summary>
        private static Dictionary<string, string> nameToRegexPattern = InitNameToRegexPattern();
        private static Dictionary<string, string> InitNameToRegexPattern()
        {
            Dictionary<string, string> dict = new Dictionary<string, string>();
            dict.Add(ROControlStrings.instrumentHeight, ihRegexPattern);
            dict.Add(ROControlStrings.targetHeight, zhRegexPattern);
            dict.Add(ROControlStrings.lengthOffset, lvRegexPattern);
            dict.Add(ROControlStrings.crossOffset, qvRegexPattern);
            dict.Add(ROControlStrings.distanceType, dcRegexPattern);
            dict.Add(ROControlStrings.verticalInfoType, hcRegexPattern);
            dict.Add(ROControlStrings.temperature, teRegexPattern);
            dict.Add(ROControlStrings.pressure, drRegexPattern);
            return dict;
        }

        /// <summary>
        /// Initializes a new instance of the ROLineCreator class.
        /// </summary>
        /// <param name="file"></param>
        internal ROLineCreator(ROFile file)
        {
            this.file = file;
        }

        /// <summary>
        /// Replace the substring of a StringBuilder with blanks.
        /// </summary>
        /// <param name="sb"></param>
        /// <param name="fromIndex"></param>
        /// <param name="length"></param>
        private void ReplaceSubStringWithBlanks(StringBuilder sb, int fromIndex, int length)
        {
            // Overwrites instead of removing, so the line keeps its length and the fixed column
            // positions used later to parse fields stay valid.
            for (int i = fromIndex; i < fromIndex + length; i++)
            {
                sb[i] = ' ';
            }
        }

        /// <summary>
        /// Returns a copy of the line with each recognised control token blanked, and writes each
        /// captured value into the file's table under its key, replacing any earlier value. For
        /// example, a line containing " zh:1.600 " stores "1.600" under the target-height key and
        /// turns those nine characters into blanks. Only the first match per pattern is used.
        /// </summary>
        private string ParseControlCharacters(string rawLine, int lineNumber)
        {
            StringBuilder newLine = new StringBuilder(rawLine);
            try
            {
                foreach (KeyValuePair<string, string> pair in nameToRegexPattern)
                {
                    Regex regexParser = new Regex(pair.Value, RegexOptions.IgnoreCase);//RegexOptions.Compiled takes a lot of time to instantiate the regex
                    // Matching runs on the unchanged rawLine; since blanking never changes length,
                    // the indexes found here also fit newLine.
                    Match matchResult = regexParser.Match(rawLine);
                    if (matchResult.Success)
                    {
                        string value = matchResult.Groups[regexGroupIndex].Value;
                        file.ControlCharsTable[pair.Key] = value;
                        ReplaceSubStringWithBlanks(newLine, matchResult.Groups[0].Index, matchResult.Groups[0].Length);
                    }
                    else if (rawLine.Contains(pair.Key))
                    {
                        // A key that appears without a valid value only raises a message, and the
                        // table keeps its previous entry. This test is a case-sensitive substring
                        // check, unlike the case-insensitive regex.
                        file.Plugin.InsertMessage(Resources.MessageLineHasInvalidFormatOfControlCharacters01, lineNumber.ToString(), pair.Key);
                    }
                }
            }
            catch (System.Exception e)
            {
                // The caught exception is kept as the cause, so a message-threshold stop is still
                // shown with its own text.
                throw new ROLineException(Resources.ExceptionROLineIsParsedByRegex0, lineNumber, e);
            }
            return newLine.ToString();
        }

        /// <summary>
        /// Clears the entries whose scope ends at this code, before the line's own values are
        /// stored. A station or free-station line first calls FetchControlValues on the current
        /// session, if any, while the old values are still present, then resets six keys. Point
        /// codes reset only the two offsets, so offsets apply to one line while target height and
        /// the type flags last until the next station. K and KO leave the table alone, and any
        /// other code throws.
        /// </summary>
        private void UpdateFileControlCharactersTable(string roCode, int lineNumber)
        {
            switch (roCode)
            {
                case station:
                case freestation:
                    if (file.CurrentSession != null)
                    {
                        file.CurrentSession.FetchControlValues();
                    }
                    file.ControlCharsTable[ROControlStrings.instrumentHeight] = null;
                    file.ControlCharsTable[ROControlStrings.targetHeight] = null;
                    file.ControlCharsTable[ROControlStrings.distanceType] = null;
                    file.ControlCharsTable[ROControlStrings.verticalInfoType] = null;
                    file.ControlCharsTable[ROControlStrings.pressure] = null;
                    file.ControlCharsTable[ROControlStrings.temperature] = null;
                    break;
                case connectingPoint1:
                case newPoint1:
                case newPointSewer:
                case connectingPoint2:
                case newPoint2:
                case newPointBackStraight:
                case newPointBackRadius:
                case newPointForwardIntersection:
                case newPointUpStation:
                    file.ControlCharsTable[ROControlStrings.lengthOffset] = null;
                    file.ControlCharsTable[ROControlStrings.crossOffset] = null;
                    break;
                case coordinates:
                case CONTROLDISTANCE:
                    break;
                default:
                    throw new ROLineException(Resources.ExceptionROLineUnhandledCode01, roCode, lineNumber);
            }
        }

        /// <summary>
        /// Returns a comment line, a data line object, or null when the line ends reading or has a
        /// bad length; throws ROLineException for an unknown code or a failure while matching
        /// control values.
        /// </summary>
        internal virtual ROLine CreateROLine(string rawLine, int lineNumber)
        {
            ROLine roLine = null;
            // The comment marker is tested at column zero only, before any trimming, so an
            // indented '*' line goes on to the later checks.
            if (rawLine.StartsWith("*", StringComparison.Ordinal))
            {
                roLine = new ROCommentLine(rawLine, lineNumber, file);
                return roLine;
            }

            // if line starts after blanks with "99", then read the file ends
            string pureLine = rawLine.TrimStart();
            // Leading blanks are ignored, so "  99" also ends reading. Null is returned here just
            // as for a wrong-length line, and file.IsReadEnding is what tells the two apart.
            if (pureLine.Length >= 2 && pureLine.Substring(0, 2) == "99")
            {
                file.IsReadEnding = true;
                return null;
            }

            //Measure line must have the expected length.
            if (rawLine.TrimEnd().Length != ROConstants.measureLineLength)
            {
                // Trailing blanks do not count toward the length; a bad line is skipped with a
                // message rather than thrown.
                file.Plugin.InsertMessage(Resources.MessageWrongMeasureLineLength0, lineNumber.ToString());
                return null;
            }

            // "Freestation" use the same data structure with "station", so they can use the same class
            string roCode = rawLine.Substring(0, 3).Trim();

            // Clearing must come before ParseControlCharacters; otherwise the values written on a
            // station line itself would be wiped at once.
            UpdateFileControlCharactersTable(roCode, lineNumber);

            // From here on rawLine is the blanked copy, and the ROMeasurementLine constructor
            // reads the table that now holds this line's values.
            rawLine = ParseControlCharacters(rawLine, lineNumber);
            switch (roCode)
            {
                case station:
                case freestation:
                    roLine = new ROStationLine(rawLine, lineNumber, file, PointType.Base);
                    break;
                case connectingPoint1:
                    roLine = new ROMeasurementLine(rawLine, lineNumber, file, PointType.Base, MeasureType.Backsight);
                    break;
                case connectingPoint2:
                    roLine = new ROMeasurementLine(rawLine, lineNumber, file, PointType.Base, MeasureType.Foresight);
                    break;
                case newPoint1:
                    roLine = new ROMeasurementLine(rawLine, lineNumber, file, PointType.Point, MeasureType.Backsight);
                    break;
                case newPoint2:
                    roLine = new ROMeasurementLine(rawLine, lineNumber, file, PointType.Point, MeasureType.Foresight);
                    break;
                case coordinates:
                    roLine = new ROCoordinateLine(rawLine, lineNumber, file, PointType.Point);
                    break;
                case CONTROLDISTANCE:
                    roLine = new ROControlDistanceLine(rawLine, lineNumber, file, PointType.Point);
                    break;
                case newPointBackStraight:
                    // Apart from building an ordinary backsight measurement, each special
                    // new-point code sets its own flag on the file, and this class only ever sets
                    // these flags to true.
                    file.IsZGControlCodeUsed = true;
                    roLine = new ROMeasurementLine(rawLine, lineNumber, file, PointType.Point, MeasureType.Backsight);
                    break;
                case newPointBackRadius:
                    file.IsZRControlCodeUsed = true;
                    roLine = new ROMeasurementLine(rawLine, lineNumber, file, PointType.Point, MeasureType.Backsight);
                    break;
                case newPointForwardIntersection:
                    file.IsRVControlCodeUsed = true;
                    roLine = new ROMeasurementLine(rawLine, lineNumber, file, PointType.Point, MeasureType.Backsight);
                    break;
                case newPointUpStation:
                    file.IsDHControlCodeUsed = true;
                    roLine = new ROMeasurementLine(rawLine, lineNumber, file, PointType.Point, MeasureType.Backsight);
                    break;
                case newPointSewer:
                    file.IsKPControlCodeUsed = true;
                    roLine = new ROMeasurementLine(rawLine, lineNumber, file, PointType.Point, MeasureType.Backsight);
                    break;
                default:
                    throw new ROLineException(Resources.ExceptionROLineUnhandledCode01, roCode, lineNumber);
            }
            return roLine;
        }
    }
}
