/*
 * Turns a GSI record, made of a measurement block line, a code block line or both, into the
 * properties of one survey measure. Parse first tries the code block. Project headers, station
 * setups and transfer stations are read by ParseCodeBlockInfo, and the work ends there. Otherwise
 * ParseMeasurementInfo classifies the measurement through HandleSpecialCase and reads each word of
 * the line. State flows along the chain of measures: the constructor copies project header objects
 * from the previous measure, and a measurement without a usable code block borrows the previous
 * measure's code words. Problems are either reported through OnInsertMessage with a false result
 * or raised as GSI exceptions.
 */
using Autodesk.Map.IM.Modules.Survey.Import.LeicaGSI.Exceptions;
using Autodesk.Map.IM.Modules.Survey.Import.LeicaGSI.Properties;
using Autodesk.Map.IM.Modules.Survey.ImportAPI;
using System;
using System.Collections.Generic;

using IMConstants = Autodesk.Map.IM.Modules.Survey.ImportAPI.Constant;
using IMMeasureType = Autodesk.Map.IM.Modules.Survey.ImportAPI.MeasureType;
using IMUnits = Autodesk.Map.IM.Data.UnitSupport;

namespace Autodesk.Map.IM.Modules.Survey.Import.LeicaGSI.GSICPlan1
{
    /// <summary>
    /// A measure built from up to two GSI lines. Construct it with the previous measure in the
    /// chain, then call Parse before reading its properties.
    /// </summary>
    public class CPlan1Measure : GSIMeasure
    {
        #region Fields

        /// <summary>
        /// Measurement block line; it may be null when the record is a code block only.
        /// </summary>
        private GSILine measureLine;
        /// <summary>
        /// Code block line for this record. Parse sets it to null and reports it as unused through
        /// isCodeBlockUsed when the measurement line has a smaller line number.
        /// </summary>
        private GSILine codeBlockLine;
        private GSILine nextLine;
        /// <summary>
        /// Previous measure in the chain, cast to this type in the constructor. Its project headers
        /// and its word dictionary are inherited.
        /// </summary>
        private CPlan1Measure previeusMeasure;

        /// <summary>
        /// Header objects are shared by reference along the chain. Each new measure starts with its
        /// predecessor's objects until a project-info code block replaces one with a new instance.
        /// </summary>
        internal CPlan1ProjectInfo1 projectInfo1;
        /// <summary>
        /// Second header object, holding project and change numbers, air temperature and pressure.
        /// </summary>
        internal CPlan1ProjectInfo2 projectInfo2;

        #endregion

        #region Event
        /// <summary>
        /// Raised by ParseMeasurementInfo for code types that are imported as plain detail points.
        /// The arguments are the original code type and the code it is treated as.
        /// </summary>
        internal event Action<int, int> NotSupportedBlockCodeNotificationEvent;
        #endregion

        #region Constructor
        /// <summary>
        /// Stores the lines, then copies header values from the previous measure so this measure
        /// carries the latest operator, instrument, date, project numbers and weather values. A
        /// non-null previous measure of another GSIMeasure subtype makes the cast throw
        /// InvalidCastException.
        /// </summary>
        internal CPlan1Measure(
            GSILine measureLine,
            GSILine codeBlockLine,
            GSILine nextLine,
            GSIMeasure previeusMeasure,
            InstrumentType instrumentType,
            GSIType type,
            IMUnits.MeasuringUnit angleUnitID,
            IMUnits.MeasuringUnit distanceUnitID)
            : base(instrumentType, type)
        {
            this.measureLine = measureLine;
            this.codeBlockLine = codeBlockLine;
            this.nextLine = nextLine;
            this.previeusMeasure = (CPlan1Measure)previeusMeasure;

            // Only header objects present on the predecessor are copied; with no predecessor these
            // properties are left untouched here.
            if (previeusMeasure != null)
            {
                projectInfo1 = this.previeusMeasure.projectInfo1;
                if (projectInfo1 != null)
                {
                    DateTime = projectInfo1.DateTime;
                    fieldOperator = projectInfo1.Operator;
                    Instrument = projectInfo1.Instrument;
                }
                projectInfo2 = this.previeusMeasure.projectInfo2;
                if (projectInfo2 != null)
                {
                    ProjectNum = projectInfo2.ProjectNum;
                    ChangeNum = projectInfo2.ChangeNum;
                    Temperature = projectInfo2.Temperature;
                    Pressure = projectInfo2.Pressure;
                }
            }
            // These units are later passed by Parse to ParseMeasurementInfo, which checks each
            // word's unit indicator against them.
            AngleUnitID = angleUnitID;
            DistanceUnitID = distanceUnitID;
        }
        #endregion

        /// <summary>
        /// Returns false only when both lines are null. A recognised code block is parsed on its
        /// own when there is no measurement line or the measurement line does not come before it.
        /// Otherwise the measurement is parsed, and the code block or the predecessor's words
        /// supply its code type. The true result does not reflect ParseMeasurementInfo's outcome;
        /// its failures show only as inserted messages, exceptions, or IsMeasure not being set.
        /// </summary>
        internal override bool Parse()
        {
            if (CheckLine())
            {
                CBCodeTypes codeType;

                if ((codeType = ParseCBCodeType(codeBlockLine)) != CBCodeTypes.unknown)
                {
                    if (measureLine == null ||
                        measureLine.LineNumber >= codeBlockLine.LineNumber)
                    {
                        // This path never touches the measurement line, so its properties are left
                        // for whichever measure consumes it.
                        ParseCodeBlockInfo(codeBlockLine, codeType);
                        if (codeBlockLine != null)
                        {
                            isCodeBlockUsed = true;
                        }

                        return true;
                    }
                    else
                    {
                        // The code block follows this measurement, so it is detached and marked
                        // unused. HandleSpecialCase then falls back to the previous measure's
                        // words.
                        codeBlockLine = null;
                        isCodeBlockUsed = false;
                    }
                }

                // Also reached for an unknown code type. If measureLine is null here,
                // ParseMeasurementInfo throws; CheckLine guarantees a code block exists in that
                // case.
                ParseMeasurementInfo(measureLine, codeBlockLine, previeusMeasure, AngleUnitID, DistanceUnitID);
                // The used flags record which lines this measure consumed, whether or not parsing
                // succeeded.
                if (measureLine != null)
                {
                    isMeasureUsed = true;
                }
                if (codeBlockLine != null)
                {
                    isCodeBlockUsed = true;
                }


                return true;
            }
            else
            {
                return false;
            }
        }

        /// <summary>
        /// True when at least one of the two lines is present.
        /// </summary>
        private bool CheckLine()
        {
            if (measureLine != null || codeBlockLine != null)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reads the code-type word of a code block line. Returns unknown for a null line, an empty
        /// dictionary, a missing record-type or code-type word, or a number not defined in
        /// CBCodeTypes. Non-numeric text becomes a GSIFormatException naming the word index, the
        /// line and the start index.
        /// </summary>
        private CBCodeTypes ParseCBCodeType(GSILine codeBlockLine)
        {
            if (codeBlockLine == null)
            {
                return CBCodeTypes.unknown;
            }
            // WiElements maps each word index to that word's raw text.
            Dictionary<int, string> wiElements = codeBlockLine.WiElements;
            if (wiElements == null || wiElements.Count == 0)
            {
                return CBCodeTypes.unknown;
            }
            if (!wiElements.ContainsKey((int)CodeBlockGSIWordIndices.recordType))
            {
                return CBCodeTypes.unknown;
            }
            if (!wiElements.ContainsKey((int)CodeBlockGSIWordIndices.codeType))
            {
                return CBCodeTypes.unknown;
            }
            string temp = wiElements[(int)CodeBlockGSIWordIndices.codeType];
            // Substring throws ArgumentOutOfRangeException if the word is shorter than
            // dataStartIndex plus dataLength.
            temp = temp.Substring(dataStartIndex, dataLength);
            CBCodeTypes codeValue;
            try
            {
                // Blanks are trimmed first. An all-blank field raises FormatException and so
                // becomes a GSIFormatException. A value too large for Int32 raises
                // OverflowException, which this catch does not handle.
                codeValue = (CBCodeTypes)(Int32.Parse(temp.Trim()));
            }
            catch (FormatException)
            {
                throw new GSIFormatException(Resources.ExceptionGSIFormatContainNonnumbericalChar012, ((int)CodeBlockGSIWordIndices.codeType).ToString(), Convert.ToString(codeBlockLine.LineNumber), Convert.ToString(dataStartIndex));
            }
            // Any integer casts to the enum without error, so membership is checked separately and
            // undefined codes map to unknown.
            if (!Enum.IsDefined(typeof(CBCodeTypes), codeValue))
            {
                return CBCodeTypes.unknown;
            }
            return codeValue;
        }

        /// <summary>
        /// Fills header, station or transfer-station properties from a recognised code block. Words
        /// read directly with the dictionary indexer are mandatory, and a missing one throws
        /// KeyNotFoundException. Optional words produce a message and leave their property at its
        /// inherited value.
        /// </summary>
        private void ParseCodeBlockInfo(GSILine codeBlockLine, CBCodeTypes codeType)
        {
            Dictionary<int, string> wiElements = codeBlockLine.WiElements;

            // Reset first, so only station blocks leave an instrument height on this measure.
            InstrumentHeight = IMConstants.NullDouble;
            string temp;
            DateTime tempDate;
            String tempOperator;
            TimeSpan tempTime;
            int signValue;

            switch (codeType)
            {
                case CBCodeTypes.projectInfo1:
                    // A new header object replaces the inherited one. Measures constructed after
                    // this one pick up these values, while earlier measures keep the old object.
                    projectInfo1 = new CPlan1ProjectInfo1(codeBlockLine);

                    temp = wiElements[(int)ProjectOneGSIWordIndices.date];
                    temp = temp.Substring(dataStartIndex, dataLength);
                    // Date and time words are mandatory. ParseDate and ParseTime handle short
                    // fields by messaging and returning default values.
                    tempDate = ParseDate(temp, ((int)ProjectOneGSIWordIndices.date), codeBlockLine.LineNumber);

                    tempOperator = wiElements[(int)ProjectOneGSIWordIndices.time];
                    tempOperator = tempOperator.Substring(dataStartIndex, dataLength);
                    tempTime = ParseTime(tempOperator, ((int)ProjectOneGSIWordIndices.time), codeBlockLine.LineNumber);
                    // The time span is added to midnight of the parsed date, so a time of 1430
                    // lands at 14:30 on that day.
                    DateTime = tempDate.Add(tempTime);
                    projectInfo1.DateTime = DateTime;

                    if (!wiElements.ContainsKey((int)ProjectOneGSIWordIndices.fieldOperatorName))
                    {
                        OnInsertMessage(
                            Resources.MessageLackOfWordInProject01,
                            ((int)ProjectOneGSIWordIndices.fieldOperatorName).ToString(),
                            codeBlockLine.LineNumber.ToString());
                    }
                    else
                    {
                        // If the word is missing, fieldOperator keeps the value inherited in the
                        // constructor, but the new projectInfo1 gets no operator.
                        fieldOperator = GSITools.FetchStringCodeData(
                            wiElements[(int)ProjectOneGSIWordIndices.fieldOperatorName],
                            dataStartIndex,
                            dataLength);
                        projectInfo1.Operator = fieldOperator;
                    }
                    if (!wiElements.ContainsKey((int)ProjectOneGSIWordIndices.instrumentType))
                    {
                        OnInsertMessage(
                            Resources.MessageLackOfWordInProject01,
                            ((int)ProjectOneGSIWordIndices.instrumentType).ToString(),
                            codeBlockLine.LineNumber.ToString());
                    }
                    else
                    {
                        Instrument = GSITools.FetchStringCodeData(
                            wiElements[(int)ProjectOneGSIWordIndices.instrumentType],
                            dataStartIndex,
                            dataLength);
                        projectInfo1.Instrument = Instrument;
                    }
                    // Marks this measure as a header record rather than a measurement.
                    IsProjectInfo = true;
                    break;
                case CBCodeTypes.projectInfo2:
                    projectInfo2 = new CPlan1ProjectInfo2(codeBlockLine);

                    // Project and change numbers are mandatory. FetchIntCodeData receives the word
                    // index and line number for its own error reporting.
                    ProjectNum = GSITools.FetchIntCodeData(
                        wiElements[(int)ProjectTwoGSIWordIndices.projectNum],
                        dataStartIndex,
                        dataLength,
                        (int)ProjectTwoGSIWordIndices.projectNum,
                        codeBlockLine.LineNumber);
                    projectInfo2.ProjectNum = ProjectNum;

                    ChangeNum = GSITools.FetchIntCodeData(
                        wiElements[(int)ProjectTwoGSIWordIndices.changeNum],
                        dataStartIndex,
                        dataLength,
                        (int)ProjectTwoGSIWordIndices.changeNum,
                        codeBlockLine.LineNumber);
                    projectInfo2.ChangeNum = ChangeNum;

                    // As with the operator, a missing temperature leaves the inherited Temperature
                    // in place while the new projectInfo2 stays without one.
                    if (!wiElements.ContainsKey((int)ProjectTwoGSIWordIndices.airTemperature))
                    {
                        OnInsertMessage(
                            Resources.MessageLackOfWordInProject01,
                            ((int)ProjectTwoGSIWordIndices.airTemperature).ToString(),
                            codeBlockLine.LineNumber.ToString());
                    }
                    else
                    {
                        // Temperature carries its own sign character at commonDataSignIndex;
                        // pressure below is read unsigned.
                        signValue = GSITools.FetchSignData(wiElements[(int)ProjectTwoGSIWordIndices.airTemperature], GSIConstants.commonDataSignIndex);
                        Temperature = signValue * GSITools.FetchDoubleCodeData(
                            wiElements[(int)ProjectTwoGSIWordIndices.airTemperature],
                            dataStartIndex,
                            dataLength,
                            (int)ProjectTwoGSIWordIndices.airTemperature,
                            codeBlockLine.LineNumber);
                        projectInfo2.Temperature = Temperature;
                    }
                    if (!wiElements.ContainsKey((int)ProjectTwoGSIWordIndices.airPressure))
                    {
                        OnInsertMessage(
                            Resources.MessageLackOfWordInProject01,
                            ((int)ProjectTwoGSIWordIndices.airPressure).ToString(),
                            codeBlockLine.LineNumber.ToString());
                    }
                    else
                    {
                        Pressure = GSITools.FetchDoubleCodeData(
                            wiElements[(int)ProjectTwoGSIWordIndices.airPressure],
                            dataStartIndex,
                            dataLength,
                            (int)ProjectTwoGSIWordIndices.airPressure,
                            codeBlockLine.LineNumber);
                        projectInfo2.Pressure = Pressure;
                    }
                    IsProjectInfo = true;
                    break;
                case CBCodeTypes.baseStation:
                case CBCodeTypes.freeStation:
                    // Leading zeros are stripped, so a field such as 00000105 becomes 105, and an
                    // all-zero field becomes an empty string.
                    Identifier = wiElements[(int)BaseStationGSIWordIndices.pointNumber].Substring(
                        dataStartIndex,
                        dataLength).TrimStart('0');

                    // The fetched value is divided by 1000, so 1550 becomes 1.55 and 1 becomes
                    // 0.001, the value cleared below.
                    InstrumentHeight = GSITools.FetchDoubleCodeData(
                        wiElements[(int)BaseStationGSIWordIndices.instrumentHeight],
                        dataStartIndex,
                        dataLength,
                        (int)BaseStationGSIWordIndices.instrumentHeight,
                        codeBlockLine.LineNumber) / 1000;

                    // A value of 0.001 means that the instrument height is insignificant, so set the value to null
                    if (InstrumentHeight == 0.001)
                    {
                        InstrumentHeight = IMConstants.NullDouble;
                    }

                    // Checked only after the point number and height have been read, so a block
                    // missing those fails first with a dictionary exception.
                    if (!wiElements.ContainsKey((int)BaseStationGSIWordIndices.fieldCode))
                    {
                        throw new StationException(Resources.MessageLackOfWordInStation01, ((int)BaseStationGSIWordIndices.fieldCode).ToString(), codeBlockLine.LineNumber.ToString());
                    }

                    FieldCode = wiElements[(int)BaseStationGSIWordIndices.fieldCode].Substring(
                        dataStartIndex,
                        dataLength).TrimStart('0');

                    // An all-zero field code trims to empty. It is stored as null with a message
                    // instead of being rejected.
                    if (string.IsNullOrEmpty(FieldCode))
                    {
                        FieldCode = null;
                        OnInsertMessage(Resources.MessageStationFieldCodeIsEmpty, ((int)BaseStationGSIWordIndices.fieldCode).ToString(), codeBlockLine.LineNumber.ToString());
                    }
                    // IsStation is set before the instrument check, so it stays true on this
                    // measure even when the exception below is thrown.
                    IsStation = true;

                    // Station and free-station blocks are accepted only with
                    // InstrumentType.Theodolite; transfer stations below need
                    // InstrumentType.CoordinateMeasuring.
                    if (InstrumentType != InstrumentType.Theodolite)
                    {
                        throw new GSIFormatException(Resources.ExceptionInstrumentNotSuitableToFile);
                    }
                    break;
                case CBCodeTypes.transStation:
                    IsTransStation = true;

                    if (InstrumentType != InstrumentType.CoordinateMeasuring)
                    {
                        throw new GSIFormatException(Resources.ExceptionInstrumentNotSuitableToFile);
                    }
                    break;
                default:
                    // Reached for any other defined CBCodeTypes value, which is rejected with its
                    // code and line number.
                    throw new GSIFormatException(Resources.MessageCodeBlockUnexpectedWordIndex01, ((int)(codeType)).ToString(), codeBlockLine.LineNumber.ToString());
            }
        }

        /// <summary>
        /// Determines the measurement code type and points WiElements at the code words it is read
        /// from. Without a code block, the previous measure's dictionary is used as it is. With a
        /// code block, the block's own dictionary is used and gaps in it are filled from the
        /// previous measure. Returns unknown when a needed word cannot be supplied or the code is
        /// not defined in MBCodeTypes.
        /// </summary>
        private MBCodeTypes HandleSpecialCase(GSILine measureLine, GSILine codeBlockLine, GSIMeasure previeusMeasure)
        {
            MBCodeTypes codeValue = MBCodeTypes.unknown;

            if (codeBlockLine == null)
            {
                if (previeusMeasure == null || previeusMeasure.WiElements == null)
                {
                    throw new GSIFormatException(Resources.InformationGSIFormatNoCodeBlockForMeasure0, measureLine.LineNumber);
                }

                // The same dictionary instance is shared, so consecutive measures without code
                // blocks keep reading the words the chain last stored in WiElements.
                WiElements = previeusMeasure.WiElements;
            }
            else
            {
                // This assigns the line's own dictionary, not a copy, so the additions and
                // removals below also change codeBlockLine.WiElements.
                WiElements = codeBlockLine.WiElements;
                // Record type and code type must be present or inheritable before the code type
                // can be read.
                int[] wordIndices = { (int)CodeBlockGSIWordIndices.recordType, (int)CodeBlockGSIWordIndices.codeType };
                foreach (int wi in wordIndices)
                {
                    if (!codeBlockLine.WiElements.ContainsKey(wi))
                    {
                        // A missing word is borrowed from the predecessor when it has one;
                        // otherwise the coordinate-measuring exception below applies, and any
                        // other gap yields unknown.
                        if (previeusMeasure != null &&
                            previeusMeasure.WiElements != null &&
                            previeusMeasure.WiElements.ContainsKey(wi))
                        {
                            WiElements.Add(wi, previeusMeasure.WiElements[wi]);
                            continue;
                        }
                        if (wi == (int)BaseStationGSIWordIndices.instrumentHeight &&
                            InstrumentType == InstrumentType.CoordinateMeasuring)
                        {
                            continue;
                        }

                        return MBCodeTypes.unknown;
                    }
                    // A word ending in eight zeros and a blank is treated as empty. It is replaced
                    // by the predecessor's value, removed in the coordinate-measuring
                    // instrument-height case, or else makes the result unknown.
                    if (codeBlockLine.WiElements[wi].EndsWith("00000000 "))
                    {
                        if (previeusMeasure != null &&
                            previeusMeasure.WiElements != null &&
                            previeusMeasure.WiElements.ContainsKey(wi))
                        {
                            WiElements[wi] = previeusMeasure.WiElements[wi];
                        }
                        else if (wi == (int)BaseStationGSIWordIndices.instrumentHeight &&
                            InstrumentType == InstrumentType.CoordinateMeasuring)
                        {
                            // Removes the word from the dictionary that WiElements also refers to.
                            codeBlockLine.WiElements.Remove((int)BaseStationGSIWordIndices.instrumentHeight);
                        }
                        else
                        {
                            return MBCodeTypes.unknown;
                        }
                    }
                }

                // These words are optional. Missing ones are copied from the predecessor, and the
                // loop stops at the first index that neither line has, leaving later indices
                // unfilled.
                int[] wi2 = { 44, 45, 46, 47, 48, 49 };
                foreach (int wi in wi2)
                {
                    if (!codeBlockLine.WiElements.ContainsKey(wi))
                    {
                        if (previeusMeasure != null &&
                            previeusMeasure.WiElements != null &&
                            previeusMeasure.WiElements.ContainsKey(wi))
                        {
                            WiElements.Add(wi, previeusMeasure.WiElements[wi]);
                        }
                        else
                        {
                            break;
                        }
                    }
                }
            }

            // Errors cite the code block line when there is one, otherwise the measurement line.
            int lineNum;
            if (codeBlockLine != null)
            {
                lineNum = codeBlockLine.LineNumber;
            }
            else
            {
                lineNum = measureLine.LineNumber;
            }

            // When the words came from the predecessor and lack the code-type word, this indexer
            // throws KeyNotFoundException; with a code block, that gap already returned unknown.
            codeValue = (MBCodeTypes)(GSITools.FetchIntCodeData(WiElements[((int)CodeBlockGSIWordIndices.codeType)],
                                                                dataStartIndex,
                                                                dataLength,
                                                                (int)CodeBlockGSIWordIndices.codeType,
                                                                lineNum));

            if (!Enum.IsDefined(typeof(MBCodeTypes), codeValue))
            {
                return MBCodeTypes.unknown;
            }
            return codeValue;
        }

        /// <summary>
        /// Checks the word each instrument type cannot do without: horizontal angle, east and north
        /// coordinates, distance, or height difference. Each missing word gets its own message. A
        /// null line or dictionary returns false without a message, and an instrument type outside
        /// these four produces a message but still returns true.
        /// </summary>
        private bool CheckRequiredWords(GSILine measureLine, InstrumentType instrumentType)
        {
            if (measureLine == null || measureLine.WiElements == null)
            {
                return false;
            }

            bool isAccountable = true;

            int wi;
            switch (instrumentType)
            {
                case InstrumentType.Theodolite:
                    wi = (int)AngleOnlyGSIWordIndices.horizontalAngle;
                    if (!measureLine.WiElements.ContainsKey(wi))
                    {
                        OnInsertMessage(Resources.MessageHorizontalAngleWordMissed01, wi.ToString(), measureLine.LineNumber.ToString());
                        isAccountable = false;
                        break;
                    }
                    break;
                // Both coordinates are checked before leaving, so a line missing both produces two
                // messages.
                case InstrumentType.CoordinateMeasuring:
                    wi = (int)CoordinateGSIWordIndices.eastCoordinate;
                    if (!measureLine.WiElements.ContainsKey(wi))
                    {
                        OnInsertMessage(Resources.MessageEastCoordinateWordMissed01, wi.ToString(), measureLine.LineNumber.ToString());
                        isAccountable = false;
                    }

                    wi = (int)CoordinateGSIWordIndices.northCoordinate;
                    if (!measureLine.WiElements.ContainsKey(wi))
                    {
                        OnInsertMessage(Resources.MessageNorthCoordinateWordMissed01, wi.ToString(), measureLine.LineNumber.ToString());
                        isAccountable = false;
                        break;
                    }
                    break;
                case InstrumentType.DistanceMeasuring:
                    wi = (int)EDMOnlyGSIWordIndices.distatnce;
                    if (!measureLine.WiElements.ContainsKey(wi))
                    {
                        OnInsertMessage(Resources.MessageDistanceWordMissed01, wi.ToString(), measureLine.LineNumber.ToString());
                        isAccountable = false;
                        break;
                    }
                    break;
                case InstrumentType.TacheometerWithSD:
                    wi = (int)DistanceAndAngleGSIWordIndices.heightDifference;
                    if (!measureLine.WiElements.ContainsKey(wi))
                    {
                        OnInsertMessage(Resources.MessageHeightDifferenceWordMissed01, wi.ToString(), measureLine.LineNumber.ToString());
                        isAccountable = false;
                        break;
                    }
                    break;
                default:
                    OnInsertMessage(Resources.MessageInstrumentUnexpected);
                    break;
            }

            return isAccountable;
        }

        /// <summary>
        /// Reads a measurement: classifies it through HandleSpecialCase, reads code-block values
        /// from WiElements, checks the instrument's required word, then converts each word of the
        /// measurement line. After a message it returns false on an unknown code type, a missing
        /// offset, a missing required word or an unrecognised word. Properties set before such a
        /// stop keep their values.
        /// </summary>
        private bool ParseMeasurementInfo(GSILine measureLine,
                                          GSILine codeBlockLine,
                                          GSIMeasure previeusMeasure,
                                          IMUnits.MeasuringUnit angleUnitID,
                                          IMUnits.MeasuringUnit distanceUnitID)
        {
            // The message uses the code block's line number. Parse only lets this happen when a
            // code block exists.
            if (measureLine == null)
            {
                throw new GSIFormatException(Resources.MessageMeasurementBlockISNull0, codeBlockLine.LineNumber);
            }

            int signValue;
            int lineNum;
            if (codeBlockLine != null)
            {
                lineNum = codeBlockLine.LineNumber;
            }
            else
            {
                lineNum = measureLine.LineNumber;
            }

            byte unitIndicator;

            // HandleSpecialCase also sets WiElements, which the field-code, height and offset
            // reads below depend on.
            MBCodeTypes codeType = HandleSpecialCase(measureLine, codeBlockLine, previeusMeasure);
            switch (codeType)
            {
                case MBCodeTypes.connectionPoint1:
                    PointType = PointType.ControlPoint;
                    MeasureType = IMMeasureType.ObservationsToCoordinateDerivation;
                    break;
                case MBCodeTypes.connectionPoint2:
                    PointType = PointType.ControlPoint;
                    MeasureType = IMMeasureType.Coordinates;
                    break;
                case MBCodeTypes.detailPoint:
                    PointType = PointType.DetailPoint;
                    MeasureType = IMMeasureType.ObservationsToCoordinateDerivation;
                    break;
                case MBCodeTypes.detailPoint2:
                    PointType = PointType.DetailPoint;
                    MeasureType = IMMeasureType.Coordinates;
                    break;
                case MBCodeTypes.detailPointWithLenght:
                    PointType = PointType.DetailPoint;
                    MeasureType = IMMeasureType.ObservationsToCoordinateDerivation;
                    break;
                case MBCodeTypes.detailPointWithCross:
                    PointType = PointType.DetailPoint;
                    MeasureType = IMMeasureType.ObservationsToCoordinateDerivation;
                    break;

                // These code types are imported as plain detail points that derive coordinates
                // from observations. Each is reported through the event, with 20 passed as the
                // code it is treated as.
                case MBCodeTypes.detailPointBackStraight:
                case MBCodeTypes.detailPointBackStraightWithLengthOffset:
                case MBCodeTypes.detailPointBackStraightWithCrossOffset:
                case MBCodeTypes.detailPointBackRadius:
                case MBCodeTypes.detailPointBackRadiusWithLengthOffset:
                case MBCodeTypes.detailPointBackRadiusWithCrossOffset:
                case MBCodeTypes.detailPointForwardIntersection:
                case MBCodeTypes.detailPointUpStation:
                case MBCodeTypes.detailPointSewer:
                    PointType = PointType.DetailPoint;
                    MeasureType = IMMeasureType.ObservationsToCoordinateDerivation;
                    OnNotSupportedBlockCodeNotification((int)codeType, 20);
                    break;
                // Unknown covers both an undefined code and missing code words. The message
                // differs by whether a code block line was given.
                default:
                    if (codeBlockLine != null)
                    {
                        OnInsertMessage(Resources.MessageMeasurementUnexpectedCodeType01, lineNum.ToString());
                    }
                    else
                    {
                        OnInsertMessage(Resources.InformationGSIFormatNoCodeBlockForMeasure0, lineNum.ToString());
                    }
                    return false;
            }

            // Read with the indexer, so WiElements must contain a field-code word. An empty result
            // is stored as null.
            FieldCode = GSITools.FetchStringCodeData(
                    WiElements[((int)MeasureBlockGSIWordIndices.fieldCode)],
                    dataStartIndex,
                    dataLength);

            if (FieldCode == string.Empty)
            {
                FieldCode = null;
            }

            // Target height is optional and scaled like the station height, so a fetched 1500
            // becomes 1.5.
            if (WiElements.ContainsKey((int)MeasureBlockGSIWordIndices.targetHeight))
            {
                TargetHeight = GSITools.FetchDoubleCodeData(
                    WiElements[((int)MeasureBlockGSIWordIndices.targetHeight)],
                    dataStartIndex,
                    dataLength,
                    (int)MeasureBlockGSIWordIndices.targetHeight,
                    lineNum) / 1000;

                // A value of 0.001 means that the target height is insignificant, so set the value to null
                if (TargetHeight == 0.001)
                {
                    TargetHeight = IMConstants.NullDouble;
                }
            }

            // Length and cross offsets are both read from the longitude-offset word; only the code
            // type decides which property receives it. Example: sign -1 and value 250 give -0.25.
            if (codeType == MBCodeTypes.detailPointWithLenght)
            {
                if (WiElements.ContainsKey((int)MeasureBlockGSIWordIndices.longitudeOffset))
                {
                    signValue = GSITools.FetchSignData(WiElements[((int)MeasureBlockGSIWordIndices.longitudeOffset)], GSIConstants.commonDataSignIndex);
                    LengthOffset = signValue * GSITools.FetchDoubleCodeData(
                        WiElements[((int)MeasureBlockGSIWordIndices.longitudeOffset)],
                        dataStartIndex,
                        dataLength,
                        (int)MeasureBlockGSIWordIndices.longitudeOffset,
                        lineNum) / 1000;
                }
                else
                {
                    OnInsertMessage(Resources.MessageMeasurementNoLongitudeOffsetInfo0, lineNum.ToString());
                    return false;
                }
            }

            // A cross-offset code without that word is rejected just like the length-offset case
            // above.
            if (codeType == MBCodeTypes.detailPointWithCross)
            {
                if (WiElements.ContainsKey((int)MeasureBlockGSIWordIndices.longitudeOffset))
                {
                    signValue = GSITools.FetchSignData(WiElements[((int)MeasureBlockGSIWordIndices.longitudeOffset)], GSIConstants.commonDataSignIndex);
                    CrossOffset = signValue * GSITools.FetchDoubleCodeData(
                        WiElements[((int)MeasureBlockGSIWordIndices.longitudeOffset)],
                        dataStartIndex,
                        dataLength,
                        (int)MeasureBlockGSIWordIndices.longitudeOffset,
                        lineNum) / 1000;
                }
                else
                {
                    OnInsertMessage(Resources.MessageMeasurementNoCrossOffsetInfo0, lineNum.ToString());
                    return false;
                }
            }

            // This runs after the code-block values are stored, so a failure here still leaves
            // them set.
            if (!CheckRequiredWords(measureLine, InstrumentType))
            {
                return false;
            }
            // From here errors cite the measurement line, since the words come from it.
            lineNum = measureLine.LineNumber;

            // Each key is cast to MeasureWordIndices. A key with no matching case falls to default
            // and stops parsing.
            foreach (KeyValuePair<int, string> element in measureLine.WiElements)
            {
                MeasureWordIndices wi = (MeasureWordIndices)(element.Key);
                switch (wi)
                {
                    case MeasureWordIndices.pointNumber:
                        Identifier = element.Value.Substring(
                            dataStartIndex,
                            dataLength).TrimStart('0');
                        break;
                    case MeasureWordIndices.horizontalAngle:
                        // Measured values follow one pattern: read the one-character unit
                        // indicator, check it against the file's angle and distance units, read
                        // the sign, then convert the data digits according to the unit. The value
                        // cases below repeat it.
                        unitIndicator = GSITools.FetchByteCodeData(element.Value, GSIConstants.commonDataUnitIndex, 1, element.Key, lineNum);
                        CheckUnitCode(unitIndicator, angleUnitID, distanceUnitID, measureLine.LineNumber);
                        signValue = GSITools.FetchSignData(element.Value, GSIConstants.commonDataSignIndex);
                        HorizontalAngle = signValue * ConvertMeasureValue(unitIndicator,
                                                                          element.Value.Substring(dataStartIndex, dataLength),
                                                                          element.Key,
                                                                          lineNum);
                        break;
                    case MeasureWordIndices.verticalAngle:
                        unitIndicator = GSITools.FetchByteCodeData(element.Value, GSIConstants.commonDataUnitIndex, 1, element.Key, lineNum);
                        CheckUnitCode(unitIndicator, angleUnitID, distanceUnitID, measureLine.LineNumber);
                        signValue = GSITools.FetchSignData(element.Value, GSIConstants.commonDataSignIndex);
                        VerticalAngle = signValue * ConvertMeasureValue(unitIndicator,
                                                                       element.Value.Substring(dataStartIndex, dataLength),
                                                                       element.Key,
                                                                       lineNum);
                        // Vertical angles from this format are always typed as Height.
                        VerticalAngleType = VAngleType.Height;
                        break;
                    case MeasureWordIndices.hcDifference:
                        unitIndicator = GSITools.FetchByteCodeData(element.Value, GSIConstants.commonDataUnitIndex, 1, element.Key, lineNum);
                        CheckUnitCode(unitIndicator, angleUnitID, distanceUnitID, measureLine.LineNumber);
                        signValue = GSITools.FetchSignData(element.Value, GSIConstants.commonDataSignIndex);
                        HorizontalDiffAngle = signValue * ConvertMeasureValue(unitIndicator,
                                                                              element.Value.Substring(dataStartIndex, dataLength),
                                                                              element.Key,
                                                                              lineNum);
                        break;
                    case MeasureWordIndices.slopeDistance:
                        unitIndicator = GSITools.FetchByteCodeData(element.Value, GSIConstants.commonDataUnitIndex, 1, element.Key, lineNum);
                        CheckUnitCode(unitIndicator, angleUnitID, distanceUnitID, measureLine.LineNumber);
                        signValue = GSITools.FetchSignData(element.Value, GSIConstants.commonDataSignIndex);
                        Distance = signValue * ConvertMeasureValue(unitIndicator,
                                                                   element.Value.Substring(dataStartIndex, dataLength),
                                                                   element.Key,
                                                                   lineNum);
                        // A zero slope distance is stored as null and leaves DistanceType
                        // unchanged.
                        if (Distance == 0)
                        {
                            Distance = Constant.NullDouble;
                        }
                        else
                        {
                            DistanceType = DistanceType.ObliqueDistance;
                        }
                        break;
                    case MeasureWordIndices.horizontalDistance:
                        unitIndicator = GSITools.FetchByteCodeData(element.Value, GSIConstants.commonDataUnitIndex, 1, element.Key, lineNum);
                        CheckUnitCode(unitIndicator, angleUnitID, distanceUnitID, measureLine.LineNumber);
                        signValue = GSITools.FetchSignData(element.Value, GSIConstants.commonDataSignIndex);
                        // This overwrites Distance, so when a line holds both distance words,
                        // whichever is enumerated last decides Distance and DistanceType. A zero
                        // horizontal distance is kept as zero.
                        Distance = signValue * ConvertMeasureValue(unitIndicator,
                                                                   element.Value.Substring(dataStartIndex, dataLength),
                                                                   element.Key,
                                                                   lineNum);
                        DistanceType = DistanceType.HorizontalDistance;
                        break;
                    case MeasureWordIndices.heightDifference:
                        unitIndicator = GSITools.FetchByteCodeData(element.Value, GSIConstants.commonDataUnitIndex, 1, element.Key, lineNum);
                        CheckUnitCode(unitIndicator, angleUnitID, distanceUnitID, measureLine.LineNumber);
                        signValue = GSITools.FetchSignData(element.Value, GSIConstants.commonDataSignIndex);
                        HeightDifference = signValue * ConvertMeasureValue(unitIndicator,
                                                                           element.Value.Substring(dataStartIndex, dataLength),
                                                                           element.Key,
                                                                           lineNum);
                        break;
                    case MeasureWordIndices.constants:
                        // The constants word packs two signed integers. The ppm value starts at
                        // dataStartIndex and is ppmDataLength digits long. The millimetre value
                        // has its sign at mmSignIndex and its mmDataLength digits right after.
                        signValue = GSITools.FetchSignData(element.Value, GSIConstants.commonDataSignIndex);
                        ConstantsPPM = signValue * GSITools.FetchIntCodeData(element.Value,
                                                                             dataStartIndex,
                                                                             ppmDataLength,
                                                                             element.Key,
                                                                             lineNum);
                        signValue = GSITools.FetchSignData(element.Value, mmSignIndex);
                        ConstantsMM = signValue * GSITools.FetchIntCodeData(element.Value,
                                                                            mmSignIndex + 1,
                                                                            mmDataLength,
                                                                            element.Key,
                                                                            lineNum);
                        break;
                    case MeasureWordIndices.easting:
                        unitIndicator = GSITools.FetchByteCodeData(element.Value, GSIConstants.commonDataUnitIndex, 1, element.Key, lineNum);
                        CheckUnitCode(unitIndicator, angleUnitID, distanceUnitID, measureLine.LineNumber);
                        signValue = GSITools.FetchSignData(element.Value, GSIConstants.commonDataSignIndex);
                        EastCoordinate = signValue * ConvertMeasureValue(unitIndicator,
                                                                         element.Value.Substring(dataStartIndex, dataLength),
                                                                         element.Key,
                                                                         lineNum);
                        break;
                    case MeasureWordIndices.northing:
                        unitIndicator = GSITools.FetchByteCodeData(element.Value, GSIConstants.commonDataUnitIndex, 1, element.Key, lineNum);
                        CheckUnitCode(unitIndicator, angleUnitID, distanceUnitID, measureLine.LineNumber);
                        signValue = GSITools.FetchSignData(element.Value, GSIConstants.commonDataSignIndex);
                        NorthCoordinate = signValue * ConvertMeasureValue(unitIndicator,
                                                                          element.Value.Substring(dataStartIndex, dataLength),
                                                                          element.Key,
                                                                          lineNum);
                        break;
                    case MeasureWordIndices.elevation:
                        unitIndicator = GSITools.FetchByteCodeData(element.Value, GSIConstants.commonDataUnitIndex, 1, element.Key, lineNum);
                        CheckUnitCode(unitIndicator, angleUnitID, distanceUnitID, measureLine.LineNumber);
                        signValue = GSITools.FetchSignData(element.Value, GSIConstants.commonDataSignIndex);
                        ElevationCoordinate = signValue * ConvertMeasureValue(unitIndicator,
                                                                              element.Value.Substring(dataStartIndex, dataLength),
                                                                              element.Key,
                                                                              lineNum);
                        break;
                    case MeasureWordIndices.stationEasting:
                        unitIndicator = GSITools.FetchByteCodeData(element.Value, GSIConstants.commonDataUnitIndex, 1, element.Key, lineNum);
                        CheckUnitCode(unitIndicator, angleUnitID, distanceUnitID, measureLine.LineNumber);
                        signValue = GSITools.FetchSignData(element.Value, GSIConstants.commonDataSignIndex);
                        StationEastingCoordinate = signValue * ConvertMeasureValue(unitIndicator,
                                                                                   element.Value.Substring(dataStartIndex, dataLength),
                                                                                   element.Key,
                                                                                   lineNum);
                        break;
                    case MeasureWordIndices.stationNorthing:
                        unitIndicator = GSITools.FetchByteCodeData(element.Value, GSIConstants.commonDataUnitIndex, 1, element.Key, lineNum);
                        CheckUnitCode(unitIndicator, angleUnitID, distanceUnitID, measureLine.LineNumber);
                        signValue = GSITools.FetchSignData(element.Value, GSIConstants.commonDataSignIndex);
                        StationNorthingCoordinate = signValue * ConvertMeasureValue(unitIndicator,
                                                                                    element.Value.Substring(dataStartIndex, dataLength),
                                                                                    element.Key,
                                                                                    lineNum);
                        break;
                    case MeasureWordIndices.stationElevation:
                        unitIndicator = GSITools.FetchByteCodeData(element.Value, GSIConstants.commonDataUnitIndex, 1, element.Key, lineNum);
                        CheckUnitCode(unitIndicator, angleUnitID, distanceUnitID, measureLine.LineNumber);
                        signValue = GSITools.FetchSignData(element.Value, GSIConstants.commonDataSignIndex);
                        StationElevationCoordinate = signValue * ConvertMeasureValue(unitIndicator,
                                                                                     element.Value.Substring(dataStartIndex, dataLength),
                                                                                     element.Key,
                                                                                     lineNum);
                        break;
                    case MeasureWordIndices.reflectorHeight:
                        unitIndicator = GSITools.FetchByteCodeData(element.Value, GSIConstants.commonDataUnitIndex, 1, element.Key, lineNum);
                        CheckUnitCode(unitIndicator, angleUnitID, distanceUnitID, measureLine.LineNumber);
                        signValue = GSITools.FetchSignData(element.Value, GSIConstants.commonDataSignIndex);
                        ReflectorHeightCoordinate = signValue * ConvertMeasureValue(unitIndicator,
                                                                                    element.Value.Substring(dataStartIndex, dataLength),
                                                                                    element.Key,
                                                                                    lineNum);
                        break;
                    case MeasureWordIndices.instrumentHeight:
                        unitIndicator = GSITools.FetchByteCodeData(element.Value, GSIConstants.commonDataUnitIndex, 1, element.Key, lineNum);
                        CheckUnitCode(unitIndicator, angleUnitID, distanceUnitID, measureLine.LineNumber);
                        signValue = GSITools.FetchSignData(element.Value, GSIConstants.commonDataSignIndex);
                        // Here the instrument height goes through ConvertMeasureValue with the
                        // word's unit, unlike the station code block, which divides by 1000.
                        InstrumentHeight = signValue * ConvertMeasureValue(unitIndicator,
                                                                           element.Value.Substring(dataStartIndex, dataLength),
                                                                           element.Key,
                                                                           lineNum);
                        break;
                    // These words are accepted without being read.
                    case MeasureWordIndices.instrumentSN:
                    case MeasureWordIndices.instrumentType:
                    case MeasureWordIndices.timeFormat1:
                    case MeasureWordIndices.timeFormat2:
                    case MeasureWordIndices.PointCoding1:
                    case MeasureWordIndices.PointCoding2:
                    case MeasureWordIndices.PointCoding3:
                    case MeasureWordIndices.PointCoding4:
                    case MeasureWordIndices.PointCoding5:
                    case MeasureWordIndices.PointCoding6:
                    case MeasureWordIndices.PointCoding7:
                    case MeasureWordIndices.PointCoding8:
                    case MeasureWordIndices.PointCoding9:
                        break;
                    default:
                        // An unexpected index stops parsing; values taken from earlier words
                        // remain.
                        OnInsertMessage(Resources.MessageMeasurementUnexpectedWordIndex01, element.Key.ToString(), measureLine.LineNumber.ToString());
                        return false;
                }
                // Set after each accepted word, including ignored ones, so a line of only ignored
                // words still counts as a measure.
                IsMeasure = true;
            }
            return true;
        }
        #region Properties

        /// <summary>
        /// Builds a remarks string from the header objects, for example "Operator: A;Instrument:
        /// B;Project number: 12;Change number: 3;". Returns null when neither header exists. A null
        /// operator or instrument is appended as empty text.
        /// </summary>
        public override string AutomaticRemarks
        {
            get
            {
                string tempOp = null;
                if (projectInfo1 != null)
                {
                    tempOp = "Operator: " + projectInfo1.Operator + ";";
                    tempOp = tempOp + "Instrument: " + projectInfo1.Instrument + ";";
                }
                if (projectInfo2 != null)
                {
                    tempOp = tempOp + "Project number: " + projectInfo2.ProjectNum + ";";
                    tempOp = tempOp + "Change number: " + projectInfo2.ChangeNum + ";";
                }
                return tempOp;
            }
        }
        #endregion

        /// <summary>
        /// Parses the last six characters of the trimmed word as day, month and two-digit year.
        /// Years above 80 map to the 1900s and 80 or below to the 2000s, so 99 gives 1999 and 12
        /// gives 2012. An impossible day or month makes the DateTime constructor throw
        /// ArgumentOutOfRangeException.
        /// </summary>
        private DateTime ParseDate(string date, int wi, int line)
        {
            date = date.Trim();
            int index = date.Length - 6;
            // Fewer than six characters produce a message and DateTime's default value, which then
            // receives the parsed time.
            if (index < 0)
            {
                OnInsertMessage(Resources.MessageInvalidDate01, wi.ToString(), line.ToString());
                return new DateTime();
            }
            // Taking the tail skips leading characters, so a trimmed 00150399 is read as 150399.
            date = date.Substring(index);
            if (String.IsNullOrEmpty(date))
            {
                OnInsertMessage(Resources.MessageInvalidDate01, wi.ToString(), line.ToString());
                return new DateTime();
            }

            int day, month, year;
            // Each two-digit part goes through FetchIntCodeData, which gets the word index and
            // line number for its error reporting.
            day = GSITools.FetchIntCodeData(date, 0, 2, wi, line);
            month = GSITools.FetchIntCodeData(date, 2, 2, wi, line);
            year = GSITools.FetchIntCodeData(date, 4, 2, wi, line);
            if (year > 80)
            {
                year += 1900;
            }
            else
            {
                year += 2000;
            }
            return new DateTime(year, month, day);
        }
        /// <summary>
        /// Parses the last four characters of the trimmed word as hours and minutes, so 1430 gives
        /// 14 hours 30 minutes. Fewer than four characters produce a message and a zero span.
        /// TimeSpan accepts out-of-range parts, so 2575 becomes 26 hours 15 minutes instead of
        /// failing.
        /// </summary>
        private TimeSpan ParseTime(string time, int wi, int line)
        {
            time = time.Trim();
            int index = time.Length - 4;
            if (index < 0)
            {
                OnInsertMessage(Resources.MessageInvalidTime01, wi.ToString(), line.ToString());
                return new TimeSpan();
            }
            time = time.Substring(index);
            if (String.IsNullOrEmpty(time))
            {
                OnInsertMessage(Resources.MessageInvalidTime01, wi.ToString(), line.ToString());
                return new TimeSpan();
            }
            int hour, minute;
            hour = GSITools.FetchIntCodeData(time, 0, 2, wi, line);
            minute = GSITools.FetchIntCodeData(time, 2, 2, wi, line);
            return new TimeSpan(hour, minute, 0);
        }
        /// <summary>
        /// Copies the delegate to a local first, so a handler removed between the null check and
        /// the call cannot cause a NullReferenceException.
        /// </summary>
        private void OnNotSupportedBlockCodeNotification(int notSupportedBlockcode, int convertedBlockCode)
        {
            var temp = NotSupportedBlockCodeNotificationEvent;
            if (temp != null)
            {
                temp(notSupportedBlockcode, convertedBlockCode);
            }
        }
    }
}
