namespace Autodesk.Map.IM.Modules.Survey.PointCalculation {
  using System;
  using System.Collections.Generic;
  using System.Diagnostics;
  using Autodesk.Map.IM.Data;
  using Autodesk.Map.IM.Exception;
  using Autodesk.Map.IM.Modules.Survey.PointCalculation.Exceptions;
  using System.Text;
  using System.Data;
  using Autodesk.Map.IM.Data.Provider;
  using Autodesk.Map.IM.Modules.Survey.PointCalculation.Properties;

  /// <summary>
  /// The Class resCompensation saves and delivers all compensational results needed for a point calculation project.
  /// </summary>
  /// <example>
  /// This sample shows a query of the compensation results.
  /// <code>
  /// ProProject project = new ProProject();
  /// 
  /// // Validates the project strict.
  /// project.ValidateStrict();
  /// 
  /// // Approximate...
  /// project.Approximate(determination);
  /// 
  /// // Compensate planimetry.
  /// ResCompensation resCompens1 = project.Compensate(true);
  /// 
  /// // Compensate altimetry.
  /// ResCompensation resCompens2 = project.Compensate(false);
  /// </code>
  /// </example> 
  [DebuggerDisplay("{this.GetType().FullName}, ID: {ID}")]
  public class ResCompensation {
    #region attributes
    /// <summary>
    /// The ID of the result compensation.
    /// </summary>
    private long resCompensationID;

    /// <summary>
    /// The count of measures of the project.
    /// </summary>
    private long numOfMeasures;

    /// <summary>
    /// The count of all unknowns of the project.
    /// </summary>
    private long numOfUnknowns;

    /// <summary>
    /// The compensated s0 Value.
    /// </summary>
    private double s0Compensation;

    /// <summary>
    /// The test of chi square.
    /// </summary>
    private double chi2Test;

    /// <summary>
    /// The count of iterations used to compute the compensation.
    /// </summary>
    private long numOfIterations;

    /// <summary>
    /// The count of measures of the project, used for altimetry compensation.
    /// </summary>
    private long numOfMeasuresAlt;

    /// <summary>
    /// The count of all unknowns of the project, used for altimetry compensation.
    /// </summary>
    private long numOfUnknownsAlt;

    /// <summary>
    /// The compensated s0 Value, used for altimetry compensation.
    /// </summary>
    private double s0CompensationAlt;

    /// <summary>
    /// The test of chi square for alti.
    /// </summary>
    private double chi2TestAlt;

    /// <summary>
    /// The count of iterations used to compute the compensation, used for altimetry compensation.
    /// </summary>
    private long numOfIterationsAlt;

    /// <summary>
    /// Indicates whether the compensation is horizontal or vertical.
    /// </summary>
    private bool isHorizontal;

    /// <summary>
    /// The project the result belongs to.
    /// </summary>
    private ProProject project;

    /// <summary>
    /// The result coordiantes.
    /// </summary>
    private List<ResCoordinate> resultCoordinates;

    /// <summary>
    /// The result measures.
    /// </summary>
    private List<ResMeasure> resultMeasures;

    /// <summary>
    /// The result sessions.
    /// </summary>
    private List<ResSession> resultSessions;

    /// <summary>
    /// List of resultGroups.
    /// </summary>
    private List<ResGroup> resultGroups;

    /// <summary>
    /// List of resultControlDistances.
    /// </summary>
    private List<ResControlDistance> resultControlDistances;

    #endregion

    /// <summary>
    /// Initializes a new instance of the <see cref="ResCompensation"/> class.
    /// </summary>
    internal ResCompensation() {
      // -1 means no ID has been assigned. NaN marks s0 and chi² values that have not been
      // computed, and Save writes them through Tool.CheckDoubleNan.
      resCompensationID = -1;
      numOfMeasures = 0;
      numOfUnknowns = 0;
      s0Compensation = Double.NaN;
      chi2Test = Double.NaN;
      numOfIterations = 0;
      numOfMeasuresAlt = 0;
      numOfUnknownsAlt = 0;
      s0CompensationAlt = Double.NaN;
      chi2TestAlt = Double.NaN;
      // Defaults to horizontal. Nothing in this class changes it except the internal setter.
      isHorizontal = true;
      numOfIterationsAlt = 0;
      resultCoordinates = new List<ResCoordinate>();
      resultMeasures = new List<ResMeasure>();
      resultSessions = new List<ResSession>();
      resultGroups = new List<ResGroup>();
      resultControlDistances = new List<ResControlDistance>();
    }

    /// <summary>
    /// Initializes a new instance of the <see cref="ResCompensation"/> class.
    /// </summary>
    /// <param name="project">The project.</param>
    internal ResCompensation(ProProject project) : this() {
      if (project == null) {
        throw new ArgumentNullException("project");
      }
      // The compensation takes the project's ID as its own. Every compensation of a project
      // therefore shares one ID, and Equals treats them as equal.
      resCompensationID = project.ID;
      this.project = project;
    }

    #region properties
    /// <summary>
    /// Gets or sets the compensation identifier.
    /// <para>
    /// Mapped database column: <code>id</code>
    /// </para>
    /// </summary>
    /// <value>The compensation id.</value>
    public long ID {
      get { return this.resCompensationID; }
      // This is the value written to the id column, so compensations with the same ID are saved as
      // rows with duplicate IDs.
      internal set { this.resCompensationID = value; }
    }

    /// <summary>
    /// Gets or sets the count of measures of the project.
    /// <para>
    /// Mapped database column: <code>nb_obs</code>
    /// </para>
    /// </summary>
    /// <value>Count of measures of the project.</value>
    public long MeasureCount {
      get { return this.numOfMeasures; }
      internal set { this.numOfMeasures = value; }
    }

    /// <summary>
    /// Gets or sets the count of the unknown unknowns.
    /// <para>
    /// Mapped database column: <code>nb_unk</code>
    /// </para>
    /// </summary>
    /// <value>Count of the unknown unknowns.</value>
    public long UnknownCount {
      get { return this.numOfUnknowns; }
      // Together with MeasureCount this gives the redundancy. For example, 40 measures and 12
      // unknowns leave 28 degrees of freedom.
      internal set { this.numOfUnknowns = value; }
    }

    /// <summary>
    /// Gets or sets the compensated s0 value.
    /// <para>
    /// Mapped database column: <code>so_comp</code>
    /// </para>
    /// </summary>
    /// <value>Compensated s0 value.</value>
    public double CompensatedS0Value {
      get { return this.s0Compensation; }
      internal set { this.s0Compensation = value; }
    }

    /// <summary>
    /// Gets or sets the chi 2 test.
    /// <para>
    /// Mapped database column: <code>chi2_test</code>
    /// </para>
    /// </summary>
    /// <value>The chi 2 test.</value>
    public double Chi2Test {
      get { return this.chi2Test; }
      internal set { this.chi2Test = value; }
    }

    /// <summary>
    /// Gets or sets the count of iterations used.
    /// <para>
    /// Mapped database column: <code>nb_iter</code>
    /// </para>
    /// </summary>
    /// <value>Count of iterations used.</value>
    public long IterationCount {
      get { return this.numOfIterations; }
      internal set { this.numOfIterations = value; }
    }

    /// <summary>
    /// Gets or sets the count measures for the altimetry calculation.
    /// <para>
    /// Mapped database column: <code>nb_obs_alt</code>
    /// </para>
    /// </summary>
    /// <value>Count measures for the altimetry calculation.</value>
    public long MeasureCountForAlt {
      get { return this.numOfMeasuresAlt; }
      // The Alt fields are filled only for altimetry. A horizontal result keeps 0 and NaN here,
      // and that is what gets saved.
      internal set { this.numOfMeasuresAlt = value; }
    }

    /// <summary>
    /// Gets or sets the count of the unknown unknowns for altimetry compensation.
    /// <para>
    /// Mapped database column: <code>nb_unk_alt</code>
    /// </para>
    /// </summary>
    /// <value>The count of the unknown unknowns of altimetry compensation.</value>
    public long UnknownCountForAlt {
      get { return this.numOfUnknownsAlt; }
      internal set { this.numOfUnknownsAlt = value; }
    }

    /// <summary>
    /// Gets or sets the compensated s0 value for altimetry compensation.
    /// <para>
    /// Mapped database column: <code>so_comp_alt</code>
    /// </para>
    /// </summary>
    /// <value>Compensated s0 value for altimetry compensation.</value>
    public double CompensatedS0ValueForAlt {
      get { return this.s0CompensationAlt; }
      internal set { this.s0CompensationAlt = value; }
    }

    /// <summary>
    /// Gets or sets the chi 2 test for altimetry compensation.
    /// <para>
    /// Mapped database column: <code>chi2_test_alt</code>
    /// </para>
    /// </summary>
    /// <value>The chi 2 test for altimetry compensation.</value>
    public double Chi2TestForAlt {
      get { return this.chi2TestAlt; }
      internal set { this.chi2TestAlt = value; }
    }

    /// <summary>
    /// Gets or sets the count of iterations used for altimetry compensation.
    /// <para>
    /// Mapped database column: <code>nb_iter_alt</code>
    /// </para>
    /// </summary>
    /// <value>Count of iterations for altimetry compensation.</value>
    public long IterationCountForAlt {
      get { return this.numOfIterationsAlt; }
      internal set { this.numOfIterationsAlt = value; }
    }

    /// <summary>
    /// Gets or sets a value indicating whether this instance is horizontal.
    /// </summary>
    /// <value><c>True</c> if horizontal prognosis, else <c>False</c>.</value>
    public bool IsHorizontal {
      get {
        return this.isHorizontal;
      }
      internal set {
        this.isHorizontal = value;
      }
    }

    /// <summary>
    /// Gets the project the result belongs to.
    /// </summary>
    public ProProject Project {
      get { return this.project; }
      // Save reads the result table name from Project.Parameters. A result made with the
      // parameterless constructor has no project, so Save fails until this is set.
      internal set { this.project = value; }
    }

    /// <summary>
    /// Gets the result coordinates.
    /// </summary>
    /// <value>A <see cref="IList{ResCoordinate}"/> of the compensated coordinates.</value>
    public IList<ResCoordinate> ResultCoordinates {
      // Returns the live list, not a copy, so later changes show up in what Save writes.
      get { return this.resultCoordinates; }
    }

    /// <summary>
    /// Gets the result measures.
    /// </summary>
    /// <value>A <see cref="IList{ResMeasure}"/> of the resulted measures.</value>
    public IList<ResMeasure> ResultMeasures {
      get { return this.resultMeasures; }
    }

    /// <summary>
    /// Gets the result sessions.
    /// </summary>
    /// <value>The result sessions.</value>
    public IList<ResSession> ResultSessions {
      get { return this.resultSessions; }
    }

    /// <summary>
    /// Gets the result groups.
    /// </summary>
    /// <value>A list of resulted groups.</value>
    public IList<ResGroup> ResultGroups {
      get { return this.resultGroups; }
    }

    /// <summary>
    /// Gets the result control distances.
    /// </summary>
    /// <value>A list of resulted control distances.</value>
    public IList<ResControlDistance> ResultControlDistances {
      get { return this.resultControlDistances; }
    }
    #endregion
    
    /// <summary>
    /// Compare the resCompensation object to another object.
    /// </summary>
    /// <param name="obj">The object to compare to resComensation.</param>
    /// <returns>True, if the objects are equals.</returns>
    public override bool Equals(object obj) {
      if (obj == null) {
        return false;
      }
      if (!(obj is ResCompensation)) {
        return false;
      }

      ResCompensation res = (ResCompensation)obj;

      // Only the ID is compared. Counts, statistics and result lists are ignored, so two
      // compensations of the same project compare as equal.
      if (res.ID != this.resCompensationID) {
        return false;
      }
      return true;
    }

    /// <summary>
    /// Returns a hash code for this instance.
    /// </summary>
    /// <returns>
    /// A hash code for this instance.
    /// </returns>
    public override int GetHashCode() {
      // The hash comes from the ID, the same value Equals compares.
      return resCompensationID.GetHashCode();
    }

    #region methods
    /// <summary>
    /// Saves the compensation result to the database.
    /// </summary>
    /// <param name="connect">The connection to the database.</param>
    /// <exception cref="PersistenceException">If an exception occurs during saving data to the database.</exception>
    public void Save(TBConnection connect) {
      IDbCommand cmd = null;
      try {
        cmd = connect.CreateCommand();
        using (cmd) {
          StringBuilder sb = new StringBuilder(); 
          // Values are formatted into the SQL text, not passed as parameters; doubles go through
          // Tool.CheckDoubleNan, which writes them with the invariant culture (1.5, never 1,5).
          // Only the fields shown are saved. Result groups and control distances are not written
          // here.
          sb.AppendFormat("INSERT INTO {0} (id, nb_obs, nb_unk, so_comp, chi2_test, nb_iter, " +
                         "nb_obs_alt, nb_unk_alt, so_comp_alt, chi2_test_alt, nb_iter_alt) " +
                         "VALUES ({1}, {2}, {3}, {4}, {5}, {6}, {7}, {8}, {9}, {10}, {11})", 
                         this.project.Parameters.ResCompensation, 
                         this.ID, 
                         this.numOfMeasures, 
                         this.numOfUnknowns, 
                         Tool.CheckDoubleNan(this.s0Compensation), 
                         Tool.CheckDoubleNan(this.chi2Test), 
                         this.numOfIterations, 
                         this.numOfMeasuresAlt, 
                         this.numOfUnknownsAlt, 
                         Tool.CheckDoubleNan(this.s0CompensationAlt), 
                         Tool.CheckDoubleNan(this.chi2TestAlt), 
                         this.numOfIterationsAlt);
          cmd.CommandText = sb.ToString();
          // The command is disposed by the using block whether the insert succeeds or throws.
          cmd.ExecuteNonQuery();
        }
      } catch (IMException imdbEx) {
        // Only IMException is wrapped as PersistenceException. Other exceptions, such as a null
        // project, pass through unchanged.
        throw new PersistenceException(Autodesk.Map.IM.Modules.Survey.PointCalculation.Properties.Resources.Ex_Persistence_error_save_result_compensation_object, imdbEx);
      }
    }
    #endregion
  }
}
