/*
 * Handles the station line of an RO40 data block: the constructor marks the line as a station and
 * refuses any instrument type but tachymeter. Parse cuts the identifier and field code out of
 * fixed columns, and Check later rejects them if either is missing. FetchControlValues fills
 * instrument height, temperature and pressure from the file's control table. Insert then sends
 * these values to the plugin and stores the returned station FID on the shared ROFile.
 * FetchControlValues must run before Insert, or the three values stay at the null marker when they
 * reach the plugin.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using Autodesk.Map.IM.Data.UnitSupport;
using Autodesk.Map.IM.Modules.Survey.ImportAPI;

using Proper = Autodesk.Map.IM.Modules.Survey.Import.RO.Properties;

namespace Autodesk.Map.IM.Modules.Survey.Import.RO
{
    /// <summary>
    /// This class represents a station line in the data area of an RO40 Import File. It has structure
    /// similar to measurement line.
    /// </summary>
    class ROStationLine : ROMeasureLine
    {
        /// <summary>
        /// Get the height of the instrument.
        /// </summary>
        public double InstrumentHeight
        {
            get { return instrumentHeight; }
        }

        /// <summary>
        /// Gets the atmospheric pressure value for the instrument.
        /// </summary>
        public double Pressure
        {
            get { return pressure; }
        }

        /// <summary>
        /// Gets the atmospheric temperature value for the instrument.
        /// </summary>
        public double Temperature
        {
            get { return temperature; }
        }
        /// <summary>
        /// 仪器高度。
        /// </summary>
        private double instrumentHeight = Constant.NullDouble;

        /// <summary>
        /// 仪器大气压。
        /// </summary>
        private double pressure = Constant.NullDouble;

        /// <summary>
        /// Instrument atmospheric temperature.
        /// </summary>
        private double temperature = Constant.NullDouble;

        internal ROStationLine(string rawline, int lineNumber, ROFile file, PointType ptType)
            : base(rawline, lineNumber, file, ptType)
        {
            // Set before the instrument check, so the flag is already in place even if
            // construction then throws.
            isStationLine = true;

            #region check item
            // The check depends on the plugin's instrument selection, not on the line's content.
            // So every station line fails the same way while that selection is anything but
            // TACHYMETER.
            if (File.Plugin.SelectedInstrumentType != InstrumentType.TACHYMETER)
            {
                throw new Exceptions.ROFormatException(Proper.Resources.MessageInstrumentUnexpected);
            }
            #endregion
        }

        #region private function

        /// <summary>
        /// 此方法检查站线FID的可用性。
        /// </summary>
        /// <param name="fid">
        /// Station Line FID.
        /// </param>
        private bool CheckFID(long fid)
        {
            // Only the null marker is rejected; any other value, including zero or a negative FID,
            // passes.
            if (fid == Constant.NullLong)
            {
                throw new Exceptions.ROFormatException(Proper.Resources.ExceptionNullFID0, LineNumber);
            }

            return true;
        }
        #endregion

        /// <summary>
        /// 此方法从导入对话框获取和存储控制数据的值。
        /// </summary>
        internal void FetchControlValues(Dictionary<string, string> controlCharsTable)
        {
            // Each of the three control values is read independently, and a null entry leaves its
            // field at the default null marker.
            if (File.ControlCharsTable[ROControlStrings.instrumentHeight] != null)
            {
                if (!Double.TryParse(File.ControlCharsTable[ROControlStrings.instrumentHeight], NumberStyles.Float, CultureInfo.InvariantCulture, out instrumentHeight))
                {
                    // Returning here also skips temperature and pressure, so one bad height leaves
                    // all three at the null marker.
                    OnInsertMessage(Proper.Resources.MessageCannotFetchInstrumentHeightForCurrentLine0, LineNumber.ToString());
                    instrumentHeight = Constant.NullDouble;
                    return;
                }

                // An exact height of 0.001 is stored as the null marker, so it reaches
                // InsertStation as "no height".
                if (instrumentHeight == 0.001)
                {
                    instrumentHeight = Constant.NullDouble;
                }                
            }

            if (File.ControlCharsTable[ROControlStrings.temperature] != null)
            {
                // Unlike the height branch, a failed temperature parse does not return, so
                // pressure is still fetched.
                if (!Double.TryParse(File.ControlCharsTable[ROControlStrings.temperature], NumberStyles.Float, CultureInfo.InvariantCulture, out temperature))
                {
                    OnInsertMessage(Proper.Resources.MessageNoTemperatureInfoForStationLine0, LineNumber.ToString());
                    temperature = Constant.NullDouble;
                }
            }

            if (File.ControlCharsTable[ROControlStrings.pressure] != null)
            {
                // A failed parse resets pressure to the null marker, so the conversion below is
                // skipped.
                if (!Double.TryParse(File.ControlCharsTable[ROControlStrings.pressure], NumberStyles.Float, CultureInfo.InvariantCulture, out pressure))
                {
                    OnInsertMessage(Proper.Resources.MessageNoPressureInfoForStationLine0, LineNumber.ToString());
                    pressure = Constant.NullDouble;
                }

                // The raw value is divided by 1000 before unit conversion, so a control value of
                // 950000 becomes 950 in MeiosPascal, which is then converted to the plugin's
                // import pressure unit.
                if (pressure != Constant.NullDouble)
                {
                    pressure = Conversion.FromUnitToUnit((pressure / 1000.0), MeasuringUnit.MeiosPascal, File.Plugin.ImportPressureUnit);
                }
            }
        }

        /// <summary>
        /// 这个方法是插入工作的实现。它将站点信息连同仪器高度、
        /// 温度和气压插入，并检查返回的站点FID。
        /// </summary>
        public override void Insert()
        {
            // Check throws rather than returning false, so the early return is reached only if an
            // override changes that.
            if (!Check())
            {
                return;
            }
            try
            {
                // The returned FID is written to the shared file before it is validated. This
                // means a null FID is still stored on File when CheckFID throws.
                File.StationFID = File.Plugin.InsertStation(Identifier, FieldCode, InstrumentHeight,
                                                                       Temperature, Pressure, Constant.NullDouble);
            }
            catch (ImportMeasurementException exception)
            {
                // Both plugin exception types are wrapped with the line number, so callers see
                // only ROFormatException, with the original exception kept as the inner one.
                throw new Exceptions.ROFormatException(string.Format(Proper.Resources.ExceptionROFormatUnsupportedDataValue, LineNumber), exception);
            }
            catch (ImportInvalidDataException exception)
            {
                throw new Exceptions.ROFormatException(string.Format(Proper.Resources.ExceptionROUnsupportedDataValue0, LineNumber), exception);
            }

            CheckFID(File.StationFID);
        }

        /// <summary>
        /// 这种方法读取原始字符串并将它们转换成各自的ROStationLine
        /// 字段。
        /// </summary>
        public override bool Parse()
        {
            // get fields in this line.
            Identifier = ROTools.FetchStringCodeData(Line, ROConstants.basePointIdentifierStartPos, 
                                     ROConstants.identifierLength);
            // FetchStringCodeData trims and strips leading zeros, so an identifier field of "000"
            // becomes empty and then null here.
            if (string.IsNullOrEmpty(Identifier))
            {
                Identifier = null;
            }

            FieldCode = ROTools.FetchStringCodeData(Line, ROConstants.fieldCodeStartPos,
                                     ROConstants.measurementFieldCodeLength);

            if (string.IsNullOrEmpty(FieldCode))
            {
                // field code must be given for station line 
                FieldCode = null;
            }

            // Parse never reports failure; missing fields surface later, when Insert calls Check
            // and it throws.
            return true;
        }

        /// <summary>
        /// 此方法检查站线数据是否已被完全指定。
        /// </summary>
        protected override bool Check()
        {
            // The field code is checked first, so a line missing both values reports the field
            // code error.
            if (FieldCode == null)
            {
                throw new Exceptions.ROFormatException(Proper.Resources.MessageStationFieldCodeIsEmpty0, LineNumber);
            }

            if (Identifier == null)
            {
                throw new Exceptions.ROFormatException(Proper.Resources.ExceptionROFormatIdentifierNullForStation0, LineNumber);
            }

            return true;
        }
    }
}
