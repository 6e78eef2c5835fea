using Autodesk.Map.IM.Data.UnitSupport;
using Autodesk.Map.IM.Modules.Survey.ImportAPI;
using Proper = Autodesk.Map.IM.Modules.Survey.Import.RO.Properties;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text.RegularExpressions;

namespace Autodesk.Map.IM.Modules.Survey.Import.RO
{
    /// <summary>
    /// This class represents the project info part of the RO40 Import File in it. It contains info about
    /// the used instrument, date and time when the file was created as well as measurement conditions.
    /// </summary>
    class ROProjectInfo
    {
        /// <summary>
        /// The regular expression pattern for the date record in a project info.
        /// </summary>
        private static readonly string dateRegexPattern = @"\d{2}\.\d{2}\.\d{2}";

        /// <summary>
        /// The regular expression pattern for the time record in a project info.
        /// </summary>
        private static readonly string timeRegexPattern = @"\d{2}:\d{2}";

        /// <summary>
        /// The regular expression pattern for the operator record in a project info.
        /// </summary>
        private static readonly string operatorRegexPattern = @"Beobachter:\s+(\d+)\s*";

        /// <summary>
        /// The regular expression pattern for the instrument record in a project info.
        /// </summary>
        private static readonly string instrumentRegexPattern = @"Instrument:\s+(\d+)\s*";

        /// <summary>
        /// The regular expression pattern for the project number record in a project info.
        /// </summary>
        private static readonly string projectNumberRegexPattern = @"Projekt-Nr:\s+(\d+)\s*";

        /// <summary>
        /// The regular expression pattern for the mutation number record in a project info.
        /// </summary>
        private static readonly string mutationNumberRegexPattern = @"Mut.-Nr.:\s+(\d+)\s*";

        /// <summary>
        /// The regular expression pattern for the temperature record in a project info.
        /// </summary>
        private static readonly string temperatureRegexPattern = @"Temperatur\s*([ +\-]\d{1,2})";

        /// <summary>
        /// The regular expression pattern for the pressure record in a project info.
        /// </summary>
        private static readonly string pressureRegexPattern = @"Druck\s*([ +\-]\d{1,4})";

        /// <summary>
        /// Date.
        /// </summary>
        private DateTime dateTime;

        /// <summary>
        /// Field operator's name.
        /// </summary>
        private string fieldOperator;

        /// <summary>
        /// Instrument.
        /// </summary>
        private string instrument;

        /// <summary>
        /// Number of the measurement project.
        /// </summary>
        private int projectNum;

        /// <summary>
        /// Number of the mutation.
        /// </summary>
        private int mutationNum;

        /// <summary>
        /// Pressure unit of the Instrument.
        /// </summary>
        private MeasuringUnit pressureUnit;

        /// <summary>
        /// Temperature unit of the Instrument.
        /// </summary>
        private MeasuringUnit temperatureUnit;
                
        // key word
        private const string DATE = "DATE";
        /// <summary>
        /// The keys double as the switch labels in Parse and, except DATE and TIME, as the literal
        /// text looked for when a pattern fails to match.
        /// </summary>
        private const string TIME = "TIME";
        private const string INSTRUMENT = "Instrument";
        private const string OPERATOR = "Beobachter";
        private const string PROJECTNUM = "Projekt-Nr";
        private const string TEMPERATURE = "Temperatur";
        private const string PRESSURE = "Druck";
        private const string MUTATIONNUM = "Mut.-Nr.";

        /// <summary>
        /// This is a map of regular expression for the Regex engine to parse the record.
        /// </summary>
        private Dictionary<string, string> regexPatternsTable;

        /// <summary>
        /// This methods initializes sh_regexPatternsTable with Regex pattern for speficfic record.
        /// </summary>
        /// <returns>
        /// 用于特定记录的Regex模式的已初始化的 sh_regexPatternTable。
        /// </returns>
        private Dictionary<string, string> InitRegexPatternTable()
        {
            // Each call builds a fresh table, so every instance starts with all eight records
            // still to be found.
            Dictionary<string, string> regexPatternsTable = new Dictionary<string, string>();

            regexPatternsTable.Add(DATE, dateRegexPattern);
            regexPatternsTable.Add(TIME, timeRegexPattern);
            regexPatternsTable.Add(OPERATOR, operatorRegexPattern);
            regexPatternsTable.Add(INSTRUMENT, instrumentRegexPattern);
            regexPatternsTable.Add(PROJECTNUM, projectNumberRegexPattern);
            regexPatternsTable.Add(MUTATIONNUM, mutationNumberRegexPattern);
            regexPatternsTable.Add(TEMPERATURE, temperatureRegexPattern);
            regexPatternsTable.Add(PRESSURE, pressureRegexPattern);
            return regexPatternsTable;
        }

        /// <summary>
        /// 插入消息事件。 由解析器等类触发。
        /// </summary>
        internal event InsertMessageDelegate InsertMessageEvent;
        /// <summary>
        /// Initial pressure.
        /// </summary>
        private double pressure = Constant.NullDouble;

        /// <summary>
        /// Initial temperature.
        /// </summary>
        private double temperature = Constant.NullDouble;

        /// <summary>
        /// This constructor takes in pressure unit and temperture unit, and initializes 
        /// this class.
        /// </summary>
        ///<param name="pressureUnit">This is the default pressure unit for the current plugin.</param>
        ///<param name="temperatureUnit">This is the default temperature unit for the current plugin.</param>
        internal ROProjectInfo(MeasuringUnit pressureUnit, MeasuringUnit temperatureUnit)
        {
            // Parse removes entries from this table as records are found, so it must be per
            // instance and not shared.
            regexPatternsTable = InitRegexPatternTable();
            this.pressureUnit = pressureUnit;
            this.temperatureUnit = temperatureUnit;
        }

        /// <summary>
        /// This property sets/gets field date for the class.
        /// </summary>
        internal DateTime DateTime
        {
            get
            {
                return dateTime;
            }
        }

        /// <summary>
        /// This property sets/gets field instrument for the class.
        /// </summary>
        internal string Instrument
        {
            get
            {
                return instrument;
            }
        }

        /// <summary>
        /// This property sets/gets field operator for the class.
        /// </summary>
        internal string Operator
        {
            get
            {
                return fieldOperator;
            }
        }

        /// <summary>
        /// This property sets/gets field projectNum for the class.
        /// </summary>
        internal int ProjectNum
        {
            get
            {
                return projectNum;
            }
        }

        /// <summary>
        /// This property sets/gets field temperature for the class.
        /// </summary>
        internal double Temperature
        {
            get
            {
                return temperature;
            }
        }

        /// <summary>
        /// This property sets/gets field pressure for the class.
        /// </summary>
        internal double Pressure
        {
            get
            {
                return pressure;
            }
        }

        /// <summary>
        /// This property sets/gets field mutationNumber for the class.
        /// </summary>
        internal int MutationNumber
        {
            get
            {
                return mutationNum;
            }
        }

        /// <summary>
        /// This method invokes InsertMessageEvent event.
        /// </summary>
        ///<param name="message">This is the message to show as an event result.</param>
        ///<param name="parameters">This is the message to show in paremeters.</param>
        protected virtual void OnInsertMessage(string message, params string[] parameters)
        {
            // With no subscriber, parse errors are dropped silently and Parse still returns true.
            if (InsertMessageEvent != null)
            {
                InsertMessageEvent(message, parameters);
            }
        }

        /// <summary>
        /// This method parses an RO project info line and stores the records it finds.
        /// </summary>
        ///<param name="line">This is the string representation of an RO file line.</param>
        ///<param name="lineNumber">This is the line number of the project info in the RO file.</param>
        internal virtual bool Parse(string line, int lineNumber)
        {
            try
            {
                // The loop walks over a copy because matched keys are removed from the live table
                // inside it, and removing from the collection being enumerated would throw.
                foreach (KeyValuePair<string, string> keyValuePair in new Dictionary<string, string>(regexPatternsTable))
                {
                    // IgnoreCase also applies to the keyword text, so "DRUCK" or "druck" match the
                    // pressure pattern.
                    Regex regex = new Regex(keyValuePair.Value, RegexOptions.IgnoreCase);
                    Match match = regex.Match(line);
                    if (match.Success)
                    {
                        // Date and time patterns have no capture group, so the last group is the
                        // whole match; the others have one group, so the last group is the
                        // captured value.
                        int groupCount = match.Groups.Count;

                        // Only fetch the last one.
                        string data = match.Groups[groupCount - 1].Value;
                        switch (keyValuePair.Key)
                        {
                            case TEMPERATURE:
                                // A failed TryParse leaves temperature at 0, not at its initial
                                // null marker.
                                if (!Double.TryParse(data, NumberStyles.Float, CultureInfo.InvariantCulture, out temperature))
                                {
                                    OnInsertMessage(Proper.Resources.MessageErrorParseProjectInfoTemperature0, lineNumber.ToString());
                                }

                                break;
                            case PRESSURE:
                                // A failed TryParse leaves pressure at 0, which is not the null
                                // marker, so the conversion below still runs on 0.
                                if (!Double.TryParse(data, NumberStyles.Float, CultureInfo.InvariantCulture, out pressure))
                                {
                                    OnInsertMessage(Proper.Resources.MessageErrorParseProjectInfoPressure0, lineNumber.ToString());
                                }

                                if (pressure != Constant.NullDouble)
                                {
                                    // The raw value is divided by 1000 before conversion from
                                    // MeiosPascal; for example a raw 960 becomes 0.96 in that
                                    // unit, then is expressed in the plugin's pressure unit.
                                    pressure = Conversion.FromUnitToUnit((pressure / 1000.0), MeasuringUnit.MeiosPascal, pressureUnit);
                                }
                                break;
                            case DATE:
                                // The date is read in Swiss German day.month.year order, so
                                // "03.04.21" is 3 April, not 4 March.
                                CultureInfo provider = new CultureInfo("de-CH");
                                // A failed parse leaves dateTime at DateTime.MinValue, and a later
                                // TIME record is added to that.
                                if (!DateTime.TryParse(data, provider, DateTimeStyles.None, out dateTime))
                                {
                                    OnInsertMessage(Proper.Resources.MessageErrorParseProjectInfoDate0, lineNumber.ToString());
                                }

                                break;
                            case TIME:
                                TimeSpan ts;
                                if (!TimeSpan.TryParse(data, out ts))
                                {
                                    OnInsertMessage(Proper.Resources.MessageErrorParseProjectInfoTimeSpan0, lineNumber.ToString());
                                    break;
                                }
                                // The time is added to whatever dateTime holds, so a time line
                                // read before the date line is lost when the date overwrites
                                // dateTime; the date must be found first for the two to combine.
                                dateTime = dateTime.Add(TimeSpan.Parse(data));

                                break;
                            case INSTRUMENT:
                                instrument = data;
                                break;
                            case OPERATOR:
                                fieldOperator = data; break;
                            case PROJECTNUM:
                                if (!Int32.TryParse(data, NumberStyles.Integer, CultureInfo.InvariantCulture, out projectNum))
                                {
                                    OnInsertMessage(Proper.Resources.MessageErrorParseProjectInfoProjectNumber0, lineNumber.ToString());
                                } break;
                            case MUTATIONNUM:
                                if (!Int32.TryParse(data, NumberStyles.Integer, CultureInfo.InvariantCulture, out mutationNum))
                                {
                                    OnInsertMessage(Proper.Resources.MessageErrorParseProjectInfoMutationNumber0, lineNumber.ToString());
                                } break;
                        }

                        // Each record is taken only once; a later line matching the same pattern
                        // is ignored, and this happens even when the value failed to parse.
                        regexPatternsTable.Remove(keyValuePair.Key);
                    }
                    else
                    {
                        // A keyword present without a valid value is reported as a format error;
                        // DATE and TIME never trigger this because those words are not expected in
                        // the line.
                        if (line.Contains(keyValuePair.Key))
                        {
                            OnInsertMessage(Proper.Resources.MessageLineHasInvalidFormatOfProjectInfo01, lineNumber.ToString(), keyValuePair.Key);
                        }
                    }
                }
            }
            catch (System.Exception exception)
            {
                // A regex or parse exception stops the remaining keys for this line and reports
                // the line as failed; keys already removed stay removed.
                OnInsertMessage(Proper.Resources.MessageProjectInfoIsParsedByRegex01, new string[] { lineNumber.ToString(), exception.Message });
                return false;
            }

            return true;
        }
    }
}
