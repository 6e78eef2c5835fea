namespace Autodesk.Map.IM.Modules.Survey.PointCalculation {
  using System;
  using System.Collections;
  using System.Collections.Generic;
  using System.Data;
  using System.Diagnostics;
  using Autodesk.Map.IM.Data;
  using Autodesk.Map.IM.Data.Provider;
  using Autodesk.Map.IM.Exception;
  using Autodesk.Map.IM.Modules.Survey.PointCalculation.Exceptions;
  using Autodesk.Map.IM.Modules.Survey.PointCalculation.Properties;
  using Autodesk.Map.IM.Modules.Survey.PointCalculation.ReductionModule;
  using Autodesk.Map.IM.Modules.Survey.PointCalculation.ReductionModule.SpecificReduction;
  using Autodesk.Map.IM.Modules.Survey.PointCalculation.ReductionModule.UniversalReduction;

  using StringComparison = System.StringComparison;

  /// <summary>
  /// The ProProject class collects all measures, sessions points and computes adapted adjustments (approximated coordinates).
  /// <para>
  /// It is the main class of the whole point calculation module in which all classes of the 
  /// module and some classes of other modules are used.
  /// </para>
  /// <para>
  /// Generate a point calculation project :
  /// <code>
  /// // create an instance of the pro project
  /// ProProject proj = new ProProject();
  /// 
  /// // setting the points in the project.
  /// proj.AddCoordinate(new DatCoordinate());
  /// 
  /// // setting the sessions in the project.
  /// proj.AddSession(new DatSession());
  /// </code>
  /// </para>
  /// </summary>
  [DebuggerDisplay("{this.GetType().FullName}, ID: {ID}, Name: {UserName}, Sessions: {Sessions.Count}")]
  public class ProProject {
    #region attributes
    /// <summary>
    /// The information of the pro project.
    /// </summary>
    private Information information;

    /// <summary>
    /// The collection of pro project calculation messages.
    /// </summary>
    private List<CalculationMessage> messages;

    /// <summary>
    /// The collection of input sessions.
    /// </summary>
    private DatSessions sessions;

    /// <summary>
    /// The observation groups.
    /// </summary>
    private DatGroups observationGroups;

    /// <summary>
    /// The collection of input coordinates.
    /// </summary>
    private DatCoordinates coordinates;

    /// <summary>
    /// The collection of input control distances.
    /// </summary>
    private DatControlDistances controlDistances;

    /// <summary>
    /// The collection of result compensations (may be one for planimetry and one for 
    /// altimetry calculation or multiple if data was calculated more than once).
    /// </summary>
    private List<ResCompensation> resultCompensations;

    /// <summary>
    /// Holds the approximated coordinates.
    /// </summary>
    private ICollection<DatCoordinate> approxCoordinates;

    /// <summary>
    /// The parameter object that contains all parameters for the calculation project.
    /// </summary>
    private Parameters parameters;

    /// <summary>
    /// Flag that indicates whether the project was validated.
    /// </summary>
    private bool validationDone = false;

    /// <summary>
    /// The approximation horizontal done.
    /// </summary>
    internal bool approximationHorizontalDone = false;

    /// <summary>
    /// The approximation vertical done.
    /// </summary>
    internal bool approximationVerticalDone = false;

    /// <summary>
    /// Distance reduction system.
    /// </summary>
    private IReductionSystem reductionSystem;

    /// <summary>
    /// Radius of earth.
    /// </summary>
    private double sphereRadius;

    /// <summary>
    /// Reduction system lock object.
    /// </summary>
    private static Object reductionSystemLock = new Object();
    #endregion

    #region constructors
    /// <summary>
    /// Default constructor of the project. It creates the project, but do not load any data.
    /// </summary>
    public ProProject() {
      // The ID and object numbers start at -1 until they are assigned.
      this.information = new Information();
      this.information.projectID = -1;
      this.information.inputNumber = -1;
      this.information.outputNumber = -1;
      this.information.creationDate = DateTime.Now;
      // Parameters must be assigned before validation, reduction or saving. Those paths throw, or
      // dereference null, while it is still null.
      this.parameters = null;

      // init the dat objects
      this.sessions = new DatSessions(this);
      this.coordinates = new DatCoordinates(this);

      // init the collections
      this.messages = new List<CalculationMessage>();
      this.resultCompensations = new List<ResCompensation>();
      this.observationGroups = new DatGroups();
      this.controlDistances = new DatControlDistances(this);
    }
    #endregion

    #region read-only Properties
    /// <summary>
    /// Gets or sets the creation date.
    /// </summary>
    /// <value>The date the object was created.</value>
    internal DateTime CreationDate {
      get { return information.creationDate; }
      set { information.creationDate = value; }
    }

    /// <summary>
    /// Gets or sets the description.
    /// </summary>
    /// <value>The description string.</value>
    internal String Description {
      get { return information.description; }
      set { information.description = value; }
    }

    /// <summary>
    /// Gets or sets the input object number.
    /// </summary>
    /// <value>The input object number.</value>
    internal long InputNumber {
      get { return information.inputNumber; }
      set { information.inputNumber = value; }
    }

    /// <summary>
    /// Gets or sets the output object number.
    /// </summary>
    /// <value>The output object number.</value>
    internal long OutputNumber {
      get { return information.outputNumber; }
      set { information.outputNumber = value; }
    }

    /// <summary>
    /// Gets the collection of input sessions.
    /// <para>
    /// Not accessible for users. Please, use the specific methods.
    /// </para>
    /// </summary>
    /// <value>The input sessions.</value>
    internal DatSessions Sessions {
      get { return sessions; }
    }

    /// <summary>
    /// Gets the collection of input coordinates.
    /// </summary>
    internal DatCoordinates Coordinates {
      get { return coordinates; }
    }

    /// <summary>
    /// Gets the collection of input control distances.
    /// </summary>
    internal DatControlDistances ControlDistances {
      get { return controlDistances; }
    }

    /// <summary>
    /// Gets the sphere radius.
    /// </summary>
    /// <value>The sphere radius.</value>
    internal double SphereRadius {
      get {
        if (sphereRadius == 0) {
          // Zero marks the radius as not yet loaded. The first read takes it from the reduction
          // system, which needs Parameters and ReductionSystemID to be set. A system whose
          // EarthRadius is 0 is queried again on every read.
          sphereRadius = this.GetReductionSystem().EarthRadius;
        }
        return sphereRadius;
      }
    }

    /// <summary>
    /// Gets or sets the parameters for calculation as an object.
    /// <para>
    /// This object contain database user name, coefficents for altimetry calculation etc.
    /// </para>
    /// </summary>
    /// <value>The parameters.</value>
    public Parameters Parameters {
      get { return parameters; }
      set { parameters = value; }
    }
    #endregion

    #region properties
    /// <summary>
    /// Gets or sets the database ID of the row.
    /// </summary>
    public long ID {
      get { return information.projectID; }
      set { information.projectID = value; }
    }

    /// <summary>
    /// Gets or sets the user name of the project.
    /// </summary>
    public string UserName {
      get { return information.userName; }
      set { information.userName = value; }
    }

    /// <summary>
    /// Gets the messages of the project.
    /// </summary>
    public ICollection<CalculationMessage> Messages {
      // Returns a read-only wrapper over the live list, so callers see later messages but cannot
      // add any.
      get { return messages.AsReadOnly(); }
    }

    /// <summary>
    /// Gets the session collection.
    /// </summary>
    public ICollection SessionCollection {
      get {
        if (sessions != null) {
          // The null branch is never reached, because the constructor always creates the sessions
          // collection.
          return (ICollection)sessions.Values;
        } else {
          return null;
        }
      }
    }

    /// <summary>
    /// Gets the result compensations.
    /// </summary>
    public IList<ResCompensation> ResultCompensations {
      get { return resultCompensations.AsReadOnly(); }
    }

    /// <summary>
    /// Gets or sets the approx coordinates.
    /// </summary>
    public ICollection<DatCoordinate> ApproximatedCoordinates {
      get { return approxCoordinates; }
      set { approxCoordinates = value; }
    }

    /// <summary>
    /// Gets the observation groups.
    /// </summary>
    /// <value>The observation groups.</value>
    public DatGroups ObservationGroups {
      get { return observationGroups; }
    }
    #endregion

    #region private methods
    /// <summary>
    /// Deletes the input tables for the project.
    /// </summary>
    /// <param name="connect">The connection to the database.</param>
    /// <exception cref="PersistenceException">If an exception occurs during deleting data from the database.</exception>
    private void DeleteInputTables(TBConnection connect) {
      try {
        IDbCommand cmd = connect.CreateCommand();

        using (cmd) {
          // delete the input coordinate table
          cmd.CommandText = "DELETE " + Parameters.DatCoordinate;
          cmd.ExecuteNonQuery();

          // delete the input session table
          cmd.CommandText = "DELETE " + Parameters.DatSession;
          cmd.ExecuteNonQuery();

          // delete input measures table
          cmd.CommandText = "DELETE " + Parameters.DatMeasure;
          cmd.ExecuteNonQuery();
        }
      } catch (IMException imdbEx) {
        // parse the Autodesk.Map.IM.Exception to InnerException
        throw new PersistenceException(Autodesk.Map.IM.Modules.Survey.PointCalculation.Properties.Resources.Ex_Persistence_error_delete_input_table, imdbEx);
      }
    }

    /// <summary>
    /// Deletes the result tables for the project.
    /// </summary>
    /// <param name="connect">The connection to the database.</param>
    /// <exception cref="PersistenceException">If an exception occurs during deleting data from the database.</exception>
    private void DeleteResultTables(TBConnection connect) {
      try {
        IDbCommand cmd = connect.CreateCommand();

        using (cmd) {
          // delete the result compensation table
          cmd.CommandText = "DELETE " + Parameters.ResCompensation;
          cmd.ExecuteNonQuery();

          // delete the result coordinates table
          cmd.CommandText = "DELETE " + Parameters.ResCoordinate;
          cmd.ExecuteNonQuery();

          // delete result measures table
          cmd.CommandText = "DELETE " + Parameters.ResMeasure;
          cmd.ExecuteNonQuery();

          // delete the result sessions table
          cmd.CommandText = "DELETE " + Parameters.ResSession;
          cmd.ExecuteNonQuery();
        }
      } catch (IMException imdbEx) {
        // parse the Autodesk.Map.IM.Exception to InnerException
        throw new PersistenceException(Autodesk.Map.IM.Modules.Survey.PointCalculation.Properties.Resources.Ex_Persistence_error_delete_result_table, imdbEx);
      }
    }

    /// <summary>
    /// Clears the results. (e.g. the result compensations)
    /// </summary>
    private void ClearResults() {
      // Nothing is reset unless at least one compensation exists. Approximated coordinates and
      // messages from an approximation run alone are kept.
      if (resultCompensations.Count != 0) {
        resultCompensations.Clear();
        // The field starts as null, and only the ApproximatedCoordinates setter assigns it.
        if (approxCoordinates != null) {
          approxCoordinates.Clear();
        }
        foreach (DatCoordinate coordinate in coordinates.Values) {
          coordinate.ResetCompensation();
        }
        messages.Clear();
      }
    }

    /// <summary>
    /// Saves the input data to the database.
    /// </summary>
    /// <param name="connection">The database connection.</param>
    /// <exception cref="PersistenceException">If an exception occurs during saving data to the database.</exception>
    private void SaveInputData(TBConnection connection) {
      // save the project measurements (DAT-tables)
      coordinates.Save(connection);
      // Control distances and observation groups are not saved here.
      sessions.Save(connection);
    }

    /// <summary>
    /// Saves the result data to the database.
    /// </summary>
    /// <param name="connection">The database connection.</param>
    /// <exception cref="PersistenceException">If an exception occurs during saving data to the database.</exception>
    private void SaveResults(TBConnection connection) {
      // save the project results (RES-tables)
      foreach (ResCompensation res in resultCompensations) {
        res.Save(connection);

        foreach (ResSession session in res.ResultSessions) {
          session.Save(connection);
        }

        foreach (ResMeasure measure in res.ResultMeasures) {
          measure.Save(connection);
        }

        foreach (ResCoordinate coordinate in res.ResultCoordinates) {
          coordinate.Save(connection);
        }
      }
    }
    #endregion

    #region internal methods
    /// <summary>
    /// Inserts the message in to message queue.
    /// <para>
    /// Messages are limited to one time occurrence. 
    /// </para>
    /// </summary>
    /// <param name="msg">The new calculation message.</param>
    internal void InsertMessage(CalculationMessage msg) {
      // Null messages are ignored, and duplicates are dropped as decided by CalculationMessage
      // equality.
      if ((msg != null) && !messages.Contains(msg)) {
        messages.Add(msg);
      }
    }

    /// <summary>
    /// Removes a coordinate out of the coordinates list.
    /// </summary>
    /// <param name="ID">The coordinate id to remove.</param>
    internal void RemoveCoordinate(Int64 ID) {
      // Any change to the input clears the validation flag, so the next Approximate or Compensate
      // call validates again.
      validationDone = false;
      coordinates.Remove(ID);
    }

    /// <summary>
    /// Checks if the project contains this session.
    /// </summary>
    /// <param name="ID">The session ID.</param>
    /// <returns>
    /// <c>True</c>, if the session exist, else <c>False</c>.
    /// </returns>
    internal bool ContainsSession(Int64 ID) {
      return sessions.Contains(ID);
    }

    /// <summary>
    /// Gets a specified session.
    /// </summary>
    /// <param name="ID">The session ID.</param>
    /// <returns>
    /// A session object.
    /// </returns>
    internal DatSession GetSession(Int64 ID) {
      // Throws, or returns the indexer default, for an unknown ID. Use ContainsSession first.
      return sessions[ID];
    }

    /// <summary>
    /// Removes a session out of the session list.
    /// </summary>
    /// <param name="ID">The session id to remove.</param>
    internal void RemoveSession(Int64 ID) {
      validationDone = false;
      sessions.Remove(ID);
    }

    /// <summary>
    /// Removes the control distance.
    /// </summary>
    /// <param name="ID">The id.</param>
    internal void RemoveControlDistance(Int64 ID) {
      validationDone = false;
      controlDistances.Remove(ID);
    }

    /// <summary>
    /// Checks if the project is valid.
    /// </summary>
    /// <returns>
    /// <c>True</c>, if the project is valid, else <c>False</c>.
    /// </returns>
    internal bool IsValid {
      get {
        if (this.parameters == null) {
          // Reports a missing Parameters object as NullReferenceException, while
          // GetReductionSystem reports the same case as InvalidOperationException.
          throw new NullReferenceException(string.Format(Resources.
            ExceptionMsgParametersObjectMustBeSet, "Parameters"));
        }
        if (string.IsNullOrEmpty(this.parameters.ReductionSystemID)) {
          throw new UnexpectedException(Resources.ExceptionMsgReductionModuleAndSystemAreRequired);
        }

        // Creating the reduction system triggers all needed valitations
        if (!String.IsNullOrEmpty(this.parameters.ReductionSystemID)) {
          this.GetReductionSystem();
        }

        return true;
      }
    }
    #endregion

    #region public methods

    /// <summary>
    /// Saves the actual project to the database.
    /// </summary>
    /// <param name="connection">The database connection.</param>
    internal void Save(TBConnection connection) {
      // Every input and result table is cleared first, whatever the collection counts are. A
      // project with no sessions therefore leaves the input tables empty.
      this.DeleteInputTables(connection);
      this.DeleteResultTables(connection);

      // Coordinates are saved together with sessions and only when there is at least one session.
      // With no sessions, coordinates are not written.
      if (sessions.Count > 0) {
        this.SaveInputData(connection);
      }
      if (resultCompensations.Count > 0) {
        this.SaveResults(connection);
      }
    }

    /// <summary>
    /// Gets the current reduction system.
    /// <para>
    /// The system ID is provided in the parameters.
    /// </para>
    /// </summary>
    /// <returns>Reduction system object.</returns>
    /// <exception cref="NoReductionSystemException">If no such system exists.</exception>
    internal IReductionSystem GetReductionSystem() {
      if (this.reductionSystem == null) {
        // The lock is static and shared by all projects. It only guards against two threads
        // creating this project's system at the same time. Once created, the system is cached for
        // the life of the project, and later changes to ReductionSystemID have no effect.
        lock (ProProject.reductionSystemLock) {
          if (this.reductionSystem == null) {
            if (this.parameters == null) {
              throw new InvalidOperationException(String.Format(Resources.
                ExceptionMsgParametersObjectMustBeSet, "Parameters"));
            }
            String systemID = this.parameters.ReductionSystemID;
            if (String.IsNullOrEmpty(systemID)) {
              throw new ParameterException("ReductionSystemID");
            }
            IReductionModule module;
            // An ID with the "<SpecificReduction>" prefix is sent to the specific module with the
            // prefix removed. For example, "<specificreduction>ABC" becomes "ABC", since the match
            // ignores case. Any other ID goes to the universal module.
            if (systemID.StartsWith("<SpecificReduction>", StringComparison.InvariantCultureIgnoreCase)) {
              systemID = systemID.Substring("<SpecificReduction>".Length);
              module = new SpecificReductionModule();
            } else {
              module = new UniversalReductionModule();
            }
            // Get  the specified reduction system.
            this.reductionSystem = module.GetReductionSystem(systemID);
            // The module returns null for an unknown ID, and that is turned into
            // NoReductionSystemException naming both the ID and the module.
            if (this.reductionSystem == null) {
              throw new NoReductionSystemException(systemID, module.Name);
            }
          }
        }
      }
      return this.reductionSystem;
    }

    /// <summary>
    /// Inserts a new coordinate into the project.
    /// </summary>
    /// <param name="coordinate">The coordinate out of the project.</param>
    public void AddCoordinate(DatCoordinate coordinate) {
      validationDone = false;
      this.coordinates.Add(coordinate);
    }

    /// <summary>
    /// Gets a coordinate out of the project.
    /// </summary>
    /// <param name="ID">The coordinate id.</param>
    /// <returns>
    /// A <see cref="DatCoordinate"/> object.
    /// </returns>
    public DatCoordinate GetCoordinate(Int64 ID) {
      if (!this.coordinates.Contains(ID)) {
        return null;
      }
      // Uses the contains check so that an unknown ID yields null instead of the indexer's
      // behaviour.
      return this.coordinates[ID];
    }

    /// <summary>
    /// Gets a value indicating whether the project contains a coordinate.
    /// </summary>
    /// <param name="ID">The coordinate ID.</param>
    /// <returns>
    /// <c>True</c>, if the project contains the coordinate, else <c>False</c>.
    /// </returns>
    public bool ContainsCoordinate(Int64 ID) {
      return this.coordinates.Contains(ID);
    }

    /// <summary>
    /// Checks if the project is valid.
    /// </summary>
    /// <returns>
    /// <c>True</c>, if the project is valid, else <c>False</c>.
    /// </returns>
    internal bool Validate() {
      bool valid = true;

      // IsValid returns true or throws, so this line never sets valid to false. Its exceptions
      // reach the caller.
      if (!IsValid) {
        valid = false;
      }

      // All three checks run even after one fails, so each collection can add its own messages.
      if (!sessions.Validate()) {
        valid = false;
      }

      if (!controlDistances.Validate()) {
        valid = false;
      }

      // validate the messages list
      if (messages.Count > 0) {
        // Error-level messages left from earlier steps also make the project invalid.
        foreach (CalculationMessage msg in messages) {
          if (msg.Level == MessageLevel.Error) {
            valid = false;
            break;
          }
        }
      }
      // The flag is set only when validation succeeds. After a failed ValidateStrict, Approximate and
      // Compensate validate again.
      this.validationDone = valid;
      return valid;
    }

    /// <summary>
    /// Checks if the project is valid.
    /// <para>
    /// Like the <see cref="Validate"/> method, but throws ab exception if the project is not valid.
    /// </para>
    /// </summary>
    /// <exception cref="InvalidDataValidationException">If the validation result is false.</exception>
    public void ValidateStrict() {
      if (!this.Validate()) {
        throw new InvalidDataValidationException();
      }
    }

    /// <summary>
    /// Inserts a new session into the project.
    /// </summary>
    /// <param name="session">The session.</param>
    public void AddSession(DatSession session) {
      validationDone = false;
      sessions.Add(session);
    }

    /// <summary>
    /// Adds the specified control distance.
    /// </summary>
    /// <param name="controlDistance">The control distance.</param>
    public void AddControlDistance(DatControlDistance controlDistance) {
      validationDone = false;
      this.controlDistances.Add(controlDistance);
    }

    /// <summary>
    /// Gets the control distance.
    /// </summary>
    /// <param name="ID">The id.</param>
    /// <returns>
    /// A <see cref="DatControlDistance"/>.
    /// </returns>
    public DatControlDistance GetControlDistance(Int64 ID) {
      // There is no contains check here, unlike GetCoordinate. An unknown ID gives whatever the
      // collection indexer does.
      return this.controlDistances[ID];
    }

    /// <summary>
    /// Gets a value indicating whether this project contains specified control distance.
    /// </summary>
    /// <param name="ID">The id.</param>
    /// <returns>
    ///   <c>true</c> if controlDistances contains the specified ID; otherwise, <c>false</c>.
    /// </returns>
    public bool ContainsControlDistance(Int64 ID) {
      return this.controlDistances.Contains(ID);
    }

    /// <summary>
    /// Does the point approximation for this project.
    /// <para>
    /// Different section types.
    /// </para>
    /// </summary>
    /// <param name="determination">Specifies the parts of the compensation.</param>
    public void Approximate(Determinations determination) {
      if (!validationDone) {
        this.ValidateStrict();
      }

      // Results are cleared before the reduction-mode check, so a call that throws still discards
      // earlier compensations.
      ClearResults();

      switch (determination) {
        case Determinations.PlanimetryWithoutDistanceReduction:
        case Determinations.AltimetryWithoutDistanceReduction:
          // The requested determination must match Parameters.ReduceDistance, or the call throws.
          // Any other enum value passes without a check.
          if (this.Parameters.ReduceDistance) {
            throw new InvalidOperationException("The project distance reduction parameter do not allow no distance reduction.");
          }
          break;
        case Determinations.PlanimetryWithDistanceReduction:
        case Determinations.AltimetryWithDistanceReduction:
        case Determinations.PlanimetryAltimetryWithDistanceReduction:
          if (!this.Parameters.ReduceDistance) {
            throw new InvalidOperationException("The project distance reduction parameter do not allow a distance reduction.");
          }
          break;
      }

      Approximation approx = new Approximation(determination, this);

      approx.CalculateApproximation();

      return;
    }

    /// <summary>
    /// Does the point compensation for this project.
    /// <para>
    /// Different section types.
    /// </para>
    /// </summary>
    /// <param name="isHorizontal">if set to <c>True</c> horizontal compensation.</param>
    /// <returns>A <see cref="ResCompensation"/> object.</returns>
    public ResCompensation Compensate(bool isHorizontal) {
      if (!validationDone) {
        this.ValidateStrict();
      }

      // A missing approximation only adds a warning. The compensation still runs, starting from
      // the coordinates as they are.
      if (isHorizontal) {
        if (!approximationHorizontalDone) {
          CalculationMessage msg = new CalculationMessage(MessageLevel.Warning, Autodesk.Map.IM.Modules.Survey.PointCalculation.Properties.Resources.Warning_NoApproximationCalculationForThisProjectIsDone);
          msg.InsertElements(this.ID, ElementType.Project);
          this.InsertMessage(msg);
        }
      } else {
        if (!approximationVerticalDone) {
          CalculationMessage msg = new CalculationMessage(MessageLevel.Warning, Autodesk.Map.IM.Modules.Survey.PointCalculation.Properties.Resources.Warning_NoVerticalApproximationCalculationForThisProjectIsDone);
          msg.InsertElements(this.ID, ElementType.Project);
          this.InsertMessage(msg);
        }
      }

      Compensation com = new Compensation(this, isHorizontal);

      // Compute has to come before ComputeFinally. Control distances are computed only for
      // horizontal runs.
      com.Compute();                 // weight, correction
      com.ComputeFinally();
      if (isHorizontal) {
        com.CalculateControlDistances();
      }
      // Each call appends a new result, so repeated compensations build up until the next
      // Approximate clears them.
      this.resultCompensations.Add(com.CompensationResult);

      return com.CompensationResult;
    }
    #endregion

    /// <summary>
    /// The information of the ProProject.
    /// </summary>
    public struct Information {
      /// <summary>
      /// The id of the project.
      /// </summary>
      internal long projectID;

      /// <summary>
      /// The name of the user.
      /// </summary>
      internal string userName;

      /// <summary>
      /// The date the project was created.
      /// </summary>
      internal DateTime creationDate;

      /// <summary>
      /// The description.
      /// </summary>
      internal String description;

      /// <summary>
      /// The input object number.
      /// </summary>
      internal long inputNumber;

      /// <summary>
      /// The output object number.
      /// </summary>
      internal long outputNumber;
    }
  }
}
