/*
 * Imports a GSI survey file into the survey import framework by reading it line by line, pairing
 * each measure line with its code block line and passing every pair to a parser that builds one
 * measure. StartImport drives the loop and buffers at most one pending line of each kind, and
 * ReadMeasure parses a buffered pair and writes the result as a station, measurement or
 * coordinate. Station inserts set the station ID that later measurements attach to. The previous
 * parsed measure is handed to the next parse as context. Parser messages are counted against a
 * limit, and failures end up as error messages through AddErrorDataException.
 */
using System;
using System.Collections.Generic;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.UnitSupport;
using Autodesk.Map.IM.Modules.Survey.Import.LeicaGSI.Exceptions;
using Autodesk.Map.IM.Modules.Survey.Import.LeicaGSI.GSICPlan1;
using Autodesk.Map.IM.Modules.Survey.ImportAPI;
using Autodesk.Map.IM.Tools.Extensions;

namespace Autodesk.Map.IM.Modules.Survey.Import.LeicaGSI
{
    public class LeicaGSIPlugIn : FileFormatPlugIn
    {
        /// <summary>
        /// Source unit for the station pressure conversion in ReadMeasure; the value is cast
        /// straight to MeasuringUnit rather than taken from a named member.
        /// </summary>
        private const MeasuringUnit PascalUnit = (MeasuringUnit)9001;

        /// <summary>
        /// Number of messages raised in the current import; StartImport resets it and InsertMessage
        /// compares it with _messageThreshold.
        /// </summary>
        private long _messageNum;
        /// <summary>
        /// Stays Unknown until CheckFormat first sees a suitable code block; ReadMeasure then uses
        /// it to choose the parser for every later pair.
        /// </summary>
        private GSIUserFormat _userFormat;
        /// <summary>
        /// Previous parsed measure. It is passed to the next parser as context, and a tachymeter
        /// measure with no field code takes its field code from it.
        /// </summary>
        private GSIMeasure _recentGSIMeasure;
        /// <summary>
        /// With a limit of 5, the sixth message makes _messageNum 6, which exceeds 5, so
        /// InsertMessage throws MessageException.
        /// </summary>
        private long _messageThreshold = 5;
        /// <summary>
        /// Key of the current station. While it is NullLong, no station has been inserted yet and
        /// ReadMeasure rejects any measurement.
        /// </summary>
        private long _stationFID = Constant.NullLong;
        /// <summary>
        /// StartImport sets this to Unknown before reading, so this starting value is replaced on
        /// each import.
        /// </summary>
        private GSIType _gsiType = GSIType.GSI8;
        /// <summary>
        /// Pairs of (unsupported block code, code it was converted to) reported by the parser.
        /// Because it is a HashSet, each distinct pair appears once, so each is reported once at
        /// the end.
        /// </summary>
        private readonly HashSet<KeyValuePair<int, int>> _notSupportedUsedBlockCodeCPlan1Measure = new HashSet<KeyValuePair<int, int>>();

        /// <summary>
        /// 构造器
        /// </summary>
        /// <param name="connection">TBConnection.</param>
        public LeicaGSIPlugIn(TBConnection connection)
            : base(connection) { }

        /// <summary>
        /// 插件格式名称
        /// </summary>
        public override string FormatName
        {
            // The display name comes from the resources.
            get
            {
              return Properties.Resources.FormatNameGSI;
            }
        }

        /// <summary>
        /// 作者
        /// </summary>
        public override string Author
        {
            // The author text comes from the resources.
            get
            {
              return Properties.Resources.AuthorGSI;
            }
        }

        /// <summary>
        /// 开始导入
        /// </summary>
        /// <returns>返回说明，如错误消息等。</returns>
        public override string StartImport()
        {
            try
            {
                // Buffered lines: measureLine and codeblockLine each hold at most one pending line
                // until ReadMeasure consumes it.
                String dataLine;
                // The GSI type, the user format and the state of the previous file are reset for
                // each import; the type is then fixed by the first line that reveals it. Later
                // lines are read with that type.
                _gsiType = GSIType.Unknown;
                _userFormat = GSIUserFormat.Unknown;
                _recentGSIMeasure = null;
                _stationFID = Constant.NullLong;
                _messageNum = 0;
                _notSupportedUsedBlockCodeCPlan1Measure.Clear();
                GSILine measureLine = null;
                GSILine codeblockLine = null;
                // CurrentLine is passed so that GSILine can report the file line number in
                // exceptions and messages.
                while ((dataLine = ReadLine()) != null)
                {
                    // The line is parsed with the type detected so far, which is Unknown for lines
                    // before detection.
                    var gsiLine = new GSILine(dataLine, _gsiType, CurrentLine);
                    if (gsiLine.IsComment)
                        continue;   // 忽略.nnn行注释

                    // Only the first line that reveals a type sets it; later lines cannot change
                    // it.
                    if (_gsiType == GSIType.Unknown && gsiLine.GSIType != GSIType.Unknown)
                        _gsiType = gsiLine.GSIType;
                    // A pending pair is parsed when a new measure line arrives while anything is
                    // buffered, or when a new code block arrives while a code block is already
                    // buffered. The current line is passed as lookahead, and ReadMeasure clears
                    // only the buffered lines the parser reports as used.
                    if ((gsiLine.IsMeasure && (measureLine != null || codeblockLine != null)) ||
                        (gsiLine.IsCodeBlock && codeblockLine != null))
                    {
                        // Any buffered line the parser left unused stays in its slot for the next
                        // call.
                        ReadMeasure(ref measureLine, ref codeblockLine, gsiLine);
                        // 处理当前行遇到CodeBlockLine并且二者行在上一步已被处理掉的问题
                        if (measureLine == null && gsiLine.IsCodeBlock && codeblockLine != null)
                        {
                            // A second pass flushes the leftover code block. Without it, the new
                            // code block could not be buffered and the slot check below would
                            // throw.
                            ReadMeasure(ref measureLine, ref codeblockLine, gsiLine);
                        }
                    }
                    // The slot must be empty at this point. A line still occupying it means the
                    // parser did not consume it, and the import fails at that line.
                    if (gsiLine.IsMeasure)
                    {
                        if (measureLine == null)
                            measureLine = gsiLine;
                        else
                            throw new GSIFormatException(Properties.Resources.ExceptionUnexpected, measureLine.LineNumber.ToString());
                    }
                    else if (gsiLine.IsCodeBlock)
                    {
                        if (codeblockLine == null)
                            codeblockLine = gsiLine;
                        else
                            throw new GSIFormatException(Properties.Resources.ExceptionUnexpected, codeblockLine.LineNumber.ToString());
                    }
                    else
                    {
                        // Every non-comment line must be either a measure line or a code block
                        // line.
                        throw new GSIFormatException(Properties.Resources.ExceptionGSIFormatNotMeasureOrCodeBlock0, gsiLine.LineNumber);
                    }
                }
                // Lines still buffered at the end of the file are parsed with no lookahead line.
                if (measureLine!=null || codeblockLine!=null)   // 最后一个处理
                    ReadMeasure(ref measureLine, ref codeblockLine, null);
                // Runs only after the whole file parsed, so the notices about converted block
                // codes come after any other messages.
                SetNotSupportedInformationMessagesCPlan1Format();
            }
            catch (GSIImportException ex)
            {
                // Errors from parsing are turned into error messages, including every inner
                // exception message, before the base class import failure is raised. Other
                // exception types, such as the NotSupportedException from ReadMeasure, are not
                // caught here.
                AddErrorDataException(ex);
                ThrowImportException();
            }
            catch (SurveyImportException ex)
            {
                AddErrorDataException(ex);
                ThrowImportException();
            }
            // null is returned when the import finishes without an error being caught.
            return null;
        }

        /// <summary>
        /// Parses the buffered pair and writes the result to the store. One parsed measure can be a
        /// project info, a station, a transfer station and a measurement at once, because each flag
        /// is checked on its own. The ref parameters are set to null only for the lines the parser
        /// consumed.
        /// </summary>
        private void ReadMeasure(ref GSILine measureLine, ref GSILine codeBlockLine, GSILine nextLine)
        {
            // 检查格式
            if (_userFormat == GSIUserFormat.Unknown)
                CheckFormat(measureLine, codeBlockLine, nextLine);

            // The format check runs only until a format is known, so the first pair parsed in each
            // import decides the format for the whole file.
            GSIMeasure gsiMeasure = null;

            // 解析
            switch (_userFormat)
            {
                case GSIUserFormat.CPlan1:
                {
                    // The parser gets the buffered lines, the lookahead line, the previous
                    // measure, and the selected instrument, GSI type and import units.
                    var measure = new CPlan1Measure(measureLine, codeBlockLine, nextLine, _recentGSIMeasure,
                        SelectedInstrumentType, _gsiType, ImportAngleUnit, ImportMeasureUnit);
                    // Parser messages go through MessageEventHandler, so they count toward the
                    // message limit and can abort the import.
                    measure.InsertMessageEvent += MessageEventHandler;
                    measure.NotSupportedBlockCodeNotificationEvent += (notSupportedBlockcode, convertedBlockCode) => _notSupportedUsedBlockCodeCPlan1Measure.Put(new KeyValuePair<int, int>(notSupportedBlockcode, convertedBlockCode));
                    measure.Parse();
                    gsiMeasure = measure;
                }
                    break;
                default:
                    // CPlan1 is the only format handled; CheckFormat throws before any other value
                    // could reach this point.
                    throw new GSIFormatException(Properties.Resources.ExceptionGSIFormatUnsupportFile);
            }

            // A project info record becomes context for the next parse but is not written to the
            // store.
            if (gsiMeasure.IsProjectInfo)
                _recentGSIMeasure = gsiMeasure;
            if (gsiMeasure.IsStation)
            {
                // NullDouble is passed through unchanged. Other values are divided by 1000 before
                // conversion, so a raw 101325 becomes 101.325 in the source unit and is then
                // converted to ImportPressureUnit.
                var pressure = gsiMeasure.Pressure != Constant.NullDouble
                    ? Conversion.FromUnitToUnit(gsiMeasure.Pressure / 1000, PascalUnit, ImportPressureUnit)
                    : Constant.NullDouble;
                try
                {
                    _stationFID = InsertStation(gsiMeasure.Identifier, gsiMeasure.FieldCode,
                        gsiMeasure.InstrumentHeight,
                        gsiMeasure.Temperature,
                        pressure,
                        gsiMeasure.CenteringError);
                }
                catch (ImportInvalidDataException ex)
                {
                    // Store rejections are rewrapped with the code block line number, so
                    // AddErrorDataException reports both messages.
                    throw new GSIFormatException(string.Format(Properties.Resources.ExceptionGSIUnsupportedDataValue, codeBlockLine.LineNumber), ex);
                }

                // Throws if no station key came back, so later measurements never attach to a null
                // station.
                CheckFID(_stationFID, codeBlockLine.LineNumber);

                _recentGSIMeasure = gsiMeasure;
                // 因为此measure只有人工输入增加的特征码WI9011，dot不清空会导致下一个measure保留这个特征码，但是又没有对应的WI12，引发导入文件time hanging
                _recentGSIMeasure.WiElements = null;
            }
            if (gsiMeasure.IsTransStation)
            {
                try
                {
                    // A transfer station is inserted with no station values and becomes the new
                    // current station.
                    _stationFID = InsertStation();
                }
                catch (ImportInvalidDataException ex)
                {
                    throw new GSIFormatException(string.Format(Properties.Resources.ExceptionGSIUnsupportedDataValue, codeBlockLine.LineNumber), ex);
                }

                CheckFID(_stationFID, codeBlockLine.LineNumber);
                // As with a station, its WI elements are cleared so they are not carried into the
                // next measure.
                _recentGSIMeasure = gsiMeasure;
                _recentGSIMeasure.WiElements = null;
            }
            if (gsiMeasure.IsMeasure)
            {
                // A measurement needs an earlier station or transfer station in the same import.
                if (_stationFID == Constant.NullLong)
                    throw new GSIFormatException(Properties.Resources.ExceptionNoSessionForMeasure, measureLine.LineNumber);

                switch (gsiMeasure.InstrumentType)
                {
                    case InstrumentType.Tachymeter:
                        // A validation failure adds a message and skips the insert, but it does
                        // not stop the import unless the message limit is exceeded.
                        if (!CheckTachymeterMeasure(gsiMeasure, ImportAngleUnit, measureLine.LineNumber))
                            break;
                        try
                        {
                            InsertMeasurement(gsiMeasure.MeasureType,
                                _stationFID,
                                gsiMeasure.Identifier,
                                gsiMeasure.FieldCode,
                                gsiMeasure.PointType,
                                gsiMeasure.TargetHeight,
                                gsiMeasure.LengthOffset,
                                gsiMeasure.CrossOffset,
                                gsiMeasure.Distance,
                                gsiMeasure.DistanceType,
                                gsiMeasure.HorizontalAngle,
                                gsiMeasure.VerticalAngle,
                                gsiMeasure.VerticalAngleType,
                                gsiMeasure.HeightDifference);
                        }
                        catch (ImportMeasurementException ex)
                        {
                            // The code block line is preferred for the reported line number; the
                            // measure line is used when there is no code block.
                            throw new GSIFormatException(string.Format(Properties.Resources.ExceptionGSIUnsupportedDataValue, (codeBlockLine ?? measureLine).LineNumber), ex);
                        }
                        catch (ImportInvalidDataException ex)
                        {
                            throw new GSIFormatException(string.Format(Properties.Resources.ExceptionGSIUnsupportedDataValue, (codeBlockLine ?? measureLine).LineNumber), ex);
                        }
                        break;
                    // This instrument writes coordinates instead of a measurement, and requires
                    // both east and north values.
                    case InstrumentType.Gnss:
                        if (!CheckTransformationMeasure(gsiMeasure, measureLine.LineNumber))
                            break;
                        try
                        {
                            InsertCoordinate(_stationFID,
                                gsiMeasure.Identifier,
                                gsiMeasure.FieldCode,
                                gsiMeasure.PointType,
                                gsiMeasure.EastCoordinate,
                                gsiMeasure.NorthCoordinate,
                                gsiMeasure.ElevationCoordinate);
                        }
                        catch (ImportMeasurementException ex)
                        {
                            throw new GSIFormatException(string.Format(Properties.Resources.ExceptionGSIUnsupportedDataValue, (codeBlockLine ?? measureLine).LineNumber), ex);
                        }
                        catch (ImportInvalidDataException ex)
                        {
                            throw new GSIFormatException(string.Format(Properties.Resources.ExceptionGSIUnsupportedDataValue, (codeBlockLine ?? measureLine).LineNumber), ex);
                        }
                        break;
                    // Same insert as the tachymeter case; only the validation differs, which here
                    // requires a distance.
                    case InstrumentType.TapeMeasure:
                        if (!CheckTapeMeasure(gsiMeasure, measureLine.LineNumber))
                            break;
                        try
                        {
                            InsertMeasurement(gsiMeasure.MeasureType,
                                _stationFID,
                                gsiMeasure.Identifier,
                                gsiMeasure.FieldCode,
                                gsiMeasure.PointType,
                                gsiMeasure.TargetHeight,
                                gsiMeasure.LengthOffset,
                                gsiMeasure.CrossOffset,
                                gsiMeasure.Distance,
                                gsiMeasure.DistanceType,
                                gsiMeasure.HorizontalAngle,
                                gsiMeasure.VerticalAngle,
                                gsiMeasure.VerticalAngleType,
                                gsiMeasure.HeightDifference);
                        }
                        catch (ImportMeasurementException ex)
                        {
                            throw new GSIFormatException(string.Format(Properties.Resources.ExceptionGSIUnsupportedDataValue, (codeBlockLine ?? measureLine).LineNumber), ex);
                        }
                        catch (ImportInvalidDataException ex)
                        {
                            throw new GSIFormatException(string.Format(Properties.Resources.ExceptionGSIUnsupportedDataValue, (codeBlockLine ?? measureLine).LineNumber), ex);
                        }
                        break;
                    // Same insert again, validated on the height difference.
                    case InstrumentType.Levelling:
                        if (!CheckNivellementMeasure(gsiMeasure, measureLine.LineNumber))
                            break;
                        try
                        {
                            InsertMeasurement(gsiMeasure.MeasureType,
                                _stationFID,
                                gsiMeasure.Identifier,
                                gsiMeasure.FieldCode,
                                gsiMeasure.PointType,
                                gsiMeasure.TargetHeight,
                                gsiMeasure.LengthOffset,
                                gsiMeasure.CrossOffset,
                                gsiMeasure.Distance,
                                gsiMeasure.DistanceType,
                                gsiMeasure.HorizontalAngle,
                                gsiMeasure.VerticalAngle,
                                gsiMeasure.VerticalAngleType,
                                gsiMeasure.HeightDifference);
                        }
                        catch (ImportMeasurementException ex)
                        {
                            throw new GSIFormatException(string.Format(Properties.Resources.ExceptionGSIUnsupportedDataValue, (codeBlockLine ?? measureLine).LineNumber), ex);
                        }
                        catch (ImportInvalidDataException ex)
                        {
                            throw new GSIFormatException(string.Format(Properties.Resources.ExceptionGSIUnsupportedDataValue, (codeBlockLine ?? measureLine).LineNumber), ex);
                        }
                        break;
                    default:
                        // This exception type is not handled by StartImport's catch blocks.
                        throw new NotSupportedException(Properties.Resources.MessageInstrumentUnexpected);
                }
                // The measure becomes context even when validation skipped its insert.
                _recentGSIMeasure = gsiMeasure;
            }
            // Only lines the parser marks as used are released; the caller keeps the rest
            // buffered.
            if (gsiMeasure.IsMeasureLineUsed)
                measureLine = null;
            if (gsiMeasure.IsCodeBlockLineUsed)
                codeBlockLine = null;
        }

        /// <summary>
        /// Adds one error message per distinct pair, giving the unsupported code and the code the
        /// measure was converted to.
        /// </summary>
        private void SetNotSupportedInformationMessagesCPlan1Format()
        {
            // OUTPUT NOT SUPPORTED USED BLOCKCODE INFORMATION
            foreach (var entry in _notSupportedUsedBlockCodeCPlan1Measure)
                AddErrorMessage(string.Format(Properties.Resources.BlockCodeIsNotSupportedForindex43ButMeasureIsConvertedToNewPoint, entry.Key, entry.Value));
        }

        /// <summary>
        /// With null parameters the message is added without formatting, so braces in it stay as
        /// they are.
        /// </summary>
        private void MessageEventHandler(string message, params string[] parameters)
        {
            if (parameters != null)
                InsertMessage(message, parameters);
            else
                InsertMessage(message);
        }

        /// <summary>
        /// Every added message counts toward the limit, including validation messages from the
        /// Check methods.
        /// </summary>
        internal void InsertMessage(string message)
        {
            AddErrorMessage(message);
            ++_messageNum;
            if (_messageNum > _messageThreshold)
                throw new MessageException(_messageThreshold);
        }

        internal void InsertMessage(string message, params string[] parameters)
        {
            // Placeholders in the message are filled from the parameters before it is added and
            // counted.
            var msg = string.Format(message, parameters);
            AddErrorMessage(msg);
            ++_messageNum;
            if (_messageNum > _messageThreshold)
                throw new MessageException(_messageThreshold);
        }

        /// <summary>
        /// The format counts as CPlan1 when the code block holds WI keys 42 and 43. With no code
        /// block, or with either key missing, the format stays Unknown and a format exception ends
        /// the import.
        /// </summary>
        private void CheckFormat(GSILine measureLine, GSILine codeBlockLine, GSILine nextLine)
        {
            if (codeBlockLine != null)
            {
                bool isCplan1 = true;
                int[] indexes = {42, 43};
                foreach (var index in indexes)
                {
                    if (!codeBlockLine.WiElements.ContainsKey(index))
                    {
                        isCplan1 = false;
                        break;
                    }
                }
                if (isCplan1)
                    _userFormat = GSIUserFormat.CPlan1;
            }

            if (_userFormat == GSIUserFormat.Unknown)
                throw new GSIFormatException();
        }

        /// <summary>
        /// Returns false after adding a message when the horizontal angle is missing. A missing
        /// field code is inherited from the previous measure, and it throws if there is none.
        /// Otherwise the result is the range check of both angles against ImportAngleUnit.
        /// </summary>
        private bool CheckTachymeterMeasure(GSIMeasure measure, MeasuringUnit angleUnitID, int line)
        {
            // 全站仪测量，HAR必须不为空，Distance可以为空
            if (measure.HorizontalAngle == Constant.NullDouble)
            {
                InsertMessage(Properties.Resources.MessageHorizontalAngleValueNull0, line.ToString());
                return false;
            }
            if (measure.FieldCode == null)
            {
                if (_recentGSIMeasure != null)
                {
                    measure.FieldCode = _recentGSIMeasure.FieldCode;
                }
                else
                {
                   throw new GSIFormatException(Properties.Resources.ExceptionUnexpected, line.ToString());
                }
            }
            return CheckHorizontalAngle(measure.HorizontalAngle, ImportAngleUnit, line)
                   && CheckVerticalAngle(measure.VerticalAngle, ImportAngleUnit, line);
        }

        /// <summary>
        /// A missing angle is accepted. Ranges include both ends: 0 to 2π for radians, 0 to 400 for
        /// gon and 0 to 360 for degrees, so 400.0 gon passes and 400.0001 gon fails. Units not
        /// listed here are not checked.
        /// </summary>
        private bool CheckHorizontalAngle(double angle, MeasuringUnit angleUnitID, int line)
        {
            if (angle == Constant.NullDouble) return true;
            switch (angleUnitID)
            {
                case MeasuringUnit.SxAngleRadian:
                case MeasuringUnit.GonAngleRadian:
                    if (angle > 2 * Math.PI || angle < 0)
                    {
                        InsertMessage(Properties.Resources.MessageHorizontalAngleValueBeyondRange0,
                            Convert.ToString(line));
                        return false;
                    }
                    break;
                case MeasuringUnit.SxAngleGon:
                case MeasuringUnit.GonAngleGon:
                    if (angle > 400 || angle < 0)
                    {
                        InsertMessage(Properties.Resources.MessageHorizontalAngleValueBeyondRange0,
                            Convert.ToString(line));
                        return false;
                    }
                    break;
                case MeasuringUnit.SxAngleDegree:
                case MeasuringUnit.GonAngleDegree:
                    if (angle > 360 || angle < 0)
                    {
                        InsertMessage(Properties.Resources.MessageHorizontalAngleValueBeyondRange0,
                            Convert.ToString(line));
                        return false;
                    }
                    break;
            }
            return true;
        }

        /// <summary>
        /// Uses the same ranges and the same handling of missing values as CheckHorizontalAngle,
        /// but adds the vertical angle message.
        /// </summary>
        private bool CheckVerticalAngle(double angle, MeasuringUnit angleUnitID, int line)
        {
            if (angle == Constant.NullDouble) return true;
            switch (angleUnitID)
            {
                case MeasuringUnit.SxAngleRadian:
                case MeasuringUnit.GonAngleRadian:
                    if (angle < 0 || angle > 2 * Math.PI)
                    {
                        InsertMessage(Properties.Resources.MessageVerticalAngleValueBeyondRange0,
                            Convert.ToString(line));
                        return false;
                    }
                    break;
                case MeasuringUnit.SxAngleGon:
                case MeasuringUnit.GonAngleGon:
                    if (angle > 400 || angle < 0)
                    {
                        InsertMessage(Properties.Resources.MessageVerticalAngleValueBeyondRange0,
                            Convert.ToString(line));
                        return false;
                    }
                    break;
                case MeasuringUnit.SxAngleDegree:
                case MeasuringUnit.GonAngleDegree:
                    if (angle > 360 || angle < 0)
                    {
                        InsertMessage(Properties.Resources.MessageVerticalAngleValueBeyondRange0,
                            Convert.ToString(line));
                        return false;
                    }
                    break;
            }
            return true;
        }

        /// <summary>
        /// Either coordinate missing rejects the point. The elevation may be missing.
        /// </summary>
        private bool CheckTransformationMeasure(GSIMeasure measure, int line)
        {
            // 转换测量，East和North必须都不为空
            if (measure.EastCoordinate == Constant.NullDouble || measure.NorthCoordinate == Constant.NullDouble)
            {
                InsertMessage(Properties.Resources.MessageTransformationCoordinatesUnAcceptable0,
                    Convert.ToString(line));
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only the distance is required; angles and offsets are not checked.
        /// </summary>
        private bool CheckTapeMeasure(GSIMeasure measure, int line)
        {
            // 卷尺测量，Distance必须不为空
            if (measure.Distance == Constant.NullDouble)
            {
                InsertMessage(Properties.Resources.MessageDistanceValueNull0, line.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Only the height difference is required for a levelling measurement.
        /// </summary>
        private bool CheckNivellementMeasure(GSIMeasure measure, int line)
        {
            // 水准仪测量，HeightDifference必须不为空
            if (measure.HeightDifference == Constant.NullDouble)
            {
                InsertMessage(Properties.Resources.MessageHeightDifferenceValueNull0, line.ToString());
                return false;
            }
            return true;
        }

        /// <summary>
        /// Never returns false; a null key throws with the line number instead.
        /// </summary>
        private bool CheckFID(long fid, int line)
        {
            if (fid == Constant.NullLong)
            {
                throw new GSIFormatException(Properties.Resources.MessageMeasurementFIDNull0, line);
            }
            return true;
        }

        /// <summary>
        /// Walks the inner exception chain from outer to inner and joins the messages with newlines
        /// into one error message. For example, a format exception wrapping a store rejection gives
        /// two lines.
        /// </summary>
        private void AddErrorDataException(System.Exception dataException)
        {
            var exMessage = new List<string>();
            for (var ex = dataException; ex != null; ex = ex.InnerException)
                exMessage.Add(ex.Message);
            AddErrorMessage(string.Join("\n", exMessage.ToArray()));
        }
    }
}
