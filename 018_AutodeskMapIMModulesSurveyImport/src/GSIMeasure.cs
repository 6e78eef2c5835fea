/*
 * Holds one parsed Leica GSI record as an abstract base. Subclasses fill its flags, units and
 * measurements through protected setters and public properties in their Parse override. Numeric
 * fields start at the Constant null sentinels, so a reader can tell which values a record actually
 * carried. The constructor chooses the GSI8 or GSI16 word layout, which sets the offsets that
 * subclasses slice words with. Two static helpers check a word's unit code against given angle and
 * distance units and turn its digit string into a scaled number; bad input raises
 * GSIFormatException or UnitException with the line passed in, and messages go out through a
 * lock-free event.
 */
using System;
using System.Collections.Generic;

using Autodesk.Map.IM.Data.UnitSupport;
using Autodesk.Map.IM.Modules.Survey.ImportAPI;
using Autodesk.Map.IM.Modules.Survey.Import.LeicaGSI.Exceptions;
using Autodesk.Map.IM.Modules.Survey.Import.LeicaGSI.Properties;

namespace Autodesk.Map.IM.Modules.Survey.Import.LeicaGSI
{
    /// <summary>
    /// Abstract, and its only constructor is internal, so every concrete record chains through it
    /// and has its instrument type and GSI layout set before the subclass constructor body runs.
    /// </summary>
    public abstract class GSIMeasure
    {
        /// <summary>
        /// These record-kind flags are private with protected setters, so only subclass code
        /// changes them and outside code only reads them.
        /// </summary>
        private bool isProjectInfo;
        private bool isStation;
        private bool isTransStation;
        private bool isMeasure;
        /// <summary>
        /// Unlike the four flags above, these two are protected, so subclasses may write them
        /// directly as well as through IsCodeBlockLineUsed and IsMeasureLineUsed.
        /// </summary>
        protected bool isCodeBlockUsed;
        protected bool isMeasureUsed;

        private MeasuringUnit angleUnitID;
        private MeasuringUnit distanceUnitID;

        private string idenfier;
        private string fieldCode;
        /// <summary>
        /// This default is overwritten on the first line of the only constructor.
        /// </summary>
        private InstrumentType instrumentType = InstrumentType.LeicaSurveyMonument;
        private MeasureType measureType;
        private PointType pointType;
        private DistanceType distanceType;

        private DateTime dateTime;
        protected string fieldOperator;
        private string instrument;

        private int projectNum;
        private int changeNum;

        private Dictionary<int, string> elements = new Dictionary<int, string>();
        /// <summary>
        /// These defaults equal the GSI8 branch of InitGSIFormatInfo, so a GSIType that is neither
        /// GSI8 nor GSI16 leaves the record with the GSI8 layout.
        /// </summary>
        private int wordLength = GSIConstants.wordLengthGSI8;
        /// <summary>
        /// Offsets and lengths for slicing a GSI word; in both layouts mmSignIndex equals
        /// dataStartIndex plus ppmDataLength, 7 + 4 = 11 for GSI8 and 7 + 12 = 19 for GSI16.
        /// </summary>
        protected int dataStartIndex = 7;
        protected int dataLength = 8;
        protected int ppmDataLength = 4;
        protected int mmDataLength = 3;
        protected int mmSignIndex = 11;

        /// <summary>
        /// Every measurement starts at Constant.NullDouble, meaning the record had no such value;
        /// code reading these should compare against that sentinel rather than zero.
        /// </summary>
        private double instrumentHeight = Constant.NullDouble;
        private double temperature = Constant.NullDouble;
        private double pressure = Constant.NullDouble;
        private double centeringError = Constant.NullDouble;

        private double targetHeight = Constant.NullDouble;
        private double lengthOffset = Constant.NullDouble;
        private double crossOffset = Constant.NullDouble;

        private double distance = Constant.NullDouble;
        private double horizontalAngle = Constant.NullDouble;
        private double verticalAngle = Constant.NullDouble;
        private double horizontalDiffAngle = Constant.NullDouble;
        private VAngleType verticalAngleType = VAngleType.Unknown;
        private double heightDifference = Constant.NullDouble;

        /// <summary>
        /// These take the int sentinel Constant.NullInt widened to double, so an unset PPM or mm
        /// constant equals NullInt rather than NullDouble.
        /// </summary>
        private double constantsPPM = Constant.NullInt;
        private double constantsMM = Constant.NullInt;

        private double eastCoordinate = Constant.NullDouble;
        private double northCoordinate = Constant.NullDouble;
        private double elevationCoordinate = Constant.NullDouble;

        private double stationEastingCoordinate = Constant.NullDouble;
        private double stationNorthingCoordinate = Constant.NullDouble;
        private double stationElevationCoordinate = Constant.NullDouble;

        private double reflectorHeightCoordinate = Constant.NullDouble;

        public abstract string AutomaticRemarks { get; }

        #region event

        public delegate void InsertMessageDelegate(string message, params string[] parameters);

        /// <summary>
        /// Backing delegate for InsertMessageEvent; it is null while nobody subscribes, which
        /// OnInsertMessage checks before invoking.
        /// </summary>
        private InsertMessageDelegate insertMessageDelegateEvent;

        /// <summary>
        /// Internal, so only code in this assembly can subscribe; both accessors update the backing
        /// delegate without taking a lock.
        /// </summary>
        internal event InsertMessageDelegate InsertMessageEvent
        {
            add
            {
                // Builds the combined delegate from a snapshot, then CompareExchange stores it
                // only if the field still holds that snapshot; if another thread changed it
                // meanwhile, the returned value differs and the loop retries with it, so no
                // concurrent subscription is lost.
                InsertMessageDelegate insertMessageProcessor = insertMessageDelegateEvent;
                InsertMessageDelegate insertMessageProcessor2;
                do
                {
                    insertMessageProcessor2 = insertMessageProcessor;
                    InsertMessageDelegate value2 = (InsertMessageDelegate)Delegate.Combine(insertMessageProcessor2, value);
                    insertMessageProcessor = System.Threading.Interlocked.CompareExchange<InsertMessageDelegate>(ref insertMessageDelegateEvent, value2, insertMessageProcessor2);
                }
                while ((object)insertMessageProcessor != (object)insertMessageProcessor2);
            }
            remove
            {
                // Same retry loop as add but with Delegate.Remove; removing a handler that is not
                // subscribed leaves the list unchanged, and removing the last one sets the field
                // back to null.
                InsertMessageDelegate insertMessageProcessor = insertMessageDelegateEvent;
                InsertMessageDelegate insertMessageProcessor2;
                do
                {
                    insertMessageProcessor2 = insertMessageProcessor;
                    InsertMessageDelegate value2 = (InsertMessageDelegate)Delegate.Remove(insertMessageProcessor2, value);
                    insertMessageProcessor = System.Threading.Interlocked.CompareExchange<InsertMessageDelegate>(ref insertMessageDelegateEvent, value2, insertMessageProcessor2);
                }
                while ((object)insertMessageProcessor != (object)insertMessageProcessor2);
            }
        }
        #endregion

        #region init

        internal GSIMeasure(InstrumentType instrumentType, GSIType type)
        {
            this.InstrumentType = instrumentType;
            // Layout setup runs inside the base constructor, so a subclass constructor already
            // sees the final offsets.
            InitGSIFormatInfo(type);
        }
        #endregion

        #region public proporty

        public bool IsProjectInfo
        {
            get { return isProjectInfo; }
            protected set { isProjectInfo = value; }
        }

        public bool IsStation
        {
            get { return isStation; }
            protected set { isStation = value; }
        }

        public bool IsTransStation
        {
            get { return isTransStation; }
            protected set { isTransStation = value; }
        }

        public bool IsMeasure
        {
            get { return isMeasure; }
            protected set { isMeasure = value; }
        }

        public bool IsCodeBlockLineUsed
        {
            get { return isCodeBlockUsed; }
            protected set { isCodeBlockUsed = value; }
        }

        public bool IsMeasureLineUsed
        {
            get { return isMeasureUsed; }
            protected set { isMeasureUsed = value; }
        }

        public MeasuringUnit AngleUnitID
        {
            get
            {
                return angleUnitID;
            }
            protected set { angleUnitID = value; }
        }

        public MeasuringUnit DistanceUnitID
        {
            get
            {
                return distanceUnitID;
            }
            protected set { distanceUnitID = value; }
        }

        public InstrumentType InstrumentType
        {
            get { return instrumentType; }
            set { instrumentType = value; }
        }

        public string Identifier
        {
            get { return idenfier; }
            set { idenfier = value; }
        }

        public string FieldCode
        {
            get { return fieldCode; }
            set { fieldCode = value; }
        }

        public double InstrumentHeight
        {
            get { return instrumentHeight; }
            set { instrumentHeight = value; }
        }

        public double Temperature
        {
            get { return temperature; }
            set { temperature = value; }
        }

        public double Pressure
        {
            get { return pressure; }
            set { pressure = value; }
        }

        public double CenteringError
        {
            get { return centeringError; }
            set { centeringError = value; }
        }

        public MeasureType MeasureType
        {
            get { return measureType; }
            set { measureType = value; }
        }

        public PointType PointType
        {
            get { return pointType; }
            set { pointType = value; }
        }

        public double TargetHeight
        {
            get { return targetHeight; }
            set { targetHeight = value; }
        }

        public double LengthOffset
        {
            get { return lengthOffset; }
            set { lengthOffset = value; }
        }

        public double CrossOffset
        {
            get { return crossOffset; }
            set { crossOffset = value; }
        }

        public double Distance
        {
            get { return distance; }
            set { distance = value; }
        }

        public DistanceType DistanceType
        {
            get { return distanceType; }
            set { distanceType = value; }
        }

        public double HorizontalAngle
        {
            get { return horizontalAngle; }
            set { horizontalAngle = value; }
        }

        public double VerticalAngle
        {
            get { return verticalAngle; }
            set { verticalAngle = value; }
        }

        public double HorizontalDiffAngle
        {
            get { return horizontalDiffAngle; }
            set { horizontalDiffAngle = value; }
        }

        public VAngleType VerticalAngleType
        {
            get { return verticalAngleType; }
            set { verticalAngleType = value; }
        }

        public double HeightDifference
        {
            get { return heightDifference; }
            set { heightDifference = value; }
        }

        public double ConstantsPPM
        {
            get { return constantsPPM; }
            set { constantsPPM = value; }
        }

        public double ConstantsMM
        {
            get { return constantsMM; }
            set { constantsMM = value; }
        }

        public double EastCoordinate
        {
            get { return eastCoordinate; }
            set { eastCoordinate = value; }
        }

        public double NorthCoordinate
        {
            get { return northCoordinate; }
            set { northCoordinate = value; }
        }

        public double ElevationCoordinate
        {
            get { return elevationCoordinate; }
            set { elevationCoordinate = value; }
        }

        public double StationEastingCoordinate
        {
            get { return stationEastingCoordinate; }
            set { stationEastingCoordinate = value; }
        }

        public double StationNorthingCoordinate
        {
            get { return stationNorthingCoordinate; }
            set { stationNorthingCoordinate = value; }
        }

        public double StationElevationCoordinate
        {
            get { return stationElevationCoordinate; }
            set { stationElevationCoordinate = value; }
        }

        public double ReflectorHeightCoordinate
        {
            get { return reflectorHeightCoordinate; }
            set { reflectorHeightCoordinate = value; }
        }

        public DateTime DateTime
        {
            get { return dateTime; }
            set { dateTime = value; }
        }

        public string Operator
        {
            get { return fieldOperator; }
            set { fieldOperator = value; }
        }

        public string Instrument
        {
            get { return instrument; }
            set { instrument = value; }
        }

        public int ProjectNum
        {
            get { return projectNum; }
            set { projectNum = value; }
        }

        public int ChangeNum
        {
            get { return changeNum; }
            set { changeNum = value; }
        }

        /// <summary>
        /// The setter swaps the whole dictionary reference, so code still holding the previous
        /// dictionary no longer sees the record's changes.
        /// </summary>
        public Dictionary<int, string> WiElements
        {
            get { return elements; }
            set { elements = value; }
        }

        #endregion

        #region public methods
        /// <summary>
        /// The base has nothing to parse and returns false; concrete records override it to read
        /// their words and fill the fields.
        /// </summary>
        internal virtual bool Parse()
        {
            return false;
        }
        #endregion

        #region protected methods
        /// <summary>
        /// Passes the message and its parameters to every subscriber and does nothing when there
        /// are none; it is virtual so a subclass can intercept messages.
        /// </summary>
        protected virtual void OnInsertMessage(string message, params string[] parameters)
        {
            if (insertMessageDelegateEvent != null)
            {
                insertMessageDelegateEvent(message, parameters);
            }
        }

        /// <summary>
        /// GSI16 widens the data field from 8 to 16 and the PPM field from 4 to 12, and it keeps
        /// start index 7 and mm length 3; any other GSIType value changes nothing.
        /// </summary>
        protected void InitGSIFormatInfo(GSIType gsiType)
        {
            if (gsiType == GSIType.GSI8)
            {
                wordLength = GSIConstants.wordLengthGSI8;
                dataStartIndex = 7;
                dataLength = 8;
                ppmDataLength = 4;
                mmDataLength = 3;
                mmSignIndex = 11;
            }
            else if (gsiType == GSIType.GSI16)
            {
                wordLength = GSIConstants.wordLengthGSI16;
                dataStartIndex = 7;
                dataLength = 16;
                ppmDataLength = 12;
                mmDataLength = 3;
                mmSignIndex = 19;
            }
        }
        #endregion

        #region protected static methods
        /// <summary>
        /// The unit code picks both the divisor and, for code 4, the parsing scheme; wordIndex and
        /// line are used only to locate the error when the string holds a non-numeric character.
        /// </summary>
        protected static double ConvertMeasureValue(byte unitCode, string value, int wordIndex, int line)
        {
            double temp = 0;
            double result = 0;
            double degrees = 0;
            double minutes = 0;
            double seconds = 0;
            try
            {
                switch (unitCode)
                {
                    // Five implied decimals: "00012345" becomes 12345 / 100000 = 0.12345;
                    // CheckUnitCode treats 8 as a metre code and 2 and 3 as angle codes.
                    case 2:
                    case 3:
                    case 8:
                        temp = double.Parse(value);
                        result = temp / 100000;
                        break;

                    // Three implied decimals, metres for 0 and feet for 1 according to
                    // CheckUnitCode: "00012345" becomes 12.345.
                    case 0:
                    case 1:
                        temp = double.Parse(value);
                        result = temp / 1000;
                        break;

                    // Four implied decimals, metres for 6 and feet for 7: "00012345" becomes
                    // 1.2345.
                    case 6:
                    case 7:
                        temp = double.Parse(value);
                        result = temp / 10000;
                        break;

                    // Reads the fixed fields DDD, MM and SSS from the first eight characters, with
                    // seconds in tenths: "12030150" gives 120 + 30/60 + 150/36000 ≈ 120.50417. A
                    // value shorter than eight characters makes Substring throw
                    // ArgumentOutOfRangeException, which the FormatException handler does not
                    // catch.
                    case 4:
                        degrees = double.Parse(value.Substring(0, 3));
                        minutes = double.Parse(value.Substring(3, 2));
                        seconds = double.Parse(value.Substring(5, 3));
                        result = degrees + minutes / 60 + seconds / 36000;
                        break;

                    // Four implied decimals, then multiplied by 400/6400, which is the same as
                    // dividing by 16: "00064000" gives 6.4 × 400 / 6400 = 0.4.
                    case 5:
                        temp = double.Parse(value) / 10000;
                        result = temp * 400 / 6400;
                        break;

                    // Unknown unit codes yield the null sentinel instead of throwing, so callers
                    // must check the result.
                    default:
                        result = Constant.NullDouble;
                        break;
                }

                return result;
            }
            catch (FormatException)
            {
                // double.Parse raises FormatException on characters it cannot read; this is
                // rethrown as GSIFormatException carrying the word index and line so the message
                // can point at the bad word.
                throw new GSIFormatException(Resources.ExceptionGSIFormatContainNonnumbericalChar01, wordIndex, line);
            }
        }

        /// <summary>
        /// Returns quietly when the unit code matches the given units and throws UnitException when
        /// it does not; codes with no case always pass.
        /// </summary>
        protected static void CheckUnitCode(byte unitCode, MeasuringUnit angleUnitID, MeasuringUnit distanceUnitID, int line)
        {
            switch (unitCode)
            {
                // Each angle code from 2 through 5 accepts the same two angle units, Degree360 or
                // Degree400, and they differ only in the message thrown.
                case 2:
                    if (angleUnitID != MeasuringUnit.angleUnitDegree360 &&
                        angleUnitID != MeasuringUnit.angleUnitDegree400)
                    {
                        throw new UnitException(Resources.InformationAngleUnitGon, line);
                    }
                    return;

                // Codes 3 and 4 carry degrees, so they need a degree unit like codes 2 and 5.
                case 3:
                    if (angleUnitID != MeasuringUnit.angleUnitDegree360 &&
                        angleUnitID != MeasuringUnit.angleUnitDegree400)
                    {
                        throw new UnitException(Resources.InformationAngleUnitRad, line);
                    }
                    return;

                case 4:
                    if (angleUnitID != MeasuringUnit.angleUnitDegree360 &&
                        angleUnitID != MeasuringUnit.angleUnitDegree400)
                    {
                        throw new UnitException(Resources.InformationAngleUnit360SexagesimalDegree, line);
                    }
                    return;

                case 5:
                    if (angleUnitID != MeasuringUnit.angleUnitDegree360 &&
                        angleUnitID != MeasuringUnit.angleUnitDegree400)
                    {
                        throw new UnitException(Resources.InformationAngleUnitGon, line);
                    }
                    return;

                // Metre codes, matching the divisors 1000, 10000 and 100000 in
                // ConvertMeasureValue.
                case 0:
                case 6:
                case 8:
                    if (distanceUnitID != MeasuringUnit.distanceUnitMeter)
                    {
                        throw new UnitException(Resources.InformationDistantceMeter, line);
                    }
                    return;

                // Feet codes, matching the divisors 1000 and 10000 in ConvertMeasureValue.
                case 1:
                case 7:
                    if (distanceUnitID != MeasuringUnit.distanceUnitFeet)
                    {
                        throw new UnitException(Resources.InformationDistantceFeet, line);
                    }
                    return;

                // Codes outside 0 to 8 need no unit, just as ConvertMeasureValue returns the null
                // sentinel for them.
                default:
                    return;
            }
        }
        #endregion
    }
}
