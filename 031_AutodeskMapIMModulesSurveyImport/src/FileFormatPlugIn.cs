namespace Autodesk.Map.IM.Modules.Survey.ImportAPI
{
  using System;
  using System.Collections.Generic;
  using System.IO;
  using System.Text;

  using API;
  using API.BusinessLayer;
  using API.DataLayer;

  using Data;
  using Data.UnitSupport;
  using Data.Util;

  using JetBrains.Annotations;

  /// <summary>
  /// The Base class for all import plug-ins. This abstract class provides all necessary
  /// methods and variables for a efficient import.
  /// </summary>
  public abstract class FileFormatPlugIn : IDisposable
  {
    /// <summary>
    /// The error messages occurred while import.
    /// </summary>
    private readonly List<string> errorMessages = new List<string>();

    /// <summary>
    /// Connection to the database.
    /// </summary>
    private TBConnection connection;

    /// <summary>
    /// FID of the current CalcProject
    /// </summary>
    private long currentCalcProjectID = Constant.NullLong;

    /// <summary>
    /// FID of the current File entry.
    /// </summary>
    private long currentFileID = Constant.NullLong;

    /// <summary>
    /// FID of the current operator.
    /// </summary>
    private long currentOperatorID = Constant.NullLong;

    /// <summary>
    /// Manages the data access of field data.
    /// </summary>
    private FieldDataImport fieldDataImport;

    /// <summary>
    /// The string stream of the file.
    /// </summary>
    private StreamReader file;

    /// <summary>
    /// The progress bar for periodical updates.
    /// </summary>
    private IStatusDisplay progressForm;

    #region Private data

    /// <summary>
    /// Properties of the current instrument.
    /// </summary>
    private SurveyInstrument currentInstrument;

    /// <summary>
    /// Counter for the station lines read from the import file.
    /// </summary>
    private long stationCounter;

    /// <summary>
    /// Counter for the measurement lines read from the import file.
    /// </summary>
    private long measureCounter;

    /// <summary>
    /// Counter for the coordinate measurement lines read from the import file.
    /// </summary>
    private long coordMeasureCounter;

    /// <summary>
    /// Counter for lines already processed.
    /// </summary>
    private int lineCounter;

    /// <summary>
    /// Counter for control distance measurements.
    /// </summary>
    private long controlDistanceCounter;

    #endregion

    /// <value>
    /// The name of the plugin format.
    /// </value>
    public abstract string FormatName { get; }

    /// <value>
    /// The plug-in's author.
    /// </value>
    public abstract string Author { get; }

    /// <summary>
    /// This method is executed by Civil Survey Manager and performs the
    /// import. A format plug-in must have exactly one method with this
    /// name and signature.
    /// </summary>
    /// <returns>
    /// Error message or warning messages will be returned.
    /// Returns empty string if no warnings or error messages occurred.
    /// </returns>
    public abstract string StartImport();

    /// <summary>
    /// Initializes a new instance of the <see cref="FileFormatPlugIn" /> class.
    /// </summary>
    /// <param name="connection">The database connection</param>
    protected FileFormatPlugIn([NotNull] TBConnection connection)
    {
      if (connection == null)
      {
        throw new ArgumentNullException("connection");
      }

      this.connection = connection;
      // One FieldDataImport per plug-in instance. Its cached session and first-GPS flag carry over
      // between ImportFile calls on the same plug-in.
      this.fieldDataImport = new FieldDataImport(this.connection);
    }

    /// <summary>
    /// protected constants for user. Can be used if a double/int/long is not specified
    /// </summary>
    protected double NullDouble = Constant.NullDouble;

    /// <summary>
    /// protected constants for user. Can be used if a double/int/long is not specified
    /// </summary>
    protected int NullInt = Constant.NullInt;

    /// <summary>
    /// protected constants for user. Can be used if a double/int/long is not specified
    /// </summary>
    protected long NullLong = Constant.NullLong;

    /// <summary>
    /// Destructor.
    /// </summary>
    ~FileFormatPlugIn()
    {
      this.Dispose();
    }

    /// <summary>
    /// Release any used resources.
    /// </summary>
    public void Dispose()
    {
      // After closing, the field is cleared, so a second Dispose, or the close in ImportFile, does
      // nothing.
      if (this.file != null)
      {
        this.file.Close();
        this.file = null;
      }
    }

    /// <value>
    /// Indicating if a stop has been requested.
    /// </value>
    protected bool ImportStopRequired
    {
      // progressForm is set only by ImportFile, so this property can be read only once an import
      // has started.
      get
      {
        // Use the cancelable function of the status bar progress form.
        return this.progressForm.CancelRequested;
      }
    }

    /// <value>
    /// Accumulated error messages.
    /// </value>
    /// <returns>Error messages.</returns>
    private string errorMessagesText
    {
      get
      {
        // Returns null, not an empty string, when no messages were collected. Each message is
        // followed by a newline.
        if (this.errorMessages.Count > 0)
        {
          StringBuilder builder = new StringBuilder();
          foreach (string errorMessage in this.errorMessages)
          {
            builder.Append(errorMessage).Append(Environment.NewLine);
          }

          return builder.ToString();
        }

        return null;
      }
    }

    /// <value>
    /// The current line in the import file.
    /// </value>
    public int CurrentLine
    {
      get
      {
        // Counts every ReadLine call that reached the file, including the one that returns null at
        // end of file. Reading a 3-line file to the end gives 4.
        return this.lineCounter;
      }
    }

    /// <value>
    /// Gets the measurement unit of the import file.
    /// </value>
    public MeasuringUnit ImportMeasureUnit
    {
      get
      {
        // Without an instrument the project length unit is reported, meaning values need no
        // conversion.
        if (this.currentInstrument != null)
        {
          return this.currentInstrument.DistanceUnit;
        }

        return this.connection.GetUnit(MeasuringUnitType.Length);
      }
    }

    /// <value>
    /// Gets the measurement unit of the import file.
    /// </value>
    public MeasuringUnit ImportAngleUnit
    {
      get
      {
        // Only plain Tachymeter instruments supply their own angle unit. All other types,
        // TachymeterNextGen included, report the project angle unit.
        if (this.currentInstrument != null && this.currentInstrument.Type == SurveyInstrumentType.Tachymeter)
        {
          return this.currentInstrument.AngleUnit;
        }

        return this.connection.GetUnit(MeasuringUnitType.Angle);
      }
    }

    /// <value>
    /// Gets the measurement unit of the import file.
    /// </value>
    public MeasuringUnit ImportTemperatureUnit
    {
      get
      {
        // Always the project unit, matching InsertStation, which stores temperature and pressure
        // without conversion.
        return this.connection.GetUnit(MeasuringUnitType.Temperature);
      }
    }

    /// <value>
    /// Gets the measurement unit of the import file.
    /// </value>
    public MeasuringUnit ImportPressureUnit
    {
      get
      {
        return this.connection.GetUnit(MeasuringUnitType.Pressure);
      }
    }

    /// <value>
    /// Gets the selected instrument type.
    /// </value>
    public InstrumentType SelectedInstrumentType
    {
      get
      {
        if (this.currentInstrument != null)
        {
          // The survey API's instrument kinds and InstrumentType are matched by their numeric value.
          return (InstrumentType)(long)this.currentInstrument.Type;
        }

        // Before an instrument is set, long.MinValue is cast to the enum, which is not one of its
        // declared values.
        return (InstrumentType)NullLong;
      }
    }

    /// <value>
    /// Gets count of error messages
    /// </value>
    public int CountErrorMessage
    {
      get
      {
        return this.errorMessages.Count;
      }
    }

    /// <summary>
    /// Imports the survey field data from a import file with a defined format into the database.
    /// </summary>
    /// <param name="fileInfo">The file info with the path to the source file.</param>
    /// <param name="metadata">The meta data of file and measured data which are not in the import file.</param>
    /// <param name="progressForm">The progress form.</param>
    /// <returns>
    /// Error or warning messages are return. Return empty string if no errors or warnings occurred..
    /// </returns>
    public string ImportFile([NotNull] FileInfo fileInfo, [NotNull] ImportMetadata metadata, [NotNull] IStatusDisplay progressForm)
    {
      string message;
      this.ImportFile(fileInfo, metadata, progressForm, out message);
      return message;
    }

    /// <summary>
    /// Imports the survey field data from a import file with a defined format into the database.
    /// </summary>
    /// <param name="fileInfo">The file info with the path to the source file.</param>
    /// <param name="metadata">The meta data of file and measured data which are not in the import file.</param>
    /// <param name="progressForm">The progress form.</param>
    /// <param name="message">Error or warning messages are return. Return empty string if no errors or warnings occurred.</param>
    /// <returns>
    /// Returns a value indicating that the operation succeed or not without warnings or error.
    /// </returns>
    public bool ImportFile([NotNull] FileInfo fileInfo, [NotNull] ImportMetadata metadata, [NotNull] IStatusDisplay progressForm, out string message)
    {
      if (fileInfo == null)
      {
        throw new ArgumentNullException("fileInfo");
      }

      if (metadata == null)
      {
        throw new ArgumentNullException("metadata");
      }

      if (progressForm == null)
      {
        throw new ArgumentNullException("progressForm");
      }

      // All arguments and the instrument are checked before any state changes or the file is
      // opened.
      if (metadata.CalculationProjectID == Constant.NullLong)
      {
        throw new ArgumentException(ImportAPI.Properties.Resources.InvalidProjectID);
      }

      if (metadata.Instrument == null)
      {
        throw new ArgumentException(ImportAPI.Properties.Resources.InstrumentIsNull);
      }

      if (metadata.OperatorID == Constant.NullLong)
      {
        throw new ArgumentException(ImportAPI.Properties.Resources.InvalidOperatorID);
      }

      bool importSuccessfullyDone = true;

      if (!metadata.Instrument.IsValid)
      {
        throw new ImportException(ImportAPI.Properties.Resources.ExceptionMsgTheInstrumentSettingsAreInvalid + metadata.Instrument.Error);
      }

      // Set the finals
      this.Reset();
      // Reset first clears the counters, line count and messages of a previous run. The remaining
      // fields are then overwritten for this file.
      this.progressForm = progressForm;
      this.currentCalcProjectID = metadata.CalculationProjectID;
      this.currentInstrument = metadata.Instrument;
      this.currentOperatorID = metadata.OperatorID;

      try
      {
        // update the status
        this.progressForm.Status = string.Format(ImportAPI.Properties.Resources.ProcessingFile, fileInfo.Name);

        // open the file
        // replace the file string and passed it to file object
        this.file = new StreamReader(fileInfo.OpenRead());

        // Create the file entry for this import
        this.currentFileID = this.fieldDataImport.CreateFileEntry(fileInfo.Name, metadata.FieldDate, metadata.Remark);

        // Start the import of the file.
        message = this.StartImport();

        // Return values, if no errormessages..
        if (string.IsNullOrEmpty(message))
        {
          // The count summary replaces only an empty message. A plug-in that returns its own text
          // suppresses it. The text counts lines read, sessions, measurements and coordinates.
          message = string.Format(ImportAPI.Properties.Resources.TotalLineReadAndImportedSessionMeasureCoordinateNumber, this.lineCounter, this.stationCounter, this.measureCounter, this.coordMeasureCounter);
        }

        // Add errormessages to the import message...
        if (this.errorMessages.Count > 0)
        {
          // Any collected warning makes the result false, even though the records were already
          // inserted.
          message = message + Environment.NewLine + ImportAPI.Properties.Resources.WarningsOccurred +
            Environment.NewLine + this.errorMessagesText;
          importSuccessfullyDone = false;
        }
      }
      finally
      {
        // close the file
        if (this.file != null)
        {
          // Runs whether StartImport returns or throws, so the reader never outlives the call.
          this.file.Close();
          this.file = null;
        }
      }

      return importSuccessfullyDone;
    }

    /// <summary>
    /// Read a line from import file
    /// </summary>
    /// <returns>A string withe trimmed line text</returns>
    public string ReadLine()
    {
      // A cancel looks like end of file to the plug-in: null is returned without reading, and the
      // line counter is not advanced.
      if (this.ImportStopRequired)
      {
        return null;
      }

      string textLine = this.file.ReadLine();

      if (textLine != null)
      {
        // Progress advances by characters, not bytes, plus one newline. A 10-character line adds
        // 12 when the newline is "\r\n".
        this.progressForm.Value += textLine.Length + Environment.NewLine.Length;
      }

      this.lineCounter++;
      return textLine;
    }

    /// <summary>
    /// Adds an error message to internal list to be indicated to the user as
    /// a warning. These messages are concatenated to
    /// the return message from <see cref="StartImport" />.
    /// </summary>
    /// <param name="message">Error message to add</param>
    public void AddErrorMessage([NotNull] string message)
    {
      // Null or empty messages are ignored, so they neither add blank lines nor make the import
      // report warnings.
      if (!string.IsNullOrEmpty(message))
      {
        this.errorMessages.Add(message);
      }
    }

    /// <summary>
    /// Throws an import error for a particular line of the file.
    /// An error will cause the import to abort.
    /// </summary>
    public void ThrowImportException()
    {
      // The message is built from all warnings collected so far. With none, null is formatted into
      // the text.
      throw new ImportException(this.errorMessagesText);
    }

    /// <summary>
    /// Insert a station into DB
    /// </summary>
    /// <param name="identifier">The station identifier</param>
    /// <param name="fieldCode">The field code of the measurement</param>
    /// <param name="instrumentHeight">Height of instrument</param>
    /// <param name="temperature">temperature</param>
    /// <param name="pressure">pressure</param>
    /// <param name="centeringError">The centering error of station.</param>
    /// <returns>FID of inserted station</returns>
    public long InsertStation([NotNull] string identifier, [NotNull] string fieldCode, double instrumentHeight, double temperature, double pressure, double centeringError)
    {
      // Insert new station and count inserted station
      this.stationCounter++;
      // The counter is raised before the call, so a station whose insert throws is still counted.
      return this.fieldDataImport.InsertStation(identifier, fieldCode, instrumentHeight, temperature, pressure, centeringError, this.currentFileID, this.currentInstrument, this.currentOperatorID, this.currentCalcProjectID);
    }

    /// <summary>
    /// Insert a station into DB
    /// </summary>
    /// <returns>FID of inserted station</returns>
    public long InsertStation()
    {
      // An empty identifier is accepted only for PC and GPS mobile instruments. Tachymeter types
      // throw.
      return this.InsertStation(string.Empty, string.Empty, this.NullDouble, this.NullDouble, this.NullDouble, this.NullDouble);
    }

    /// <summary>
    /// Insert Measurement to DB
    /// </summary>
    /// <param name="type">Type of the measurement</param>
    /// <param name="fidStation">FID of station</param>
    /// <param name="identifier">Identifier of observed point</param>
    /// <param name="fieldCode">The field code of the measurement</param>
    /// <param name="pointType">Type of observed point: Surveypoint or Toelence point</param>
    /// <param name="targetHeight">height of target</param>
    /// <param name="lengthOffset">length offset</param>
    /// <param name="crossOffset">cross offset</param>
    /// <param name="distanceMeasured">measured slope distance</param>
    /// <param name="distanceType">distance type</param>
    /// <param name="hzAngleMeasured">Hz angle</param>
    /// <param name="vAngleMeasured">vertical angle</param>
    /// <param name="vAngleType">type of vertical angle</param>
    /// <param name="heightDifference">Height difference between base and target</param>
    public void InsertMeasurement(MeasureType type, long fidStation, [NotNull] string identifier, [NotNull] string fieldCode, PointType pointType, double targetHeight, double lengthOffset, double crossOffset, double distanceMeasured, DistanceType distanceType, double hzAngleMeasured, double vAngleMeasured, VAngleType vAngleType, double heightDifference)
    {
      // Insert new survey and count inserted survey
      this.measureCounter++;
      // Ordering is the running total of measurements, coordinates and control distances,
      // including this one, so all three share one sequence. After 2 measurements and 1
      // coordinate, the next measurement gets 4.
      this.fieldDataImport.InsertMeasurement(type, fidStation, identifier, fieldCode, pointType, targetHeight, lengthOffset, crossOffset, distanceMeasured, distanceType, hzAngleMeasured, vAngleMeasured, vAngleType, heightDifference, this.measureCounter + this.coordMeasureCounter + this.controlDistanceCounter);
    }

    /// <summary>
    /// Insert Measurement to DB
    /// </summary>
    /// <param name="fidStation">FID of station</param>
    /// <param name="identifier">Identifier of observed point</param>
    /// <param name="fieldCode">The field code of the measurement</param>
    /// <param name="pointType">Type of observed point: Surveypoint or Toelence point</param>
    /// <param name="targetHeight">height of target</param>
    /// <param name="distanceMeasured">measured slope distance</param>
    /// <param name="distanceType">distance type</param>
    /// <param name="hzAngleMeasured">Hz angle</param>
    /// <param name="vAngleMeasured">vertical angle</param>
    /// <param name="vAngleType">type of vertical angle</param>
    public void InsertMeasurement(long fidStation, [NotNull] string identifier, [NotNull] string fieldCode, PointType pointType, double targetHeight, double distanceMeasured, DistanceType distanceType, double hzAngleMeasured, double vAngleMeasured, VAngleType vAngleType)
    {
      // Uses first-face type, no offsets and no height difference.
      this.InsertMeasurement(MeasureType.FirstFaceMeasurement, fidStation, identifier, fieldCode, pointType, targetHeight, this.NullDouble, this.NullDouble, distanceMeasured, distanceType, hzAngleMeasured, vAngleMeasured, vAngleType, this.NullDouble);
    }

    /// <summary>
    /// Inserts the coordinate.
    /// </summary>
    /// <param name="fidSession">The fid session.</param>
    /// <param name="identifier">The identifier.</param>
    /// <param name="fieldCode">The field code of the measurement</param>
    /// <param name="pointType">Type of the point.</param>
    /// <param name="east">The east.</param>
    /// <param name="north">The north.</param>
    /// <param name="height">The height.</param>
    public void InsertCoordinate(long fidSession, [NotNull] string identifier, [NotNull] string fieldCode, PointType pointType, double east, double north, double height)
    {
      // Insert new coordinate and count inserted coordinates
      this.coordMeasureCounter++;
      // The coordinate takes its place in the same shared sequence as measurements and control
      // distances.
      this.fieldDataImport.InsertCoordinate(
        fidSession,
        identifier,
        fieldCode,
        pointType,
        east,
        north,
        height,
        this.measureCounter + this.coordMeasureCounter + this.controlDistanceCounter);
    }

    /// <summary>
    /// Insert control Distance to DB
    /// </summary>
    /// <param name="fromIdentifier">Identifier of from point</param>
    /// <param name="fromFieldCode">The field code of the measurement</param>
    /// <param name="toIdentifier">Identifier of to point</param>
    /// <param name="toFieldCode">The field code of the measurement</param>
    /// <param name="distanceMeasured">measured distance between from.. and to... point</param>
    public void InsertControlDistance([NotNull] string fromIdentifier, [CanBeNull] string fromFieldCode, [NotNull] string toIdentifier, [CanBeNull] string toFieldCode, double distanceMeasured)
    {
      // Insert new control distance and count inserted control distances
      this.controlDistanceCounter++;
      // The file, operator and project FIDs are the ones set by the current ImportFile call.
      this.fieldDataImport.InsertControlDistance(fromIdentifier, fromFieldCode, toIdentifier, toFieldCode, distanceMeasured, this.currentFileID, this.currentOperatorID, this.currentCalcProjectID, this.currentInstrument);
    }

    /// <summary>
    /// Reset the class.
    /// </summary>
    private void Reset()
    {
      // Reset counters for ImportResults
      this.stationCounter = 0;
      this.measureCounter = 0;
      this.coordMeasureCounter = 0;
      this.controlDistanceCounter = 0;
      // Messages must be cleared here, because any message left over would make the next import
      // report warnings.
      this.errorMessages.Clear();
      this.lineCounter = 0;
    }
  }
}
