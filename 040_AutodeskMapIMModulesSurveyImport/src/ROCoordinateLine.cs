using JetBrains.Annotations;

using Autodesk.Map.IM.Modules.Survey.Import.RO.Exceptions;
using Autodesk.Map.IM.Modules.Survey.Import.RO.Properties;
using Autodesk.Map.IM.Modules.Survey.ImportAPI;

namespace Autodesk.Map.IM.Modules.Survey.Import.RO
{
    /// <summary>
    /// Class for collecting point information from a "*.RO" file.
    /// </summary>
    internal class ROCoordinateLine : ROMeasureLine
    {        
        /// <summary>
        /// Starts at Constant.NullDouble so Check can tell an unread value from a parsed one.
        /// </summary>
        private double eastCoordinate = Constant.NullDouble;

        private double northCoordinate = Constant.NullDouble;

        private double elevationCoordinate = Constant.NullDouble;

        internal double EastCoordinate
        {
            get { return eastCoordinate; }
        }

        internal double NorthCoordinate
        {
            get { return northCoordinate; }
        }

        internal double ElevationCoordinate
        {
            get { return elevationCoordinate; }
        }

        /// <summary>
        /// Constructor for ROCoordinateLine. It calls the contructor of the base class ROMeasureLine and inserts a station if none exists yet.
        /// </summary>
        /// <param name="rawline">Raw line</param>
        /// <param name="lineNumber">Number of Line in File</param>
        /// <param name="file">File containing this line</param>
        /// <param name="ptType">Point type</param>
        /// <exception cref="PointTypeHandlerException">On unknown fieldcode or not supported shortcode.</exception>
        /// <exception cref="ROFormatException">On unexpected data.</exception>
        internal ROCoordinateLine(string rawline, int lineNumber, ROFile file, PointType ptType)
            : base(rawline, lineNumber, file, ptType)
        {
            // The first coordinate line seen with no station yet creates the station and marks
            // itself as the start of a new session; every later coordinate line reuses that
            // StationFID.
            if (File.StationFID == Constant.NullLong)
            {
                isStationLine = true;

                // Coordinates are accepted only for land surveying instruments; any other type
                // stops the import before a station is created.
                if (File.Plugin.SelectedInstrumentType != InstrumentType.LandSurveying)
                    throw new ROFormatException(Resources.MessageInstrumentUnexpected);

                File.StationFID = File.Plugin.InsertStation();
            }
        }

        /// <summary>
        /// Insert imformation to Database.
        /// </summary>
        /// <exception cref="ROFormatException">If unsupported values are collected.</exception>
        public override void Insert()
        {
            if (!Check())
                return;

            try
            {
                File.Plugin.InsertCoordinate(File.StationFID,
                    Identifier,
                    FieldCode,
                    PointType,
                    EastCoordinate,
                    NorthCoordinate,
                    ElevationCoordinate);
            }
            catch (ImportMeasurementException ex)
            {
                throw new ROFormatException(string.Format(Resources.ExceptionROFormatUnsupportedDataValue, LineNumber), ex);
            }
            catch (ImportInvalidDataException ex)
            {
                throw new ROFormatException(string.Format(Resources.ExceptionROFormatUnsupportedDataValue, LineNumber), ex);
            }
        }

        /// <summary>
        /// Method to parse information from a raw line
        /// </summary>
        /// <returns>True on success</returns>
        public override bool Parse()
        {
            Identifier = ROTools.FetchStringCodeData(Line, ROConstants.newPointIdentifierStartPos, ROConstants.identifierLength);
            if (string.IsNullOrEmpty(Identifier))
                Identifier = null;

            FieldCode = ROTools.FetchStringCodeData(Line, ROConstants.fieldCodeStartPos, ROConstants.coordinateFieldCodeLength);
            if (string.IsNullOrEmpty(FieldCode))
                FieldCode = null;

            byte pointType = ROTools.FetchByteCodeData(Line, ROConstants.coordinatePointTypeStartingPos, ROConstants.coordinatePointTypeLength, Resources.MessageCoordinatePointType, LineNumber);
            // Codes 1 and 2 give new points, codes 3 to 9 give base points.
            if ((pointType == 1) || (pointType == 2))
            {
                PointType = PointType.NewPoint;
            }
            else if ((pointType > 2) && (pointType < 10))
            {
                PointType = PointType.BasePoint;
            }
            else
            {
                // Any other code only adds a message, which can reach the threshold, and PointType
                // keeps whatever value it had before.
                OnInsertMessage(Resources.MessageUnexpectedCodeTypeforCoordinatePointType01, pointType.ToString(), LineNumber.ToString());
            }

            // FetchDoubleCodeData returns 'Constant.NullDouble', if value can not be parsed or is invalid
            eastCoordinate = ROTools.FetchDoubleCodeData(Line, ROConstants.eastCoordinateStartPos, ROConstants.eastCoordinateLength, Resources.MessageEastCoordinate, LineNumber);
            northCoordinate = ROTools.FetchDoubleCodeData(Line, ROConstants.northCoordinateStartPos, ROConstants.northCoordinateLength, Resources.MessageNorthCoordinate, LineNumber);

            elevationCoordinate = ROTools.FetchDoubleCodeData(Line, ROConstants.heightCoordinateStartPos, ROConstants.heightCoordinateLength, Resources.MessageHeightCoordinate, LineNumber);

            return true;
        }

        /// <summary>
        /// Checkmethod for transformation coordinates and their residuals.
        /// </summary>
        /// <returns>True if the coordinates can be inserted</returns>
        protected override bool Check()
        {
            // The instrument type is checked again at insert time as well as in the constructor.
            if (File.Plugin.SelectedInstrumentType != InstrumentType.LandSurveying)
                throw new ROFormatException(Resources.MessageInstrumentUnexpected);

            if (Identifier == null)
            {
                throw new ROFormatException(Resources.ExceptionROFormatIdentifierNullForMeasurement0, LineNumber);
            }

            if (FieldCode == null)
            {
                throw new ROFormatException(Resources.ExceptionROFormatFieldcodeNull0, LineNumber);
            }

            // A missing coordinate skips only this line, through a counted message, instead of
            // stopping the import.
            if ((EastCoordinate == Constant.NullDouble) || (NorthCoordinate == Constant.NullDouble))
            {
                OnInsertMessage(Resources.MessageTransformationCoordinatesUnAcceptable0, LineNumber.ToString());

                return false;
            }

            return true;
        }
    }
}
