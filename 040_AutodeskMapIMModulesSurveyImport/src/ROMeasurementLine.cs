/*
 * Represents one measurement row of an RO file and passes it to the import plugin. The constructor
 * copies target height, offsets, distance type and vertical-info type from the file's shared
 * control table as it stands when the line is created. Parse then reads identifier, field code,
 * angle, distance and the vertical value from fixed columns of the blanked line. Insert runs
 * Check, which throws on structural faults or returns false with a message for unusable values,
 * and only then calls InsertMeasurement.
 */
using System;
using Autodesk.Map.IM.Data.UnitSupport;
using Autodesk.Map.IM.Modules.Survey.ImportAPI;
using System.Collections.Generic;
using Autodesk.Map.IM.Modules.Survey.Import.RO.Exceptions;
using Autodesk.Map.IM.Modules.Survey.Import.RO.Properties;
using System.Globalization;

namespace Autodesk.Map.IM.Modules.Survey.Import.RO

{
	/// <summary>
	/// Measurement line of an RO file.
	/// </summary>
	class ROMeasurementLine:ROMeasureLine
	{
		/// <summary>
		/// Constant.NullDouble marks a value that was not supplied; the checks compare against it
		/// rather than zero, so zero stays a valid measurement.
		/// </summary>
		private double targetHeight = Constant.NullDouble;
		private double distance = Constant.NullDouble;
		private double horizontalAngle = Constant.NullDouble;
		private double verticalAngle = Constant.NullDouble;
		
		private double horizontalDiffAngle = Constant.NullDouble;
		private VAngleType verticalAngleType = VAngleType.None;
		private double heightDifference = Constant.NullDouble;
		private double lengthOffset = Constant.NullDouble;
		private double crossOffset = Constant.NullDouble;
		private MeasureType measureType;
		private DistanceType distanceType = DistanceType.None;
		/// <summary>
		/// Has no initial value: FetchControlValues always assigns it, ending in UnSupported when
		/// the table holds neither "2" nor "5".
		/// </summary>
		private VerticalInfoType verticalInfoType;

		#region properties

		public VerticalInfoType VerticalInfoType
		{
			get { return verticalInfoType; }
		}

		public MeasureType MeasureType
		{
			get { return measureType; }
		}

		public double TargetHeight
		{
			get { return targetHeight; }
		}

		public double LengthOffset
		{
			get { return lengthOffset; }
		}

		public double CrossOffset
		{
			get { return crossOffset; }
		}

		public double Distance
		{
			get { return distance; }
		}

		public DistanceType DistanceType
		{
			get { return distanceType; }
		}

		public double HorizontalAngle
		{
			get { return horizontalAngle; }
		}

		public double VerticalAngle
		{
			get { return verticalAngle; }
		}

		public double HorizontalDiffAngle
		{
			get { return horizontalDiffAngle; }
		}

		public VAngleType VerticalAngleType
		{
			get { return verticalAngleType; }
		}

		public double HeightDifference
		{
			get { return heightDifference; }
		}
		#endregion

		/// <summary>
		/// Construct the measurement specified type 
		/// </summary>
		/// <param name="rawline">data line</param>
		/// <param name="lineNumber">number of the line in the file</param>
		/// <param name="file">ROFile</param>
		/// <param name="ptType">point type (base point or point)</param>
		/// <param name="measureType">MeasureType(individual, resection,back,fore,intermediate)</param>
		internal ROMeasurementLine(string rawline, int lineNumber, ROFile file, PointType ptType, MeasureType measureType) : base(rawline, lineNumber, file, ptType)
        {
			this.measureType = measureType;
			// Runs in the constructor, so control values are captured and parsed into fields now;
			// later changes to the table by following lines do not affect this object.
			FetchControlValues(file.ControlCharsTable);
		}

		public override void Insert()
		{
			// A false Check has already posted its message, so the line is skipped quietly;
			// structural faults throw from Check instead.
			if (!Check())
			{
				return;
			}
            try
            {
                // Check has already rejected a StationFID equal to Constant.NullLong, so a
                // measurement is never sent without a station.
                File.Plugin.InsertMeasurement(MeasureType, File.StationFID,
                    Identifier, FieldCode, PointType, TargetHeight, LengthOffset, CrossOffset, Distance,
                    DistanceType, HorizontalAngle, VerticalAngle, VerticalAngleType, HeightDifference);
            }
            catch (ImportMeasurementException ime)
            {
                // Both plugin exceptions are rewrapped with the line number, so callers deal with
                // one ROFormatException type.
                throw new ROFormatException(string.Format(Resources.ExceptionROFormatUnsupportedDataValue, LineNumber), ime);
            }
            catch (ImportInvalidDataException iide)
            {
                throw new ROFormatException(string.Format(Resources.ExceptionROFormatUnsupportedDataValue, LineNumber), iide);
            }
		}

		public override bool Parse()
		{
			// Base points and new points keep their identifiers in different columns, both
			// identifierLength characters wide.
			if (PointType == PointType.Base)
			{
				Identifier = ROTools.FetchStringCodeData(Line, ROConstants.basePointIdentifierStartPos, ROConstants.identifierLength);
			}
			else
			{
				Identifier = ROTools.FetchStringCodeData(Line, ROConstants.newPointIdentifierStartPos, ROConstants.identifierLength);
			}

            // An empty identifier becomes null so Check can reject it with its own error; the
            // field code below follows the same rule.
            if (string.IsNullOrEmpty(Identifier))
            {
				Identifier = null;
			}

			FieldCode = ROTools.FetchStringCodeData(Line, ROConstants.fieldCodeStartPos, ROConstants.measurementFieldCodeLength);
            if (string.IsNullOrEmpty(FieldCode))
            {
				FieldCode = null;
			}
 
            //Parse Horizontal angle
            horizontalAngle = ROTools.FetchDoubleCodeData(Line, ROConstants.horizontalAngleStartPos, ROConstants.horizontalAngleLength,
                                            Resources.MessageHorizontalAngle, LineNumber);
			//Parse Distance
			distance = ROTools.FetchDoubleCodeData(Line, ROConstants.distanceStartPos, ROConstants.distanceLength,
                                            Resources.MessageDistance, LineNumber);
			//Parse Vertical Info
			if (VerticalInfoType == Modules.Survey.Import.RO.VerticalInfoType.Zenith)
            {
				// The same column range holds either a zenith angle or a height difference. The
				// vertical-info control value chosen in FetchControlValues decides which field is
				// filled, and the other stays NullDouble.
				verticalAngle = ROTools.FetchDoubleCodeData(Line, ROConstants.verticalInfoStartPos, ROConstants.verticalInfoLength,
                                                Resources.MessageZenithAngle, LineNumber);
            }
			else if (VerticalInfoType == Modules.Survey.Import.RO.VerticalInfoType.HeightDifference)
            {
				heightDifference = ROTools.FetchDoubleCodeData(Line, ROConstants.verticalInfoStartPos, ROConstants.verticalInfoLength,
                                                Resources.MessageHeightDifference, LineNumber);
            }
			else
			{
				// With no supported type the line is reported and Parse returns false; values
				// already read stay on the object.
				OnInsertMessage(Resources.MessageNoVAngleTypeControlCharacters0, LineNumber.ToString());
				return false;
			}

            return true;
        }

        #region private interfaces
        /// <summary>
        /// Throws when the line cannot be placed at all: no station FID, no field code or no
        /// identifier. If Parse never ran, FieldCode is still null and this throws. Value checks
        /// then depend on the plugin's instrument type, and any type other than Tacheometer or
        /// Nivellement throws.
        /// </summary>
        protected override bool Check()
        {
            if (File.StationFID == Constant.NullLong)
            {
                throw new ROFormatException(Resources.ExceptionROFormatNoSessionForMeasure, LineNumber);
            }

            if (FieldCode == null)
            {
                throw new ROFormatException(Resources.ExceptionROFormatFieldcodeNull0, LineNumber);
            }

            if (Identifier == null)
            {
                throw new ROFormatException(Resources.ExceptionROFormatIdentifierNullForMeasurement0, LineNumber);
            }

            switch (File.Plugin.SelectedInstrumentType)
            {
                case InstrumentType.Tacheometer:
                    return CheckTachymeterMeasure(File.Plugin.ImportAngleUnit, LineNumber);

                case InstrumentType.Nivellement:
                    return CheckNivellementMeasure(LineNumber);
                default:
                    throw new ROFormatException(Resources.MessageInstrumentUnexpected, new string[] { });
            }
        }

        private bool CheckTachymeterMeasure(MeasuringUnit angleUnitID, int line)
        {
            // only Horizontal angle is required for tachymetr!
            if (HorizontalAngle == Constant.NullDouble)
            {
                OnInsertMessage(Resources.MessageHorizontalAngleValueNull0, line.ToString());
                return false;
            }

            // A distance without a distance type from the control table cannot be interpreted, so
            // it throws; a missing distance passes either way.
            if (DistanceType == DistanceType.None &&
                Distance != Constant.NullDouble)
            {
                throw new ROFormatException(Resources.ExceptionROFormatDistanceTypeIsNullForMeasuremnt0, LineNumber);
            }

            // Both range checks use the plugin's angle unit; an absent vertical angle, as on every
            // height-difference line, passes.
            return CheckHorizontalAngle(HorizontalAngle, File.Plugin.ImportAngleUnit, LineNumber) &&
                   CheckVerticalAngle(VerticalAngle, File.Plugin.ImportAngleUnit, LineNumber);
        }

        private bool CheckTapeMeasure(int lineNumber)
        {
            if (Distance == Constant.NullDouble)
            {
                OnInsertMessage(Resources.MessageDistanceValueNull0, lineNumber.ToString());
                return false;
            }
            else
                return true;
        }

        private bool CheckNivellementMeasure(int lineNumber)
        {
            // On a zenith-type line the height difference stays NullDouble, so such a line is
            // rejected here for levelling.
            if (HeightDifference == Constant.NullDouble)
            {
                OnInsertMessage(Resources.MessageHeightDifferenceValueNull0, lineNumber.ToString());
                return false;
            }
            else
                return true;
        }
        
        private bool CheckHorizontalAngle(double angle, MeasuringUnit angleUnitID, int lineNumber)
        {
            // allow this value to be zero!
            if (angle == Constant.NullDouble)
                return true;
            
            // Bounds are inclusive: in gon 400 passes and 400.01 fails, and in radians the limit
            // is 2π (about 6.2832). Units not listed skip the range test and pass.
            switch ((int)angleUnitID)
            {
                case (int)UnitID.SurveyAngleRadian:
                case (int)UnitID.SurveyAngleRadianDecimalDegree:
                    if (angle > 2 * Math.PI || angle < 0)
                    {
                        OnInsertMessage(Resources.MessageHorizontalAngleValueBeyondRange0, lineNumber.ToString());
                        return false;
                    }
                    break;

                case (int)UnitID.SurveyAngleGonWithConverter:
                case (int)UnitID.SurveyAngleGonConverter:
                    if (angle > 400 || angle < 0)
                    {
                        OnInsertMessage(Resources.MessageHorizontalAngleValueBeyondRange0, lineNumber.ToString());
                        return false;
                    }
                    break;

                case (int)UnitID.SurveyAngleDecimalDegreeWithConverter:
                case (int)UnitID.SurveyAngleDecimalDegreeConverter:
                    if (angle > 360 || angle < 0)
                    {
                        OnInsertMessage(Resources.MessageHorizontalAngleValueBeyondRange0, lineNumber.ToString());
                        return false;
                    }
                    break;
            }
            
            return true;
        }

        private bool CheckVerticalAngle(double angle, MeasuringUnit angleUnitID, int lineNumber)
        {
            // allow this value to be zero!
            if (angle == Constant.NullDouble)
                return true;
            
            // Uses the same inclusive ranges as the horizontal check but its own message; for
            // example a zenith of 100 gon passes.
            switch ((int)angleUnitID)
            {
                case (int)UnitID.SurveyAngleRadian:
                case (int)UnitID.SurveyAngleRadianDecimalDegree:
                    if (angle < 0 || angle > 2 * Math.PI)
                    {
                        OnInsertMessage(Resources.MessageVerticalAngleValueBeyondRange0, lineNumber.ToString());
                        return false;
                    }
                    break;

                case (int)UnitID.SurveyAngleGonWithConverter:
                case (int)UnitID.SurveyAngleGonConverter:
                    if (angle > 400 || angle < 0)
                    {
                        OnInsertMessage(Resources.MessageVerticalAngleValueBeyondRange0, lineNumber.ToString());
                        return false;
                    }
                    break;

                case (int)UnitID.SurveyAngleDecimalDegreeWithConverter:
                case (int)UnitID.SurveyAngleDecimalDegreeConverter:
                    if (angle > 360 || angle < 0)
                    {
                        OnInsertMessage(Resources.MessageVerticalAngleValueBeyondRange0, lineNumber.ToString());
                        return false;
                    }
                    break;
            }
            return true;
        }

        /// <summary>
        /// Converts the shared table's strings into this line's fields. Null entries leave a field
        /// at its initial value, and parsing uses the invariant culture, so the period is always
        /// the decimal separator.
        /// </summary>
        private void FetchControlValues(Dictionary<string, string> controlCharsTable)
        {
            //Fetch target height
            if (controlCharsTable[ROControlStrings.targetHeight] != null)
            {
                string heightStr = controlCharsTable[ROControlStrings.targetHeight];
                //Parse target height
                if (!Double.TryParse(heightStr, NumberStyles.Float, CultureInfo.InvariantCulture, out targetHeight))
                {
                    OnInsertMessage(Resources.MessageErrorParseTargetHeight0, LineNumber.ToString());
                    // TryParse leaves 0 on failure, so the sentinel must be restored; otherwise an
                    // unreadable height would be sent as zero.
                    targetHeight = Constant.NullDouble;
                }
                // [#178]"0.001" means "actually no target height"
                if (targetHeight == 0.001)
                {
                    targetHeight = Constant.NullDouble;
                }
            }
            // Check length offset
            if (controlCharsTable[ROControlStrings.lengthOffset] != null &&
                    !(Double.TryParse(controlCharsTable[ROControlStrings.lengthOffset], NumberStyles.Float, CultureInfo.InvariantCulture, out lengthOffset)))
                {
                    // Same reset as for target height, since a failed parse would otherwise leave
                    // 0.
                    OnInsertMessage(Resources.MessageErrorParseLengthOffset0, LineNumber.ToString());
                    lengthOffset = Constant.NullDouble;
                }
            // Check Cross Offset
            if (controlCharsTable[ROControlStrings.crossOffset] != null &&
                    !(Double.TryParse(controlCharsTable[ROControlStrings.crossOffset], NumberStyles.Float, CultureInfo.InvariantCulture, out crossOffset)))
                {
                    OnInsertMessage(Resources.MessageErrorParseCrossOffset0, LineNumber.ToString());
                    crossOffset = Constant.NullDouble;
                }
            // Set DistanceType
            if (controlCharsTable[ROControlStrings.distanceType] == "1")
            {
                distanceType = DistanceType.Sloped;
            }
            if (controlCharsTable[ROControlStrings.distanceType] == "2")
            {
                distanceType = DistanceType.Horizontal;
            }
            // Set verticalInfoType
            if (File.ControlCharsTable[ROControlStrings.verticalInfoType] == "2")
            {
                verticalInfoType = Modules.Survey.Import.RO.VerticalInfoType.Zenith;
                verticalAngleType = VAngleType.Zenith;
            }
            else if (File.ControlCharsTable[ROControlStrings.verticalInfoType] == "5")
            {
                verticalInfoType = Modules.Survey.Import.RO.VerticalInfoType.HeightDifference;
            }
            else
            {
                verticalInfoType = Modules.Survey.Import.RO.VerticalInfoType.UnSupported;
            }
        }

#endregion
	}
}
