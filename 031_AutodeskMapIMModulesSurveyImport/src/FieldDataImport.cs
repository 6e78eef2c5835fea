namespace Autodesk.Map.IM.Modules.Survey.ImportAPI
{
  using System;

  using API;
  using API.BusinessLayer;
  using API.DataLayer;
  using API.Exceptions;
  using API.Logic;

  using Data;
  using Data.UnitSupport;

  using JetBrains.Annotations;

  using Tools.DataValidation;

  /// <summary>
  /// This class imports data from a previously identified file into the project database.
  /// </summary>
  internal class FieldDataImport
  {
    /// <summary>
    /// The connection
    /// </summary>
    private TBConnection connection;

    /// <summary>
    /// The measurement unit of the current cal project.
    /// </summary>
    private MeasuringUnit unitDocumentLength;

    /// <summary>
    /// The SurveySession object of the last read measurement
    /// </summary>
    private SurveySession surSession;

    /// <summary>
    /// Is the session the first GPS observation?
    /// </summary>
    private bool firstGPSSession = true;

    /// <summary>
    /// Initializes a new instance of the <see cref="FieldDataImport" /> class.
    /// </summary>
    /// <param name="connection">Database connection.</param>
    internal FieldDataImport([NotNull] TBConnection connection)
    {
      // Fail early, because every later insert uses this connection and the project length unit
      // read from it.
      if (connection == null)
      {
        throw new ArgumentNullException("connection");
      }

      this.connection = connection;
      // The project length unit is read once per instance. All lengths given in instrument units
      // are converted to it.
      this.unitDocumentLength = connection.GetUnit(MeasuringUnitType.Length);
    }

    /// <summary>
    /// Inserts the station.
    /// </summary>
    /// <param name="identifier">The identifier.</param>
    /// <param name="fieldCode">The code of the field survey player</param>
    /// <param name="instrumentHeight">The instrument height.</param>
    /// <param name="temperature">The temperature</param>
    /// <param name="pressure">The pressure</param>
    /// <param name="centeringError">The centeringError.</param>
    /// <param name="fidFile">The FK to the file entry.</param>
    /// <param name="instrument">The instrument to get Infos like Centering Error.</param>
    /// <param name="fidOperator">The FK to the operator.</param>
    /// <param name="fidProject">The FK to the cal project.</param>
    /// <returns>The ID of the station.</returns>
    internal long InsertStation([NotNull] string identifier, [NotNull] string fieldCode, double instrumentHeight, double temperature, double pressure, double centeringError, long fidFile, [NotNull] SurveyInstrument instrument, long fidOperator, long fidProject)
    {
      if (instrument == null)
      {
        throw new ArgumentNullException("instrument", ImportAPI.Properties.Resources.InstrumentRequired);
      }

      // Constant.NullLong (long.MinValue) marks an unset FID. The project is needed both for the
      // session sequence number and for the session's project key.
      if (fidProject == Constant.NullLong)
      {
        throw new ArgumentException(ImportAPI.Properties.Resources.InvalidProjectID);
      }

      if (instrument == null)
      {
        throw new ArgumentException(ImportAPI.Properties.Resources.InstrumentIsNull);
      }

      if (fidOperator == Constant.NullLong)
      {
        throw new ArgumentException(ImportAPI.Properties.Resources.InvalidOperatorID);
      }

      // Determine if a need exists to import the point
      bool importPoint = true;
      SurveySessionType sessionType;
      long pointFID = Constant.NullLong;

      // The instrument type decides the session type and whether a station point is stored. PC and
      // GPS mobile sessions get no field point, so an empty identifier is accepted for them. Both
      // tachymeter kinds require one. For example, the parameterless InsertStation on the plug-in
      // passes an empty identifier: that works for GPS and throws for a tachymeter.
      switch (instrument.Type)
      {
        case SurveyInstrumentType.PC:
          sessionType = SurveySessionType.IndividualPoint;
          importPoint = false;
          break;
        case SurveyInstrumentType.GPSMobileDevice:
          sessionType = SurveySessionType.GPS;
          importPoint = false;
          break;
        case SurveyInstrumentType.TachymeterNextGen:
          sessionType = SurveySessionType.TachymeterNextGen;
          importPoint = true;
          if (string.IsNullOrEmpty(identifier))
          {
            // No session exists yet, so -1 is reported as the session number in the message.
            throw new ImportMeasurementException(-1L, identifier, ImportAPI.Properties.Resources.IdentifierHasNoValue);
          }

          break;
        case SurveyInstrumentType.Tachymeter:
          sessionType = SurveySessionType.Tachymeter;
          importPoint = true;
          if (string.IsNullOrEmpty(identifier))
          {
            throw new ImportMeasurementException(-1L, identifier, ImportAPI.Properties.Resources.IdentifierHasNoValue);
          }

          break;
        default:
          throw new UnexpectedException(ImportAPI.Properties.Resources.UnSupportedInstrumentType);
      }

      // Create the fieldpoint.
      if (importPoint)
      {
        SurveyFieldPoint fieldPoint = SurveyFieldPoint.Create(this.connection);
        fieldPoint.FieldCode = fieldCode;
        fieldPoint.Identifier = identifier;

        // Set values for tachymeter
        if (instrument.Type == SurveyInstrumentType.Tachymeter)
        {
          // Only plain Tachymeter stations are marked as traverse origin with new planimetric and
          // altimetric points. TachymeterNextGen points keep whatever SurveyFieldPoint.Create
          // sets.
          fieldPoint.Type = SurveyPointType.TpOrigin;
          fieldPoint.PlaniType = PointCalcType.NewPoint;
          fieldPoint.AltiType = PointCalcType.NewPoint;
        }

        // The point must be saved first so that its FID can be linked to the session below.
        fieldPoint.Save();
        pointFID = fieldPoint.FID;
      }

      // Create the session.
      SurveySession session = SurveySession.Create(
        this.connection,
        importPoint,
        sessionType);

      // Set defaults for all fields.
      session.InstrumentHeight = SurveyConvert.FromUnitToUnit(instrumentHeight, instrument.DistanceUnit, this.unitDocumentLength);
      // Temperature and pressure are stored as passed, without unit conversion. The plug-in
      // reports the project units for both through ImportTemperatureUnit and ImportPressureUnit.
      session.Temperature = temperature;
      session.Pressure = pressure;

      // A centering error from the file is converted from instrument units. When it is absent
      // (NullDouble), the instrument's own value is used as it is, without conversion.
      if (centeringError != Constant.NullDouble)
      {
        session.CenteringError = SurveyConvert.FromUnitToUnit(centeringError, instrument.DistanceUnit, this.unitDocumentLength);
      }
      else
      {
        session.CenteringError = instrument.CenteringError;
      }

      // Each new session takes the next sequence number of its calculation project.
      session.Ordering = SurveyCalculationProject.NextSessionSeq(this.connection, fidProject);

      // Only tachymeter stations created a field point. For the other session types FieldPointFID
      // is left unset.
      if (pointFID != Constant.NullLong)
      {
        session.FieldPointFID = pointFID;
      }

      session.FileFID = fidFile;
      session.InstrumentFID = instrument.FID;
      session.OperatorFID = fidOperator;
      session.ProjectFID = fidProject;

      if (sessionType == SurveySessionType.GPS)
      {
        // This flag lives as long as this instance, and the plug-in's Reset does not clear it.
        // Only the first GPS session created through this object keeps the default rotation and
        // scale settings. Every later GPS session has both switched to ManualOff.
        if (this.firstGPSSession)
        {
          // first session - do nothing
          this.firstGPSSession = false;
        }
        else
        {
          // set correction based on previous station to Off
          session.UseRot1 = SurveyTransCalcPara.ManualOff;
          session.UseScaleE = SurveyTransCalcPara.ManualOff;
        }
      }

      // Validate the input.
      if (!session.IsValid)
      {
        // The session's Error text is appended so the message names what failed validation.
        throw new ImportInvalidDataException(ImportAPI.Properties.Resources.ExceptionTextInvalidSessionData + session.Error);
      }

      session.Save();
      // Cached so that the measurements following this station can reuse the session without
      // reloading it.
      this.surSession = session;
      // Plug-ins pass this FID back as fidStation or fidSession.
      return session.FID;
    }

    /// <summary>
    /// Inserts the measurement.
    /// </summary>
    /// <param name="type">The type.</param>
    /// <param name="fidStation">The ID of the station.</param>
    /// <param name="identifier">The identifier.</param>
    /// <param name="fieldCode">The code of the field survey player</param>
    /// <param name="pointType">Type of the point.</param>
    /// <param name="targetHeight">Height of the target.</param>
    /// <param name="lengthOffset">The length offset.</param>
    /// <param name="crossOffset">The cross offset.</param>
    /// <param name="distanceMeasured">The distance measured.</param>
    /// <param name="distanceType">The distance Type.</param>
    /// <param name="hzAngleMeasured">The HZ angle measured.</param>
    /// <param name="vAngleMeasured">The v angle measured.</param>
    /// <param name="vAngleType">The vAngleType.</param>
    /// <param name="heightDifferenceMeasured">The height difference measured.</param>
    /// <param name="ordering">The ordering.</param>
    /// <exception cref="ImportMeasurementException">
    /// Will be thrown if any errors happens at the measurement creation process.
    /// </exception>
    internal void InsertMeasurement(MeasureType type, long fidStation, [NotNull] string identifier, [NotNull] string fieldCode, PointType pointType, double targetHeight, double lengthOffset, double crossOffset, double distanceMeasured, DistanceType distanceType, double hzAngleMeasured, double vAngleMeasured, VAngleType vAngleType, double heightDifferenceMeasured, long ordering)
    {
      // Negative FIDs are rejected. Constant.NullLong is negative, so an unset station FID also
      // ends here.
      if (fidStation < 0)
      {
        throw new ImportMeasurementException(fidStation, identifier, ImportAPI.Properties.Resources.InvalidSessionID);
      }

      if (string.IsNullOrEmpty(identifier))
      {
        throw new ImportMeasurementException(fidStation, identifier, ImportAPI.Properties.Resources.IdentifierHasNoValue);
      }

      // Enum.IsDefined catches integers cast to the enum that match no declared member, such as a
      // code parsed from the file.
      if (!Enum.IsDefined(typeof(MeasureType), type))
      {
        throw new ImportMeasurementException(fidStation, identifier, ImportAPI.Properties.Resources.EnumValueNotDefined, "MeasureType");
      }

      // Add new surveyPointType by importing additional surveyPointType arguments
      if (!Enum.IsDefined(typeof(PointType), pointType))
      {
        throw new ImportMeasurementException(fidStation, identifier, ImportAPI.Properties.Resources.EnumValueNotDefined, "PointType");
      }

      // Add new surveyDistanceType by importing additional surveyPointType arguments
      if (!Enum.IsDefined(typeof(DistanceType), distanceType))
      {
        throw new ImportMeasurementException(fidStation, identifier, ImportAPI.Properties.Resources.EnumValueNotDefined, "DistanceType");
      }

      // Add new vazimutType by importing additional surveyPointType arguments
      if (!Enum.IsDefined(typeof(VAngleType), vAngleType))
      {
        throw new ImportMeasurementException(fidStation, identifier, ImportAPI.Properties.Resources.EnumValueNotDefined, "VAngleType");
      }

      // The session is reloaded only when the FID differs from the cached one. Alternating between
      // two stations therefore reloads on every switch.
      if (this.surSession == null || fidStation != this.surSession.FID)
      {
        this.surSession = new SurveySession(this.connection, fidStation);
      }

      SurveySessionType sessionType = this.surSession.Type;

      // Only Tachymeter sessions take polar measurements. Any other session type, including
      // TachymeterNextGen, reaches the ImportMeasurementSessionTypeException at the end.
      if (sessionType == SurveySessionType.Tachymeter)
      {
        SurveyTachymeterMeasure sessionTMeasureObject = SurveyTachymeterMeasure.Create(
          this.connection,
          this.surSession);

        //// Create the field point and lock it to the sessionTMeasureObject.
        SurveyFieldPoint fieldPoint = sessionTMeasureObject.FieldPoint;
        // PointType and SurveyPointType are matched by their numeric value, so both enums must
        // keep the same numbers.
        fieldPoint.Type = (SurveyPointType)(long)pointType;
        fieldPoint.Identifier = identifier;
        fieldPoint.FieldCode = fieldCode;

        // Set the values for the Measure object.
        SurveyMeasure measure = sessionTMeasureObject.Measure;
        measure.SessionFID = fidStation;
        measure.SubType = type;
        // Target height and both offsets are converted from instrument units to the project length
        // unit. Distance, angles and height difference are stored as passed.
        measure.TargetHeight = SurveyConvert.FromUnitToUnit(
          targetHeight,
          this.surSession.Instrument.DistanceUnit,
          this.unitDocumentLength);
        measure.LengthOffset = SurveyConvert.FromUnitToUnit(
          lengthOffset,
          this.surSession.Instrument.DistanceUnit,
          this.unitDocumentLength);
        measure.CrossOffset = SurveyConvert.FromUnitToUnit(
          crossOffset,
          this.surSession.Instrument.DistanceUnit,
          this.unitDocumentLength);
        measure.Line2Previous = false;
        measure.Ordering = ordering;

        // Set the Fieldpoint does not need to be set, because the FP is locked.
        measure.FieldPointFID = fieldPoint.FID;

        // Set the values for the DistanceElement
        SurveyMeasureElement distanceElement = sessionTMeasureObject.DistanceElement;
        // A distance needs both a value and a type. If either is missing, the element is made
        // inactive instead of the measurement failing.
        if (distanceMeasured != Constant.NullDouble && distanceType != DistanceType.Null)
        {
          distanceElement.Type = distanceType;
          distanceElement.ObservationMeas = distanceMeasured;
          distanceElement.Active = true;
        }
        else
        {
          distanceElement.Active = false;
        }

        // Set the values for the HzAngleElement
        SurveyMeasureElement hzAngleElement = sessionTMeasureObject.HzAngleElement;
        // The horizontal angle is mandatory. Without it the whole measurement is rejected before
        // anything is saved.
        if (hzAngleMeasured != Constant.NullDouble)
        {
          hzAngleElement.ObservationMeas = hzAngleMeasured;
          hzAngleElement.Active = true;
        }
        else
        {
          throw new ImportMeasurementException(fidStation, identifier, ImportAPI.Properties.Resources.MissingMandatoryHorizontalTachymeterAngle);
        }

        // Set the values for the VAngleElement
        SurveyMeasureElement vAngleElement = sessionTMeasureObject.VAngleElement;
        // Like the distance, a vertical angle needs both a value and a type to become active.
        if (vAngleMeasured != Constant.NullDouble && vAngleType != VAngleType.Null)
        {
          vAngleElement.Type = vAngleType;
          vAngleElement.ObservationMeas = vAngleMeasured;
          vAngleElement.Active = true;
        }
        else
        {
          vAngleElement.Active = false;
        }

        // Set the values for the HeightDifferenceElement
        SurveyMeasureElement heightDifferenceElement = sessionTMeasureObject.HeightDifferenceElement;
        if (heightDifferenceMeasured != Constant.NullDouble)
        {
          heightDifferenceElement.ObservationMeas = heightDifferenceMeasured;
          heightDifferenceElement.Active = true;
        }
        else
        {
          heightDifferenceElement.Active = false;
        }

        // Generate the standard deviation.
        sessionTMeasureObject.Correct();
        sessionTMeasureObject.CalculateDistanceStandardDeviation();

        // Validate the input.
        if (!sessionTMeasureObject.IsValid)
        {
          // Validation runs after Correct and the standard deviation, so it sees the computed
          // values.
          throw new ImportInvalidDataException(ImportAPI.Properties.Resources.ExceptionTextInvalidMeasureData + sessionTMeasureObject.Error);
        }

        sessionTMeasureObject.Save();
        return;
      }

      throw new ImportMeasurementSessionTypeException(fidStation, identifier);
    }

    /// <summary>
    /// Inserts the coordinate.
    /// </summary>
    /// <param name="fidSession">The ID of the session.</param>
    /// <param name="identifier">The identifier.</param>
    /// <param name="fieldCode">The code of the field survey player</param>
    /// <param name="pointType">Type of the point.</param>
    /// <param name="east">The east measured.</param>
    /// <param name="north">The north measured.</param>
    /// <param name="height">The height measured.</param>
    /// <param name="ordering">The ordering.</param>
    internal void InsertCoordinate(long fidSession, [NotNull] string identifier, [NotNull] string fieldCode, PointType pointType, double east, double north, double height, long ordering)
    {
      if (fidSession < 0)
      {
        throw new ImportCoordinateException(fidSession, identifier, ImportAPI.Properties.Resources.InvalidSessionID);
      }

      if (string.IsNullOrEmpty(identifier))
      {
        throw new ImportCoordinateException(fidSession, identifier, ImportAPI.Properties.Resources.IdentifierHasNoValue);
      }

      // East and north are mandatory. Height is optional.
      if (east == Constant.NullDouble || north == Constant.NullDouble)
      {
        throw new ImportCoordinateException(fidSession, identifier, ImportAPI.Properties.Resources.CoordinatesNeedValue);
      }

      // Add new surveyPointType by importing additional surveyPointType arguments
      if (!Enum.IsDefined(typeof(PointType), pointType))
      {
        // This check reports through ImportMeasurementException, not ImportCoordinateException.
        throw new ImportMeasurementException(fidSession, identifier, ImportAPI.Properties.Resources.EnumValueNotDefined, "PointType");
      }

      if (this.surSession == null || fidSession != this.surSession.FID)
      {
        this.surSession = new SurveySession(this.connection, fidSession);
      }

      SurveySessionType sessionType = this.surSession.Type;

      // Only GPS sessions accept coordinates. Any other session type reaches the
      // ImportCoordinateSessionTypeException at the end.
      if (sessionType == SurveySessionType.GPS)
      {
        SurveyGPSMeasure gpsObservationObject = SurveyGPSMeasure.Create(
          this.connection,
          this.surSession);

        gpsObservationObject.FieldPoint.Identifier = identifier;
        // PointType is mapped to SurveyPointType by numeric value, as for tachymeter measurements.
        gpsObservationObject.FieldPoint.Type = (SurveyPointType)(long)pointType;
        gpsObservationObject.FieldPoint.FieldCode = fieldCode;
        gpsObservationObject.OrderNumber = ordering;

        // Set the eastMeasured, will be used the same eastElement for all the Correction Levels
        gpsObservationObject.EastMeasured = east;
        gpsObservationObject.EastElementActive = true;
        // Standard deviations come from the session's instrument, not from the file. Position
        // deviation is used for both east and north.
        gpsObservationObject.EastStandardDeviation = gpsObservationObject.Session.Instrument.StdPosition;

        // Set the northMeasured, will be used the same northElement for all the Correction Levels
        gpsObservationObject.NorthMeasured = north;
        gpsObservationObject.NorthElementActive = true;
        gpsObservationObject.NorthStandardDeviation = gpsObservationObject.Session.Instrument.StdPosition;

        // Without a height, the height element is not set or activated.
        if (height != Constant.NullDouble)
        {
          // Set the heightMeasured, will be used the same heightElement for all the Correction Levels
          gpsObservationObject.HeightMeasured = height;
          gpsObservationObject.HeightElementActive = true;
          gpsObservationObject.HeightStandardDeviation = gpsObservationObject.Session.Instrument.StdHeight;
        }

        // Validate the input.
        if (!gpsObservationObject.IsValid)
        {
          throw new ImportInvalidDataException(ImportAPI.Properties.Resources.ExceptionTextInvalidMeasureData + gpsObservationObject.Error);
        }

        gpsObservationObject.Save();
        return;
      }

      throw new ImportCoordinateSessionTypeException(fidSession, identifier);
    }

    /// <summary>
    /// Insert control distance measurement into DB
    /// </summary>
    /// <param name="fromIdentifier">Identifier of from point</param>
    /// <param name="fromFieldCode">FieldCode of from point</param>
    /// <param name="toIdentifier">Identifier of to point</param>
    /// <param name="toFieldCode">FieldCode of to point</param>
    /// <param name="distanceMeasured">The distance measurement in meter</param>
    /// <param name="fidFile">FID of import file.</param>
    /// <param name="fidOperator">FID of operater</param>
    /// <param name="fidProject">FID of calculation project</param>
    /// <param name="instrument">Instrument of calculation</param>
    internal void InsertControlDistance([NotNull] string fromIdentifier, [CanBeNull] string fromFieldCode, [NotNull] string toIdentifier, [CanBeNull] string toFieldCode, double distanceMeasured, long fidFile, long fidOperator, long fidProject, [NotNull] SurveyInstrument instrument)
    {
      // Both identifiers are required. Field codes may be null.
      if (string.IsNullOrEmpty(fromIdentifier) || string.IsNullOrEmpty(toIdentifier))
      {
        throw new ImportControlDistanceException(fromIdentifier, toIdentifier, ImportAPI.Properties.Resources.IdentifierHasNoValue);
      }

      if (distanceMeasured == Constant.NullDouble)
      {
        throw new ImportControlDistanceException(fromIdentifier, toIdentifier, ImportAPI.Properties.Resources.ControlDistanceNeedValue);
      }

      if (fidProject == Constant.NullLong)
      {
        throw new ArgumentException(ImportAPI.Properties.Resources.InvalidProjectID);
      }

      if (fidOperator == Constant.NullLong)
      {
        throw new ArgumentException(ImportAPI.Properties.Resources.InvalidOperatorID);
      }

      if (instrument == null)
      {
        throw new ArgumentNullException("instrument");
      }

      // create control distance object
      SurveyControlDistance controlDistance = SurveyControlDistance.Create(this.connection);
      controlDistance.FromIdentifier = fromIdentifier;
      controlDistance.FromFieldCode = fromFieldCode;
      controlDistance.ToIdentifier = toIdentifier;
      controlDistance.ToFieldCode = toFieldCode;
      // The distance is converted from the instrument's distance unit to the project length unit.
      controlDistance.ObservationMeas = Conversion.FromUnitToUnit(distanceMeasured, instrument.DistanceUnit, this.unitDocumentLength);
      // A control distance is tied to project, operator and file, not to a session.
      controlDistance.ProjectFID = fidProject;
      controlDistance.OperatorFID = fidOperator;
      controlDistance.FileFID = fidFile;

      // Validate the input.
      if (!controlDistance.IsValid)
      {
        throw new ImportInvalidDataException(ImportAPI.Properties.Resources.ExceptionTextInvalidMeasureData + controlDistance.Error);
      }

      controlDistance.Save();
    }

    /// <summary>
    /// Creates the file entry.
    /// </summary>
    /// <param name="file">The file.</param>
    /// <param name="fieldDate">The field date.</param>
    /// <param name="remarks">The remarks.</param>
    /// <returns>The new inserted FID.</returns>
    internal long CreateFileEntry([NotNull] string file, DateTime fieldDate, [CanBeNull] string remarks)
    {
      // Only the file's name without path
      int start = file.LastIndexOf("\\");
      // Only backslashes are searched. With none, LastIndexOf gives -1 and Substring(0) keeps the
      // whole string. For example, "C:\data\job.txt" becomes "job.txt", and "job.txt" stays
      // unchanged.
      string fName = file.Substring(start + 1);

      // Create the file.
      SurveyFile fileObject = SurveyFile.Create(this.connection);
      fileObject.FileName = fName;
      fileObject.FieldDate = fieldDate;
      fileObject.Remark = remarks;
      fileObject.Save();

      // Every station and control distance of this import refers to this FID.
      return fileObject.FID;
    }
  }
}
