namespace Autodesk.Map.IM.Modules.Survey.PointCalculation {
  using System;
  using System.Collections;
  using System.IO;
  using System.Globalization;
  using System.Xml;
  using Autodesk.Map.IM.Data;
  using Autodesk.Map.IM.Data.Provider;
  using Autodesk.Map.IM.Exception;
  using Autodesk.Map.IM.Modules.Survey.PointCalculation.Exceptions;
  using Autodesk.Map.IM.Modules.Survey.PointCalculation.Properties;

  /// <summary>
  /// The class Parameters holds all available static variables for the <code>ProProject</code> class.
  /// </summary>
  public class Parameters {
    #region Constants
    /// <summary>
    /// The parameter identifier for the database name.
    /// </summary>
    private const string DATABASE = "DATABASE";

    /// <summary>
    /// The parameter identifier for the user name.
    /// </summary>
    private const string USERNAME = "USERNAME";

    /// <summary>
    /// The parameter identifier for the password.
    /// </summary>
    private const string PASSWORD = "PASSWORD";

    /// <summary>
    /// The parameter identifier for the service.
    /// </summary>
    private const string SERVICE = "SERVICE";

    /// <summary>
    /// The parameter identifier for the reference frame.
    /// </summary>
    private const string REFERENCE_FRAME_ID = "REFERENCE_FRAME_ID";

    /// <summary>
    /// The parameter identifier for the coordinate table.
    /// </summary>
    private const string TABLE_DAT_COORDINATE = "TABLE_DAT_COORDINATE";

    /// <summary>
    /// The parameter identifier for the measure table.
    /// </summary>
    private const string TABLE_DAT_MEASURE = "TABLE_DAT_MEASURE";

    /// <summary>
    /// The parameter identifier for the reference frame table.
    /// </summary>
    private const string TABLE_DAT_REFERENCE_FRAME = "TABLE_DAT_REFERENCE_FRAME";

    /// <summary>
    /// The parameter identifier for the session table.
    /// </summary>
    private const string TABLE_DAT_SESSION = "TABLE_DAT_SESSION";

    /// <summary>
    /// The parameter identifier for the compensation result table.
    /// </summary>
    private const string TABLE_RES_COMPENSATION = "TABLE_RES_COMPENSATION";

    /// <summary>
    /// The parameter identifier for the coordinate result table.
    /// </summary>
    private const string TABLE_RES_COORDINATE = "TABLE_RES_COORDINATE";

    /// <summary>
    /// The parameter identifier for the measure result table.
    /// </summary>
    private const string TABLE_RES_MEASURE = "TABLE_RES_MEASURE";

    /// <summary>
    /// The parameter identifier for the session result table.
    /// </summary>
    private const string TABLE_RES_SESSION = "TABLE_RES_SESSION";

    /// <summary>
    /// The identifier for the reduction module parameter.
    /// </summary>
    private const string REDUCTION_MODULE_ID = "REDUCTION_MODULE_ID";

    /// <summary>
    /// The identifier for the reduction system parameter.
    /// </summary>
    private const string REDUCTION_SYSTEM_ID = "REDUCTION_SYSTEM_ID";
    #endregion

    #region Attributes
    /// <summary>
    /// The parameter table.
    /// </summary>
    private Hashtable parametersTable = new Hashtable();

    /// <summary>
    /// The max Wi value.
    /// </summary>
    private double maxWi = 3.5;

    /// <summary>
    /// The second type error.
    /// </summary>
    private double errorSecondType = 0.05;

    /// <summary>
    /// The max coordinat correction value.
    /// </summary>
    private double maxCoordinateIncrease = 0.02;

    /// <summary>
    /// The max count of iterations.
    /// </summary>
    private int maxIterations = 5;

    /// <summary>
    /// The approximation orientation threshold value.
    /// </summary>
    private double apprOrientationThreshold = 0.00047;

    /// <summary>
    /// The refraction coefficient.
    /// </summary>
    private double refractionCoefficient = 0.13;

    /// <summary>
    /// The refraction coefficient against standard refraction.
    /// </summary>
    private double stdRefractionCoefficient = 0.06;

    /// <summary>
    /// The one sided vertical factor.
    /// </summary>
    private double oneSideVerticalFactor = 1.0;

    /// <summary>
    /// The height for reductions of sperical distances to the sea level.
    /// </summary>
    private double heightForDistanceReduction;

    /// <summary>
    /// The global parameter that specifies the distance reducion module id.
    /// </summary>
    private Guid? reductionModuleID;

    /// <summary>
    /// The global parameter that specifies the distance reducion system id.
    /// </summary>
    private String reductionSystemID;

    /// <summary>
    /// Defines the threshold for test of distance Fs value.
    /// </summary>
    private Double controlDistanceFsThreshold = 0.05;

    /// <summary>
    /// Defines if the distances are reduced for calculations.
    /// </summary>
    private bool reduceDistance;

    /// <summary>
    /// Defines the geometric test threshold for control distances.
    /// </summary>
    private Double controlDistanceGeomCheckThreshold = 0.23561944901923446;

    #endregion

    /// <summary>
    /// Constructor of the class Parameters.
    /// </summary>
    public Parameters() {
      // Fills the table-name entries with defaults so that the Dat and Res table properties work
      // before any file is loaded. The database, user, password and service keys get no default,
      // so their getters fail until they are set or loaded from a file.
      this.InitParametersTable();
    }

    #region read-only properties

    /// <summary>
    /// Gets the database user name.
    /// </summary>
    /// <value>The database user name.</value>
    internal string DBUser {
      get {
        // Hashtable returns null for a key that is absent, so ToString throws a
        // NullReferenceException until this key has been set or loaded.
        return this.parametersTable[Parameters.USERNAME].ToString();
      }
      set {
        this.parametersTable[Parameters.USERNAME] = value;
      }
    }

    /// <summary>
    /// Gets the database password.
    /// </summary>
    /// <value>The database password.</value>
    internal string DBPassword {
      get {
        // Throws the same way as the user name until the password has been set or loaded from a
        // file.
        return this.parametersTable[Parameters.PASSWORD].ToString();
      }
      set {
        this.parametersTable[Parameters.PASSWORD] = value;
      }
    }

    /// <summary>
    /// Gets the database service.
    /// </summary>
    /// <value>The database service.</value>
    internal string DBService {
      get {
        // Throws until the service has been set or loaded, because the constructor adds no default
        // for this key.
        return this.parametersTable[Parameters.SERVICE].ToString();
      }
      set {
        this.parametersTable[Parameters.SERVICE] = value;
      }
    }

    /// <summary>
    /// Gets the database name.
    /// </summary>
    /// <value>The database name.</value>
    internal string DBDatabase {
      get {
        // Throws until the database name has been set or loaded, because the constructor adds no
        // default for this key.
        return this.parametersTable[Parameters.DATABASE].ToString();
      }
      set {
        this.parametersTable[Parameters.DATABASE] = value;
      }
    }

    /// <summary>
    /// Gets the input table for coordinates.
    /// </summary>
    internal string DatCoordinate {
      get {
        // The constructor always adds a default for this key, so the getter has a value even when
        // no file has been loaded.
        return this.parametersTable[Parameters.TABLE_DAT_COORDINATE].ToString();
      }
    }

    /// <summary>
    /// Gets the input table for measures.
    /// </summary>
    internal string DatMeasure {
      get {
        return this.parametersTable[Parameters.TABLE_DAT_MEASURE].ToString();
      }
    }

    /// <summary>
    /// Gets the input table for reference frames.
    /// </summary>
    internal string DatReferenceFrame {
      get {
        return this.parametersTable[Parameters.TABLE_DAT_REFERENCE_FRAME].ToString();
      }
    }

    /// <summary>
    /// Gets the input table for sessions.
    /// </summary>
    internal string DatSession {
      get {
        return this.parametersTable[Parameters.TABLE_DAT_SESSION].ToString();
      }
    }

    /// <summary>
    /// Gets the output table for compensation results.
    /// </summary>
    internal string ResCompensation {
      get {
        return this.parametersTable[Parameters.TABLE_RES_COMPENSATION].ToString();
      }
    }

    /// <summary>
    /// Gets the output table for coordinates.
    /// </summary>
    internal string ResCoordinate {
      get {
        // Table names from the table are placed straight into SQL text by the project and result
        // classes. A loaded value therefore has to be a plain table name.
        return this.parametersTable[Parameters.TABLE_RES_COORDINATE].ToString();
      }
    }

    /// <summary>
    /// Gets the output table for measures.
    /// </summary>
    internal string ResMeasure {
      get {
        return this.parametersTable[Parameters.TABLE_RES_MEASURE].ToString();
      }
    }

    /// <summary>
    /// Gets the output table for sessions.
    /// </summary>
    internal string ResSession {
      get {
        return this.parametersTable[Parameters.TABLE_RES_SESSION].ToString();
      }
    }

    /// <summary>
    /// Gets or sets the db max wi.
    /// </summary>
    /// <value>The db max wi.</value>
    public double MaxWi {
      get {
        return this.maxWi;
      }
      set {
        this.maxWi = value;
      }
    }

    /// <summary>
    /// Gets or sets the error second type.
    /// </summary>
    /// <value>The error second type.</value>
    public double ErrorSecondType {
      get {
        return this.errorSecondType;
      }
      set {
        this.errorSecondType = value;
      }
    }

    /// <summary>
    /// Gets or sets the max coordinate increase.
    /// </summary>
    /// <value>The max coordinate increase.</value>
    public double MaxCoordinateIncrease {
      get {
        return this.maxCoordinateIncrease;
      }
      set {
        this.maxCoordinateIncrease = value;
      }
    }

    /// <summary>
    /// Gets or sets the max iterations.
    /// </summary>
    /// <value>The max iterations.</value>
    public int MaxIterations {
      get {
        return this.maxIterations;
      }
      set {
        this.maxIterations = value;
      }
    }

    /// <summary>
    /// Gets or sets the appr orientation threshold.
    /// </summary>
    /// <value>The appr orientation threshold.</value>
    public double ApprOrientationThreshold {
      get {
        return this.apprOrientationThreshold;
      }
      set {
        this.apprOrientationThreshold = value;
      }
    }

    /// <summary>
    /// Gets or sets the refraction coefficient.
    /// </summary>
    /// <value>The refraction coefficient.</value>
    public double RefractionCoefficient {
      get {
        return this.refractionCoefficient;
      }
      set {
        this.refractionCoefficient = value;
      }
    }

    /// <summary>
    /// Gets or sets the std refraction coefficient.
    /// </summary>
    /// <value>The std refraction coefficient.</value>
    public double StdRefractionCoefficient {
      get {
        return this.stdRefractionCoefficient;
      }
      set {
        this.stdRefractionCoefficient = value;
      }
    }

    /// <summary>
    /// Gets or sets the one side vertical factor.
    /// </summary>
    /// <value>The one side vertical factor.</value>
    public double OneSideVerticalFactor {
      get {
        return this.oneSideVerticalFactor;
      }
      set {
        this.oneSideVerticalFactor = value;
      }
    }

    /// <summary>
    /// Gets or sets the height for distance reduction.
    /// </summary>
    /// <value>The height for distance reduction.</value>
    public double HeightForDistanceReduction {
      get {
        return this.heightForDistanceReduction;
      }
      set {
        this.heightForDistanceReduction = value;
      }
    }

    /// <summary>
    /// Gets or sets the distance reducion module ID.
    /// </summary>
    /// <value>The distance reducion module ID.</value>
    [Obsolete("The universal reduction module is fix used.", true)]
    public Guid? ReductionModuleID {
      get {
        return this.reductionModuleID;
      }
      set {
        this.reductionModuleID = value;
      }
    }

    /// <summary>
    /// Gets or sets the distance reducion system ID.
    /// </summary>
    /// <value>The distance reducion system ID.</value>
    public String ReductionSystemID {
      get {
        return this.reductionSystemID;
      }
      set {
        this.reductionSystemID = value;
      }
    }

    /// <summary>
    /// Gets or sets a value indicating whether the distances have to be reduced.
    /// </summary>
    /// <value><c>true</c> if the distances are reduced; otherwise <c>false</c>.</value>
    public bool ReduceDistance {
      get {
        return this.reduceDistance;
      }
      set {
        this.reduceDistance = value;
      }
    }

    /// <summary>
    /// Gets or sets the control distance threshold for Fs test.
    /// </summary>
    /// <value>The control distance threshold for Fs test.</value>
    public Double ControlDistanceFsThreshold {
      get {
        return this.controlDistanceFsThreshold;
      }
      set {
        // Zero is accepted; only values below zero are rejected, and the stored value stays
        // unchanged in that case.
        if (value < 0) {
          throw new ArgumentException("Control distance Fs threshold can not be negative.");
        }
        this.controlDistanceFsThreshold = value;
      }
    }

    /// <summary>
    /// Gets or sets the control distance threshold for geometrie test.
    /// </summary>
    /// <value>The control distance threshold for geometrie test.</value>
    public Double ControlDistanceGeomCheckThreshold {
      get {
        return this.controlDistanceGeomCheckThreshold;
      }
      set {
        // The value is passed through Tool.TrimRadianCircleAngle before it is stored, so the
        // getter may return a different number than the one assigned. The default is
        // 0.23561944901923446, which is 3π/40 radians.
        this.controlDistanceGeomCheckThreshold = Tool.TrimRadianCircleAngle(value);
      }
    }
    #endregion

    /// <summary>
    /// Initializes the parameters table.
    /// </summary>
    private void InitParametersTable() {
      // Uses Add rather than the indexer, so this method must run only once per instance. A second
      // call would throw on the duplicate keys.
      this.parametersTable.Add(Parameters.REFERENCE_FRAME_ID, 
        "1");

      this.parametersTable.Add(Parameters.TABLE_DAT_COORDINATE, 
        "TB_SUR_PC_COORDINATE");
      
      this.parametersTable.Add(Parameters.TABLE_DAT_MEASURE, 
        "TB_SUR_PC_MEASURE");
      
      this.parametersTable.Add(Parameters.TABLE_DAT_REFERENCE_FRAME, 
        "TB_SUR_PC_REFERENCE_FRAME");
      
      this.parametersTable.Add(Parameters.TABLE_DAT_SESSION, 
        "TB_SUR_PC_SESSION");
      
      this.parametersTable.Add(Parameters.TABLE_RES_COMPENSATION,
        "TB_SUR_PC_RES_COMP");

      this.parametersTable.Add(Parameters.TABLE_RES_COORDINATE, 
        "TB_SUR_PC_RES_COORD");

      this.parametersTable.Add(Parameters.TABLE_RES_MEASURE, 
        "TB_SUR_PC_RES_MEASURE");

      this.parametersTable.Add(Parameters.TABLE_RES_SESSION, 
        "TB_SUR_PC_RES_SESSION");
    }

    #region methods
    /// <summary>
    /// Loads the file information.
    /// </summary>
    /// <param name="fileName">Name of the file.</param>
    internal void LoadFileInformation(String fileName) {
      // The using block closes the file even when loading throws.
      using (Stream inStream = File.OpenRead(fileName)) {
        this.LoadFileInformation(inStream);
      }
    }

    /// <summary>
    /// Loads the file information.
    /// </summary>
    /// <param name="stream">The stream to read the parameters from.</param>
    internal void LoadFileInformation(Stream stream) {
      // Numbers are parsed with the invariant culture, so the file must use a dot as the decimal
      // separator whatever the machine locale is.
      CultureInfo ci = CultureInfo.InvariantCulture;

      try {
        XmlDocument xml = new XmlDocument();
        // Setting the resolver to null stops the document from loading external DTDs or entities
        // while it is parsed.
        xml.XmlResolver = null;
        xml.Load(stream);

        // Every child of the root element is read in full, and each one overwrites the values of
        // the one before it. When there are several children, only the last one takes effect.
        foreach (XmlNode xmlNode in xml.DocumentElement.ChildNodes) {
          // Each element is required. A missing one makes SelectSingleNode return null, and the
          // NullReferenceException that follows is wrapped below, so the whole load fails. Values
          // set earlier in the same pass stay in place.
          this.parametersTable[Parameters.DATABASE] = 
            xmlNode.SelectSingleNode("DBDATABASE").InnerText.ToString();

          this.parametersTable[Parameters.USERNAME] = 
            xmlNode.SelectSingleNode("DBUSER").InnerText.ToString();
          
          this.parametersTable[Parameters.PASSWORD] = 
            xmlNode.SelectSingleNode("DBPASSWORD").InnerText.ToString();
          
          this.parametersTable[Parameters.SERVICE] = 
            xmlNode.SelectSingleNode("DBSERVICE").InnerText.ToString();
          
          this.maxWi = 
            Convert.ToDouble(xmlNode.SelectSingleNode("MAX_WI").InnerText, ci);
          
          this.errorSecondType = 
            Convert.ToDouble(xmlNode.SelectSingleNode("ERROR_SECOND_TYPE").InnerText, ci);
          
          this.maxCoordinateIncrease = 
            Convert.ToDouble(xmlNode.SelectSingleNode("MAX_COORD_INCREASE").InnerText, ci);
          
          this.maxIterations = 
            Convert.ToInt32(xmlNode.SelectSingleNode("MAX_ITERATIONS").InnerText, ci);
          
          this.apprOrientationThreshold =
            Convert.ToDouble(xmlNode.SelectSingleNode("APPR_ORIENTATION_THRESHOLD").InnerText, ci);
          
          this.refractionCoefficient =
            Convert.ToDouble(xmlNode.SelectSingleNode("REFRACTION_COEFFICIENT").InnerText, ci);
          
          this.stdRefractionCoefficient =
            Convert.ToDouble(xmlNode.SelectSingleNode("STD_REFRACTION_COEFFICIENT").InnerText, ci);
          
          this.oneSideVerticalFactor =
            Convert.ToDouble(xmlNode.SelectSingleNode("ONESIDEVERTICALFACTOR").InnerText, ci);
          
          // From here on the element names are the same strings as the table keys, for example
          // TABLE_DAT_COORDINATE.
          this.parametersTable[Parameters.TABLE_DAT_COORDINATE] = 
            xmlNode.SelectSingleNode(Parameters.TABLE_DAT_COORDINATE).InnerText.ToString();
          
          this.parametersTable[Parameters.TABLE_DAT_MEASURE] = 
            xmlNode.SelectSingleNode(Parameters.TABLE_DAT_MEASURE).InnerText.ToString();
          
          this.parametersTable[Parameters.TABLE_DAT_REFERENCE_FRAME] = 
            xmlNode.SelectSingleNode(Parameters.TABLE_DAT_REFERENCE_FRAME).InnerText.ToString();
          
          this.parametersTable[Parameters.TABLE_DAT_SESSION] = 
            xmlNode.SelectSingleNode(Parameters.TABLE_DAT_SESSION).InnerText.ToString();
        
          this.parametersTable[Parameters.TABLE_RES_COMPENSATION] = 
            xmlNode.SelectSingleNode(Parameters.TABLE_RES_COMPENSATION).InnerText.ToString();
          
          this.parametersTable[Parameters.TABLE_RES_COORDINATE] = 
            xmlNode.SelectSingleNode(Parameters.TABLE_RES_COORDINATE).InnerText.ToString();
          
          this.parametersTable[Parameters.TABLE_RES_MEASURE] = 
            xmlNode.SelectSingleNode(Parameters.TABLE_RES_MEASURE).InnerText.ToString();
          
          this.parametersTable[Parameters.TABLE_RES_SESSION] = 
            xmlNode.SelectSingleNode(Parameters.TABLE_RES_SESSION).InnerText.ToString();
        
          // Only the reduction system ID is read. ReduceDistance, HeightForDistanceReduction and
          // the two control distance thresholds are not read from the file and keep their current
          // values.
          this.reductionSystemID =
            xmlNode.SelectSingleNode(Parameters.REDUCTION_SYSTEM_ID).InnerText;
        }
      } catch (Exception exc) {
        // Every failure is reported as ParametersException, with the original exception kept as
        // the inner exception. This covers I/O errors, malformed XML, missing elements and bad
        // number formats.
        ParametersException pe = new ParametersException(Resources.Ex_Parameters_error_load_parameters_from_file, exc);
        throw pe;
      }
    }
    #endregion
  }
}
