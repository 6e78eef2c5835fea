namespace Autodesk.Map.IM.Modules.Survey.PointCalculation
{
	using System;
	using System.Collections.Generic;
	using Autodesk.Map.IM.Collections.Generic;
	using Autodesk.Map.IM.Modules.Survey.PointCalculation.Exceptions;
	using Autodesk.Map.IM.Modules.Survey.PointCalculation.Matrices;
	using Autodesk.Map.IM.Modules.Survey.PointCalculation.Properties;

	/// <summary>
	/// Class for performing points' compensation operations.
	/// </summary>
	internal class Compensation
	{
		// lower bound when the values must be converted to zero (other than Math.Min and Math.Max)
		private const double IntReliabilityIndicatorsMinThreshold = 1e-7;

		// Maximum value allowed for the quotient (wi)
		private const double WiThreshold = 10000.0;

		// Maximum value allowed for the nabla quotient
		private const double NablaiThreshold = 100000.0;

		// Maximum value allowed for the ground reliability (gi)
		private const double GiThreshold = 10000.0;

		// Maximum value allowed for quotient ema, emb, ema/emb and emh
		private const double EmThreshold = 10000.0;

		// Maximum value allowed for the standard deviation quotient (v'Pv)/(f)
		private const double NThreshold = 10000.0;

		// Maximum value allowed for the quotient (v'Pv)/(f)
		private const double QuotientThreshold = 10000.0;

		// Maximum value allowed for the deviation
		private const double DeviationThreshold = 10000.0;

		// Default value for the bearing 
		private const double DefaultBearing = 0.0;

		// Minimum value allowed for the deviation of the group, in [m] or [rad]
		private const double DeviationGroupMin = 1.0e-5;

		// Minimum value allowed for the angle deviation of the group, in [rad]
		private const double AngleDeviationGroupMin = 1.57e-7;

		/// <summary>
		/// The project object to which this compensation object is attached.
		/// </summary>
		private ProProject project;

		/// <summary>
		/// The parameters for the compensation process.
		/// </summary>
		private Parameters parameters;

		/// <summary>
		/// All compensation results of satellite data processing.
		/// </summary>
		private ResCompensation resultCompensation;

		/// <summary>
		/// The project coordinates for which the modifications are pending.
		/// </summary>
		private DatCoordinates coordinates;

		/// <summary>
		/// The project sessions for which the modifications are pending.
		/// </summary>
		private DatSessions sessions;

		/// <summary>
		/// Collection of point objects with corresponding unknowns used in compensation.
		/// </summary>
		private List<DatCoordinate> unknownCoords;

		/// <summary>
		/// The dictionary containing the list of unknown coordinates position in the unknowns matrix.
		/// </summary>
		private System.Collections.Generic.Dictionary<long, int> unknownCoordPos;

		/// <summary>
		/// The list containing all session objects that have orientation unknowns.
		/// </summary>
		private List<DatSession> unknownOrientSessions;

		/// <summary>
		/// The list containing all session objects that have transformation parameters unknowns.
		/// </summary>
		private List<DatSession> unknownTransSessions;

		/// <summary>
		/// Collection of measurement objects with corresponding unknowns used in compensation.
		/// </summary>
		private List<DatMeasure> observationMeasures;

		/// <summary>
		/// The dictionary containing the position of unknown type by index in unknowns matrix.
		/// </summary>
		private System.Collections.Generic.Dictionary<int, UnknownType> unknownTypePosition;

		/// <summary>
		/// All unknowns
		/// </summary>
		private int unknownsNumber;

		/// <summary>
		/// Number of all unknown coordinates
		/// </summary>
		private int unknownCoordsNumber;

		/// <summary>
		/// Number of all unknown altitudes
		/// </summary>
		private int unknownAltitudesNumber;

		/// <summary>
		/// Whether the unknowns are determined
		/// </summary>
		private bool isDetermined;

		/// <summary>
		/// Number of all orientation unknowns
		/// </summary>
		private int orientationUnknownsNumber;

		/// <summary>
		/// Total number of observations
		/// </summary>
		private int observationsNumber;

		/// <summary>
		/// Number of used Gps Sessions
		/// </summary>
		private int gpsSessionsNumber;

		/// <summary>
		/// The number of transformation parameters used in the compensation process.
		/// </summary>
		private int transformationParametersNumber;

		/// <summary>
		/// The Degree of Freedom
		/// </summary>
		private int freedomDegrees;

		/// <summary>
		/// The compensation original matrix
		/// </summary>
		private Matrix compensationMatrix;

		/// <summary>
		/// The matrix containing the weight factors of total observations used in the compensation process.
		/// </summary>
		private Matrix observationsWeightMatrix;

		/// <summary>
		/// The vector containing the approximate residues of the total observations.
		/// </summary>
		private Matrix approximateResidualsMatrix;

		/// <summary>
		/// The vector containing the unknowns displacement to compute.
		/// </summary>
		private Matrix displacementUnknownsMatrix;

		/// <summary>
		/// The vector containing the compensated residues to compute.
		/// </summary>
		private Matrix compensatedResidualsMatrix;

		/// <summary>
		/// The matrix containing covariances of the points' positions and the transformation parameters to compute. 
		/// </summary>
		private Matrix unknownsCovarianceMatrix;

		/// <summary>
		/// The matrix containing variances and covariances of the total observations residues to compute.
		/// </summary>
		private Matrix residualsCovarianceMatrix;

		/// <summary>
		/// The vector containing the compensated values of the total unknowns.
		/// </summary>
		private Matrix compensatedUnknownsMatrix;

		/// <summary>
		/// The vector containing the total approximate unknowns.
		/// </summary>
		private Matrix approximateUnknownsMatrix;

		/// <summary>
		/// The collection of observation groups contained in the project.
		/// </summary>
		private DatGroups observationGroups;

		/// <summary>
		/// The list of group identifications for the observation contained in the project.
		/// </summary>
		private List<GroupKey> observationGroupIdsCollection;

		/// <summary>
		/// The collection of variances and covariances of the residues.
		/// </summary>
		private double[] ziIndicatorsCollection;

		/// <summary>
		/// The collection of reliability quotients of the observations.
		/// </summary>
		private double[] wiIndicatorsCollection;

		/// <summary>
		/// The collection of reliability quotients of the observations, nabla.
		/// </summary>
		private double[] nablaIndicatorsCollection;

		/// <summary>
		/// The collection of eliminating observations.
		/// </summary>
		private double[] giIndicatorsCollection;

		/// <summary>
		/// The collection of the semi-major axes of the error ellipse of the points.
		/// </summary>
		private double[] emaCollection;

		/// <summary>
		/// The collection of the semi-minor axes of the error ellipse of the points.
		/// </summary>
		private double[] embCollection;

		/// <summary>
		/// The collection of the bearings for the semi-major axes of the points.
		/// </summary>
		private double[] bearingEmaCollection;

		/// <summary>
		/// The collection of the height error of the points.
		/// </summary>
		private double[] emhCollection;

		/// <summary>
		/// The collection of the standard deviation of the orientation factors of all the GPS sessions.
		/// </summary>
		private double[] orientationMeanErrorsCollection;

		/// <summary>
		/// The collection of the standard deviation of the transformation parameter factors of all the GPS sessions.
		/// </summary>
		private double[] transformationMeanErrorsCollection;

		/// <summary>
		/// The collection of the semi-major axes of the reliability ellipse of the points.
		/// </summary>
		private double[] naCollection;

		/// <summary>
		/// The collection of observations that generate the semi-major axis of the reliability ellipse.
		/// </summary>
		private DatMeasure[] observationNAArray;

		/// <summary>
		/// The collection of the semi-minor axes of the reliability ellipse of the points.
		/// </summary>
		private double[] nbCollection;

		/// <summary>
		/// The collection of observations that generate the semi-minor axis of the reliability ellipse.
		/// </summary>
		private DatMeasure[] observationNBArray;

		/// <summary>
		/// The collection of the bearings of semi-major axes of the reliability ellipse of the points.
		/// </summary>
		private double[] bearingNaCollection;

		/// <summary>
		/// The collection of heights of points' reliability indicator.
		/// </summary>
		private double[] nhCollection;

		/// <summary>
		/// The collection of observations that generate the height of points' reliability indicator.
		/// </summary>
		private DatMeasure[] observationNHArray;

		/// <summary>
		/// Compensation standard deviation
		/// </summary>
		private double compensationMeanError;

		/// <summary>
		/// number of iterations
		/// </summary>
		private int iterationsNumber;

		/// <summary>
		/// the maximum number of iterations
		/// </summary>
		private int maxIterations;

		/// <summary>
		/// Maximum limit of coordinates increments between iterations
		/// </summary>
		private double coordinatesIncreaseLimit;

		/// <summary>
		///Maximum value of wi
		/// </summary>
		private double maxWI;

		/// <summary>
		/// The number of measurements which have wi greater than the maximum value of wi
		/// </summary>
		private int exceedingWIObservationsNumber;

		/// <summary>
		/// Probability of the type II error
		/// </summary>
		private double errorSecondType;

		/// <summary>
		/// Non centrality parameter 
		/// </summary>
		private double nonCentralityParameter;

		/// <summary>
		/// Probability of the global test
		/// </summary>
		private double globalTestProbability;

		/// <summary>
		/// Specifies if the compensation is of geometric (planimetry) or of topographic (altimetry) type.
		/// </summary>
		private bool isHorizontal;

		/// <summary>
		/// Specifies if the iterations converged.
		/// </summary>
		private bool hasConverged;

		/// <summary>
		/// Specifies if the initial compensation has been carried out.
		/// </summary>
		private bool isInitialComputationDone;

		/// <summary>
		/// Type of unknown
		/// </summary>
		internal enum UnknownType
		{
			/// <summary>East coordinate of unknown point</summary>
			CoordinateEast,

			/// <summary>North coordinate of unknown point</summary>
			CoordinateNorth,

			/// <summary>Orientation of terrestrial session</summary>
			OrientationSession,

			/// <summary>Deltas E of GPS or survey session</summary>
			TransformationDeltaE,

			/// <summary>Deltas N of GPS or survey session</summary>
			TransformationDeltaN,

			/// <summary>Rotation 1 of GPS or survey session</summary>
			TransformationRot1,

			/// <summary>Rotation 2 of GPS or survey session</summary>
			TransformationRot2,

			/// <summary>Scale factor East of GPS session</summary>
			TransformationScaleE,

			/// <summary>Scale factor North of GPS session</summary>
			TransformationScaleN,

			/// <summary>Altitude of unknown coordinate</summary>
			CoordinateHeight,

			/// <summary>Rotation of levelling session along local East-axe</summary>
			TransformationRotE,

			/// <summary>Rotation of levelling session along local North-axe</summary>
			TransformationRotN,

			/// <summary>Delta h of levelling session</summary>
			TransformationDeltaH
		}

		#region Public interface

		// Constructors

		/// <summary>
		/// Initializes a new instance of the <see cref="Compensation"/> class.
		/// </summary>
		/// <param name="project">The pro project.</param>
		/// <param name="isHorizontal">if set to <c>true</c> the geometric compensation is carried out, not the topographic one.</param>
		internal Compensation(ProProject project, bool isHorizontal)
		{
			this.project = project;
			this.parameters = project.Parameters;
			this.coordinates = project.Coordinates;
			this.sessions = project.Sessions;
			this.isHorizontal = isHorizontal;
			Initialize();
		}

		/// <summary>
		/// Gets the compensation result.
		/// </summary>
		internal ResCompensation CompensationResult
		{
			get
			{
				return resultCompensation;
			}
		}

		/// <summary>
		/// Gets pending parameter - number of iterations.
		/// </summary>
		internal int NumberOfIterations
		{
			get
			{
				return iterationsNumber;
			}
		}

		/// <summary>
		/// Get or set the number of estimated unknowns.
		/// </summary>
		internal int NumberOfUnknowns
		{
			get
			{
				return unknownsNumber;
			}
			set
			{
				unknownsNumber = value;
			}
		}

		/// <summary>
		/// Get or set the numbers of estimated unknown coordinates. 
		/// Is equal to the number of coordinates times 2 (since two coordinates).
		/// </summary>
		internal int NumberOfUnknownCoordinates
		{
			get
			{
				return unknownCoordsNumber;
			}
			set
			{
				unknownCoordsNumber = value;
			}
		}

		/// <summary>
		/// Gets or sets the number of unknown altitudes (for altimetry compensation only).
		/// </summary>
		internal int NumberOfUnknownAltitudes
		{
			get
			{
				return unknownAltitudesNumber;
			}
			set
			{
				unknownAltitudesNumber = value;
			}
		}

		/// <summary>
		/// Get or set the number of estimated unknown orientation (number of unknown sessions).
		/// </summary>
		internal int NumberOfOrientationUnknowns
		{
			get
			{
				return orientationUnknownsNumber;
			}
			set
			{
				orientationUnknownsNumber = value;
			}
		}

		/// <summary>
		/// Get or set number of observations.
		/// </summary>
		internal int NumberOfObservations
		{
			get
			{
				return observationsNumber;
			}
			set
			{
				observationsNumber = value;
			}
		}

		/// <summary>
		/// Gets the number of observations that exceed the maximum wi limit.
		/// </summary>
		internal int NumberOfExceedingMaxWIObservations
		{
			get
			{
				return this.exceedingWIObservationsNumber;
			}
		}

		/// <summary>
		/// Get or set number of Gps Sessions.
		/// </summary>
		internal int NumberOfGpsSessions
		{
			get
			{
				return gpsSessionsNumber;
			}
			set
			{
				gpsSessionsNumber = value;
			}
		}

		/// <summary>
		/// Gets or sets the number of transformation parameters of all selected sessions.
		/// </summary>
		internal int NumberOfTransformationParameters
		{
			get
			{
				return transformationParametersNumber;
			}
			set
			{
				transformationParametersNumber = value;
			}
		}

		/// <summary>
		/// Gets the Degree of Freedom.
		/// </summary>
		internal int DegreesOfFreedom
		{
			get
			{
				return freedomDegrees;
			}
		}

		/// <summary>
		/// Gets if compensation is performed for underdetermined unknowns.
		/// </summary>
		internal bool IsDeterminedStatus
		{
			get
			{
				return isDetermined;
			}
		}

		/// <summary>
		/// Gets the collection of unknown points with corresponding unknowns.
		/// </summary>
		internal ICollection<DatCoordinate> UnknownCoordinates
		{
			get
			{
				return unknownCoords;
			}
		}

		/// <summary>
		/// Gets the collection of session objects that have orientation unknowns.
		/// </summary>
		internal ICollection<DatSession> UnknownOrientationSessions
		{
			get
			{
				return unknownOrientSessions;
			}
		}

		/// <summary>
		/// Gets the collection of session objects that have transformation parameters unknowns.
		/// </summary>
		internal ICollection<DatSession> UnknownTransformationSessions
		{
			get
			{
				return unknownTransSessions;
			}
		}

		/// <summary>
		/// Gets the collection of measurement objects with corresponding unknowns.
		/// </summary>
		internal ICollection<DatMeasure> ObservationMeasures
		{
			get
			{
				return observationMeasures;
			}
		}

		#region Methods

		/// <summary>
		/// Computes all needed things finally the compensation cycle.
		/// </summary>
		/// <remarks>This method must be called after a compensation operation has been done.</remarks>
		internal void ComputeFinally()
		{
			CalculationMessage msg;
			if (hasConverged)
			{
				msg = new CalculationMessage(MessageLevel.Notice, Resources.Notice_Compensation_is_converged);
				project.InsertMessage(msg);
			}
			else
			{
				msg = new CalculationMessage(MessageLevel.Notice, Resources.Notice_Compensation_is_not_converged);
				project.InsertMessage(msg);
			}

			// Residuals are v = A·dx − l using the displacement from the last iteration, so
			// ComputeFinally must follow at least one Iterate call; before that the matrices are
			// null or hold the initial placeholder displacement.
			compensatedResidualsMatrix = compensationMatrix * displacementUnknownsMatrix - approximateResidualsMatrix;
			Matrix aux = compensatedResidualsMatrix.Transpose();
			aux *= observationsWeightMatrix;
			Matrix result = aux * compensatedResidualsMatrix;

			// The a-posteriori standard deviation is sqrt(v'Pv / (n − u)). When observations equal
			// unknowns the divisor is zero, so the result is NaN or infinity rather than an
			// exception. Example: v'Pv = 8 with 12 observations and 10 unknowns gives sqrt(8 / 2)
			// = 2.
			compensationMeanError = System.Math.Sqrt(result[0, 0] / (observationsNumber - unknownsNumber));

			Matrix auxA = compensationMatrix.Transpose() * observationsWeightMatrix;
			Matrix calCovarXX = auxA * compensationMatrix;
			// Qxx is the inverse of the normal matrix A'PA. It is kept only until the mean errors
			// are computed, then released.
			unknownsCovarianceMatrix = calCovarXX.Invert();

			Matrix calP1 = compensationMatrix * unknownsCovarianceMatrix;
			// Only the diagonal of A·Qxx·A' is built, because the reliability loop reads just the
			// diagonal of the residual covariance.
			Matrix calP2 = calP1.MultiplyToLazyDiagonal(compensationMatrix.Transpose());
			Matrix calPII = observationsWeightMatrix.Invert();

			// Qvv = P⁻¹ − A·Qxx·A'. Its diagonal drives zi, wi and nabla, so it must exist before
			// ComputeInternalReliability and is dropped right after.
			residualsCovarianceMatrix = calPII - calP2;

			ComputeInternalReliability();

			// Qvv is released here to free memory. Nothing after this point may read
			// residualsCovarianceMatrix.
			residualsCovarianceMatrix = null;

			// Qxx·A'·P maps an observation error onto the unknowns. External reliability scales
			// its columns by each observation's nabla, so the internal reliability step must run
			// first.
			Matrix matrixQxxAtP = unknownsCovarianceMatrix * auxA;

			//Compute the external reliability
			ComputeExternalReliability(matrixQxxAtP);

			// compute MS
			if (isHorizontal)
			{
				emaCollection = new double[unknownCoordsNumber / 2];
				embCollection = new double[unknownCoordsNumber / 2];
				bearingEmaCollection = new double[unknownCoordsNumber / 2];
				orientationMeanErrorsCollection = new double[orientationUnknownsNumber];
			}

			if (!isHorizontal)
			{
				emhCollection = new double[unknownAltitudesNumber];
			}

			// The transformation array is sized for both modes. Its order follows the "New"
			// parameters in unknownTransSessions, which the session loop below relies on.
			transformationMeanErrorsCollection = new double[transformationParametersNumber];

			ComputeMeanErrors();
			unknownsCovarianceMatrix = null;

			// update parameters
			UpdateParametersFinal();

			// compute chi2-probability
			GlobalTest();

			ResCompensation tmpResCompensation = new ResCompensation(project);
			tmpResCompensation.IsHorizontal = this.isHorizontal;
			resultCompensation = tmpResCompensation;
			if (isHorizontal)
			{
				tmpResCompensation.MeasureCount = this.NumberOfObservations;
				tmpResCompensation.UnknownCount = this.NumberOfUnknowns;
				tmpResCompensation.CompensatedS0Value = this.compensationMeanError;
				tmpResCompensation.Chi2Test = this.globalTestProbability;
				tmpResCompensation.IterationCount = this.NumberOfIterations;
			}
			else
			{
				tmpResCompensation.MeasureCountForAlt = this.NumberOfObservations;
				tmpResCompensation.UnknownCountForAlt = this.NumberOfUnknowns;
				tmpResCompensation.CompensatedS0ValueForAlt = this.compensationMeanError;
				tmpResCompensation.Chi2TestForAlt = this.globalTestProbability;
				tmpResCompensation.IterationCountForAlt = this.NumberOfIterations;
			}

			// store unknown orientation results
			if (isHorizontal && unknownOrientSessions.Count > 0)
			{
				// Orientation unknowns sit directly after the coordinate unknowns, so the matrix
				// index starts at unknownCoordsNumber and the mean-error index is offset by the
				// same amount.
				int tmpIndex = unknownCoordsNumber;
				foreach (DatSession tmp in unknownOrientSessions)
				{
					ResSession resultSession = new ResSession(tmp);
					resultSession.Orientation = compensatedUnknownsMatrix[tmpIndex, 0];
					resultSession.StdOrientation = Tool.ConvertAngleCCToInternal(orientationMeanErrorsCollection[tmpIndex - unknownCoordsNumber]);
					tmpIndex++;
					tmpResCompensation.ResultSessions.Add(resultSession);
				}
			}

			ResSession resultSessionTmp;

			// store sessions results
			// initialize statistics
			double sigmaDeltaE2 = 0.0, sigmaDeltaN2 = 0.0, sigmaRot1 = 0.0, sigmaRot2 = 0.0, sigmaScaleE = 0.0, sigmaScaleN = 0.0;
			double sigmaRotE = 0.0, sigmaRotN = 0.0, sigmaDeltaH = 0.0;
			double sigmaDeltaEtmp, sigmaDeltaNtmp, sigmaRot1tmp, sigmaRot2tmp, sigmaScaleEtmp, sigmaScaleNtmp;
			double sigmaRotEtmp, sigmaRotNtmp, sigmaDeltaHtmp;
			// This index advances only on "New" parameters, in the same E, N, Rot1, Rot2, ScaleE,
			// ScaleN (or RotE, RotN, DeltaH) order used when the unknowns were laid out. Changing
			// either order misaligns the standard deviations.
			int transParametersPosition = 0;
			foreach (DatSession tmpSession in unknownTransSessions)
			{
				resultSessionTmp = new ResSession(tmpSession);
				tmpResCompensation.ResultSessions.Add(resultSessionTmp);

				if (this.isHorizontal)
				{
					// deltae
					sigmaDeltaEtmp = double.NaN;
					if (tmpSession.IsDeltaENew)
					{
						sigmaDeltaEtmp = Tool.ConvertLengthMMToInternal(transformationMeanErrorsCollection[transParametersPosition]);
						sigmaDeltaE2 = sigmaDeltaEtmp;
						transParametersPosition++;
					}
					else if (tmpSession.IsDeltaESameAsPrevious)
					{
						sigmaDeltaEtmp = sigmaDeltaE2;
					}

					// deltan
					sigmaDeltaNtmp = double.NaN;
					if (tmpSession.IsDeltaNNew)
					{
						sigmaDeltaNtmp = Tool.ConvertLengthMMToInternal(transformationMeanErrorsCollection[transParametersPosition]);
						sigmaDeltaN2 = sigmaDeltaNtmp;
						transParametersPosition++;
					}
					else if (tmpSession.IsDeltaNSameAsPrevious)
					{
						sigmaDeltaNtmp = sigmaDeltaN2;
					}

					// rot1
					sigmaRot1tmp = double.NaN;
					if (tmpSession.IsRot1New)
					{
						sigmaRot1tmp = Tool.ConvertAngleCCToInternal(transformationMeanErrorsCollection[transParametersPosition]);
						sigmaRot1 = sigmaRot1tmp;
						transParametersPosition++;
					}
					else if (tmpSession.IsRot1SameAsPrevious)
					{
						sigmaRot1tmp = sigmaRot1;
					}

					// rot2
					sigmaRot2tmp = double.NaN;
					if (tmpSession.IsRot2New)
					{
						sigmaRot2tmp = Tool.ConvertAngleCCToInternal(transformationMeanErrorsCollection[transParametersPosition]);
						sigmaRot2 = sigmaRot2tmp;
						transParametersPosition++;
					}
					else if (tmpSession.IsRot2SameAsPrevious)
					{
						sigmaRot2tmp = sigmaRot2;
					}

					// scalee
					sigmaScaleEtmp = double.NaN;
					// Scale factors are stored without unit conversion, unlike the lengths and
					// angles.
					if (tmpSession.IsScaleENew)
					{
						sigmaScaleEtmp = transformationMeanErrorsCollection[transParametersPosition];
						sigmaScaleE = sigmaScaleEtmp;
						transParametersPosition++;
					}
					else if (tmpSession.IsScaleESameAsPrevious)
					{
						sigmaScaleEtmp = sigmaScaleE;
					}

					// scalen
					sigmaScaleNtmp = double.NaN;
					if (tmpSession.IsScaleNNew)
					{
						sigmaScaleNtmp = transformationMeanErrorsCollection[transParametersPosition];
						sigmaScaleN = sigmaScaleNtmp;
						transParametersPosition++;
					}
					else if (tmpSession.IsScaleNSameAsPrevious)
					{
						sigmaScaleNtmp = sigmaScaleN;
					}

					resultSessionTmp.DeltaE = tmpSession.CompensateDeltaE;
					resultSessionTmp.StdDeltaE = sigmaDeltaEtmp;
					resultSessionTmp.DeltaN = tmpSession.CompensateDeltaN;
					resultSessionTmp.StdDeltaN = sigmaDeltaNtmp;
					resultSessionTmp.Rot1 = tmpSession.CompensateRot1;
					resultSessionTmp.StdRot1 = sigmaRot1tmp;
					resultSessionTmp.Rot2 = tmpSession.CompensateRot2;
					resultSessionTmp.StdRot2 = sigmaRot2tmp;
					resultSessionTmp.ScaleE = tmpSession.CompensateScaleE;
					resultSessionTmp.StdScaleE = sigmaScaleEtmp;
					resultSessionTmp.ScaleN = tmpSession.CompensateScaleN;
					resultSessionTmp.StdScaleN = sigmaScaleNtmp;
				}
				else
				{
					// In the vertical mode an unused parameter reports 0.0 rather than NaN.
					sigmaRotEtmp = 0.0;
					if (tmpSession.IsRotENew)
					{
						sigmaRotEtmp = Tool.ConvertAngleCCToInternal(transformationMeanErrorsCollection[transParametersPosition]);
						sigmaRotE = sigmaRotEtmp;
						transParametersPosition++;
					}
					else if (tmpSession.IsRotESameAsPrevious)
					{
						sigmaRotEtmp = sigmaRotE;
					}

					sigmaRotNtmp = 0.0;
					if (tmpSession.IsRotNNew)
					{
						sigmaRotNtmp = Tool.ConvertAngleCCToInternal(transformationMeanErrorsCollection[transParametersPosition]);
						sigmaRotN = sigmaRotNtmp;
						transParametersPosition++;
					}
					else if (tmpSession.IsRotNSameAsPrevious)
					{
						sigmaRotNtmp = sigmaRotN;
					}

					sigmaDeltaHtmp = 0.0;
					if (tmpSession.IsDeltaHNew)
					{
						sigmaDeltaHtmp = Tool.ConvertLengthMMToInternal(transformationMeanErrorsCollection[transParametersPosition]);
						sigmaDeltaH = sigmaDeltaHtmp;
						transParametersPosition++;
					}
					else if (tmpSession.IsDeltaHSameAsPrevious)
					{
						sigmaDeltaHtmp = sigmaDeltaH;
					}

					resultSessionTmp.DeltaH = tmpSession.CompensateDeltaH;
					resultSessionTmp.StdDeltaH = sigmaDeltaHtmp;
					resultSessionTmp.RotE = tmpSession.CompensateRotE;
					resultSessionTmp.StdRotE = sigmaRotEtmp;
					resultSessionTmp.RotN = tmpSession.CompensateRotN;
					resultSessionTmp.StdRotN = sigmaRotNtmp;
				}
			}

			// stores measurements results
			int r = 0;
			foreach (DatMeasure measure in observationMeasures)
			{
				ResMeasure resultMeasure = new ResMeasure(measure);
				tmpResCompensation.ResultMeasures.Add(resultMeasure);

				// Angle indicators are converted from the angular internal unit and the others
				// from millimetres; the choice depends only on the measure type.
				bool isAngleMeasure = Tool.IsAngleMeasure(measure.Type);

				resultMeasure.ZI = this.GetZI(r);
				resultMeasure.WI = this.GetWI(r);
				if (isAngleMeasure)
				{
					resultMeasure.VI = Tool.ConvertAngleCCToInternal(this.GetVI(r));
					resultMeasure.NABLAI = Tool.ConvertAngleCCToInternal(this.GetNablai(r));
					resultMeasure.GI = Tool.ConvertAngleCCToInternal(this.GetGI(r));
				}
				else
				{
					resultMeasure.VI = Tool.ConvertLengthMMToInternal(this.GetVI(r));
					resultMeasure.NABLAI = Tool.ConvertLengthMMToInternal(this.GetNablai(r));
					resultMeasure.GI = Tool.ConvertLengthMMToInternal(this.GetGI(r));
				}

				r++;
			}

			// store coordinates results
			int n;
			if (isHorizontal)
			{
				n = 0;
				// n follows unknownCoords order, which matches the pair index used for the ellipse
				// and reliability arrays.
				foreach (DatCoordinate tmpCoord in unknownCoords)
				{
					ResCoordinate resultCoordinate = new ResCoordinate(tmpCoord);
					resultCoordinate.EastingCompensation = tmpCoord.EastingCompensation;
					resultCoordinate.NorthingCompensation = tmpCoord.NorthingCompensation;
					resultCoordinate.EMA = Tool.ConvertLengthMMToInternal(emaCollection[n]);
					resultCoordinate.EMB = Tool.ConvertLengthMMToInternal(embCollection[n]);
					resultCoordinate.EllipseBearing = bearingEmaCollection[n];
					resultCoordinate.NA = Tool.ConvertLengthMMToInternal(naCollection[n]);
					resultCoordinate.NB = Tool.ConvertLengthMMToInternal(nbCollection[n]);
					resultCoordinate.ReliabilityBearing = bearingNaCollection[n];
					resultCoordinate.MeasureForNA = observationNAArray[n];
					resultCoordinate.MeasureForNB = observationNBArray[n];
					n++;
					tmpResCompensation.ResultCoordinates.Add(resultCoordinate);
				}
			}
			else
			{
				n = 0;
				foreach (DatCoordinate tmpCoord in unknownCoords)
				{
					ResCoordinate resultCoordinate = new ResCoordinate(tmpCoord);
					resultCoordinate.HeightCompensation = tmpCoord.HeightCompensation;
					resultCoordinate.EMH = Tool.ConvertLengthMMToInternal(emhCollection[n]);
					resultCoordinate.NH = Tool.ConvertLengthMMToInternal(nhCollection[n]);
					resultCoordinate.MeasureForNH = observationNHArray[n];
					n++;
					tmpResCompensation.ResultCoordinates.Add(resultCoordinate);
				}
			}

			// stores groups results
			foreach (DatGroup tmpGroup in observationGroups.Values)
			{
				// Only groups that match the current mode (planimetry or altimetry) are reported;
				// the others are skipped.
				if (isHorizontal)
				{
					if (!Tool.IsHorizontalTypeGroup(tmpGroup.ID.Type))
					{
						continue;
					}
				}
				else
				{
					if (!Tool.IsVerticalTypeGroup(tmpGroup.ID.Type))
					{
						continue;
					}
				}
				ResGroup resultGroup = new ResGroup();

				resultGroup.GroupID = tmpGroup.ID.ID;
				resultGroup.Type = tmpGroup.ID.Type;
				resultGroup.ObservationsCount = tmpGroup.ObservationsCount;

				bool isAngleGroup = Tool.IsAngleGroup(resultGroup.Type);
				bool isDistanceGroup = !isAngleGroup && Tool.IsDistanceGroup(resultGroup.Type);

				// calculate deviation
				double deviation = double.NaN;
				// For a distance group the three standard deviation parts are added linearly, then
				// combined quadratically with the eccentricity error. Missing parts count as 0.
				// Example: parts 2, 1 and NaN with eccentricity 1 give sqrt(3² + 1²) ≈ 3.16.
				if (isDistanceGroup)
				{
					if (!double.IsNaN(tmpGroup.StandardDeviation1) || !double.IsNaN(tmpGroup.StandardDeviation2) || !double.IsNaN(tmpGroup.StandardDeviation3))
					{
						double stdDevWithoutEccentricity1 = double.IsNaN(tmpGroup.StandardDeviation1) ? 0.0 : tmpGroup.StandardDeviation1;
						double stdDevWithoutEccentricity2 = double.IsNaN(tmpGroup.StandardDeviation2) ? 0.0 : tmpGroup.StandardDeviation2;
						double stdDevWithoutEccentricity3 = double.IsNaN(tmpGroup.StandardDeviation3) ? 0.0 : tmpGroup.StandardDeviation3;
						double eccentricityError = double.IsNaN(tmpGroup.EccentricityError) ? 0.0 : tmpGroup.EccentricityError;
						deviation = System.Math.Sqrt(System.Math.Pow((stdDevWithoutEccentricity1 + stdDevWithoutEccentricity2 + stdDevWithoutEccentricity3), 2) + System.Math.Pow(eccentricityError, 2));
					}
				}
				else if (isAngleGroup)
				{
					// For an angle group the eccentricity error is divided by 1000 before being
					// combined with the angle deviation. Without StandardDeviation1 the deviation
					// stays NaN.
					if (!double.IsNaN(tmpGroup.StandardDeviation1))
					{
						if (!double.IsNaN(tmpGroup.EccentricityError))
						{
							double stdDevWithoutEccentricity = tmpGroup.StandardDeviation1;
							double eccentricityError = tmpGroup.EccentricityError;
							deviation = System.Math.Sqrt(System.Math.Pow(stdDevWithoutEccentricity, 2) + System.Math.Pow(eccentricityError / 1000, 2));
						}
						else
						{
							deviation = tmpGroup.StandardDeviation1;
						}
					}
				}
				else
				{
					if (!double.IsNaN(tmpGroup.StandardDeviation1))
					{
						double eccentricityError = double.IsNaN(tmpGroup.EccentricityError) ? 0.0 : tmpGroup.EccentricityError;

						deviation = System.Math.Sqrt(System.Math.Pow(tmpGroup.StandardDeviation1, 2) + System.Math.Pow(eccentricityError, 2));
					}
				}
				// Very large deviations are reported as infinity. Tiny ones are snapped to 0, with
				// a separate, smaller floor for angles.
				if (deviation > DeviationThreshold)
				{
					deviation = double.PositiveInfinity;
				}
				else if (isAngleGroup)
				{
					if (deviation < AngleDeviationGroupMin)
					{
						deviation = 0.0;
					}
				}
				else if (deviation < DeviationGroupMin)
				{
					deviation = 0.0;
				}

				//calculate quotient
				double quotient = System.Math.Sqrt(tmpGroup.SumPowNormResiduals / tmpGroup.Redundancy);
				double quotTemp = quotient;
				if (quotTemp > QuotientThreshold)
				{
					quotTemp = double.PositiveInfinity;
				}

				resultGroup.Quotient = quotTemp;

				// calculate chi test
				double calChi2Prog = deviation * quotTemp;

				resultGroup.StandardDeviation = deviation;
				resultGroup.CompensatedS0GroupValue = calChi2Prog;
				resultGroup.RedundanceFraction = tmpGroup.Redundancy;
				// The chi-square probability is skipped when the redundancy is NaN.
				resultGroup.Chi2Test = double.IsNaN(tmpGroup.Redundancy) ? double.NaN : Tool.ModelTestChi2Probability(tmpGroup.Redundancy, deviation, calChi2Prog);
				tmpResCompensation.ResultGroups.Add(resultGroup);
			}

			// The per-point and per-observation arrays are dropped only after the result objects
			// have copied their values.
			ReleaseComputeFinallyResources();

			{
				CalculationMessage msg1 = new CalculationMessage(MessageLevel.Notice, Resources.Notice_Compensation_final_compensation_computed);
				project.InsertMessage(msg1);
			}
		}

		/// <summary>
		/// Computes one iteration in the compensation cycle.
		/// </summary>
		internal void ComputeOneIteration()
		{
			// Lazy initialization lets either entry point start the cycle. The element lists are
			// built only once per instance.
			if (!this.isInitialComputationDone)
			{
				InitializeComputation();
			}

			// This runs exactly one more iteration, whatever the convergence state; it does not
			// update hasConverged.
			Compute(1);
		}

		/// <summary>
		/// Computes all the remaining compensation cycle. 
		/// </summary>
		/// <remarks>If <see cref="ComputeOneIteration"/> is not called and the criterion is satisfied at once, the cycle is not done.</remarks>
		/// <returns><c>true</c> if the compensation converged to the required limit; otherwise, <c>false</c>.</returns>
		internal bool Compute()
		{
			if (!this.isInitialComputationDone)
			{
				InitializeComputation();
			}

			// Compute(int) stops at maxIterations in total, counting the iterations already run
			// through ComputeOneIteration. It can therefore do nothing if that limit has already
			// been reached.
			hasConverged = Compute(maxIterations);

			return hasConverged;
		}

		/// <summary>
		/// Calculate the control distances and their results.
		/// </summary>
		/// <exception cref="System.InvalidOperationException">Thrown when the compensation process was not computed finally (<see cref="ComputeFinally" />) before this call.</exception>
		internal void CalculateControlDistances()
		{
			// Control distances read the stored result measures and coordinates, so ComputeFinally
			// must have run first.
			if (resultCompensation == null)
			{
				throw new InvalidOperationException("The 'ComputeFinally()' method must be called before.");
			}

			// Control distances apply only to the horizontal compensation; with none defined there
			// is nothing to do.
			if (!isHorizontal || project.ControlDistances.Count == 0)
			{
				return;
			}

			// load the data
			double fsThreshold = this.parameters.ControlDistanceFsThreshold;
			double geomCheckThreshold = this.parameters.ControlDistanceGeomCheckThreshold;
			System.Collections.Generic.Dictionary<long, ResControlDistance> dictResCDByCDId = new System.Collections.Generic.Dictionary<long, ResControlDistance>();
			MultiHashMap<long, DatMeasure, List<DatMeasure>> dictMeasuresByPointId = new MultiHashMap<long, DatMeasure, List<DatMeasure>>(ContainerManipulators.CollectingListManipulator<DatMeasure>.Instance);

			// Only planimetry observations on compensated, non-base points are indexed. A control
			// distance is evaluated only at such points.
			foreach (DatMeasure mes in this.ObservationMeasures)
			{
				if (mes.IsPlanimetryObservation)
				{
					if (mes.FromPoint != null && mes.FromPoint.Coordinate != null && !mes.FromPoint.Coordinate.IsBasePoint && mes.FromPoint.Coordinate.IsCompensed)
					{
						dictMeasuresByPointId.PutValue(mes.FromPoint.Coordinate.ID, mes);
					}
					if (mes.ToPoint != null && mes.ToPoint.Coordinate != null && !mes.ToPoint.Coordinate.IsBasePoint && mes.ToPoint.Coordinate.IsCompensed)
					{
						dictMeasuresByPointId.PutValue(mes.ToPoint.Coordinate.ID, mes);
					}
				}
			}

			System.Collections.Generic.Dictionary<long, ResMeasure> dictResMeasureById = new System.Collections.Generic.Dictionary<long, ResMeasure>();

			foreach (ResMeasure resMes in this.resultCompensation.ResultMeasures)
			{
				// Add throws on a duplicate ID, so result measure and coordinate IDs are expected
				// to be unique.
				dictResMeasureById.Add(resMes.ID, resMes);
			}

			System.Collections.Generic.Dictionary<long, ResCoordinate> dictResCoordByPId = new System.Collections.Generic.Dictionary<long, ResCoordinate>();

			foreach (ResCoordinate resCoord in this.resultCompensation.ResultCoordinates)
			{
				dictResCoordByPId.Add(resCoord.ID, resCoord);
			}

			// compute the control distances
			MultiHashMap<long, KeyValuePair<bool, DatControlDistance>, List<KeyValuePair<bool, DatControlDistance>>> dictControlDistanceHelper =
				new MultiHashMap<long, KeyValuePair<bool, DatControlDistance>, List<KeyValuePair<bool, DatControlDistance>>>(ContainerManipulators.CollectingListManipulator<KeyValuePair<bool, DatControlDistance>>.Instance);
			List<DatControlDistance> lstUnusedControlDistances = new List<DatControlDistance>();

			bool used;
			// Each control distance is registered once per matching end. The bool key is true for
			// the To end and false for the From end. A distance with neither end matched is
			// collected for the warning below.
			foreach (DatControlDistance cd in project.ControlDistances)
			{
				used = false;
				if (cd.IsToPoint && dictMeasuresByPointId.ContainsKey(cd.ToPoint.ID))
				{
					dictControlDistanceHelper.PutValue(cd.ToPoint.ID, new KeyValuePair<bool, DatControlDistance>(true, cd));
					used = true;
				}
				if (cd.IsFromPoint && dictMeasuresByPointId.ContainsKey(cd.FromPoint.ID))
				{
					dictControlDistanceHelper.PutValue(cd.FromPoint.ID, new KeyValuePair<bool, DatControlDistance>(false, cd));
					used = true;
				}
				if (!used)
				{
					lstUnusedControlDistances.Add(cd);
				}
			}

			foreach (long pId in dictControlDistanceHelper.Keys)
			{
				ICollection<KeyValuePair<bool, DatControlDistance>> lstControlDistances = dictControlDistanceHelper[pId];
				ICollection<DatMeasure> lstMeasures = dictMeasuresByPointId[pId];

				double[] fsValues = new double[lstControlDistances.Count];
				bool[] fsResults = new bool[lstControlDistances.Count];
				bool[] geomResults = new bool[lstControlDistances.Count];
				double[] bearingCdResults = new double[lstControlDistances.Count];

				// calculate the fs values
				bool geomCheckSuccessful = false;
				int n = 0;
				foreach (KeyValuePair<bool, DatControlDistance> entry in lstControlDistances)
				{
					double fsValue = entry.Value.CalculateFs();
					fsValues[n] = fsValue;
					// The fs check passes only when the absolute fs value is strictly below the
					// threshold. Geometry is checked only for distances that pass it.
					bool result = System.Math.Abs(fsValue) < fsThreshold;
					fsResults[n] = result;
					if (!result)
					{
						geomResults[n] = false;
					}
					else
					{
						// check the geometry
						bool goodGeometry = false;
						double cdBearing = entry.Value.CalculateBearing();
						bearingCdResults[n] = cdBearing;
						foreach (DatMeasure measure in lstMeasures)
						{
							double measBearing = measure.CalculateBearing();
							if (double.IsNaN(measBearing))
							{
								continue;
							}

							// assign the angle bias to [0, 100[ [gon]
							double bearingBias = Tool.Modulo(cdBearing - measBearing, System.Math.PI / 2.0);

							// the difference between both bearings must be 50 [gon]
							goodGeometry = System.Math.Abs(bearingBias - (System.Math.PI / 4.0)) < geomCheckThreshold;
							if (goodGeometry)
							{
								// One measure with good geometry is enough for the whole point, so
								// the search stops at the first one.
								geomCheckSuccessful = true;

								// we want to proof only one measure, break when geometry is ok
								break;
							}
						}

						geomResults[n] = goodGeometry;
					}

					n++;
				}

				// check for bearings differences between control distances
				if (!geomCheckSuccessful && lstControlDistances.Count > 1)
				{
					n = 0;
					for (int m = 1; m < bearingCdResults.Length; m++)
					{
						if (fsResults[n] && fsResults[m])
						{
							double diffAngle = Tool.Modulo(bearingCdResults[n] - bearingCdResults[m], System.Math.PI);
							geomCheckSuccessful = System.Math.Abs(diffAngle - (System.Math.PI / 2.0)) < geomCheckThreshold;
							if (geomCheckSuccessful)
							{
								break;
							}
						}

						if (m == bearingCdResults.Length - 1)
						{
							n++;
							m = n;
						}
					}
				}

				// create the results
				bool first = true;
				long pointIdToAssignResultType = -1;
				ControlDistanceResultType overallResultType = ControlDistanceResultType.None;
				n = 0;
				foreach (KeyValuePair<bool, DatControlDistance> entry in lstControlDistances)
				{
					ResControlDistance resCD;
					// The same control distance can appear at both its ends; one result object
					// collects both the To and the From outcome.
					if (dictResCDByCDId.ContainsKey(entry.Value.ID))
					{
						resCD = dictResCDByCDId[entry.Value.ID];
					}
					else
					{
						resCD = new ResControlDistance(entry.Value);
						dictResCDByCDId.Add(resCD.Id, resCD);
					}

					// calculate the control distance result type
					ControlDistanceResultType cdResultType;
					if (!fsResults[n])
					{
						cdResultType = ControlDistanceResultType.NotSuccessful;
					}
					else if (geomCheckSuccessful)
					{
						cdResultType = ControlDistanceResultType.Successful;
					}
					else
					{
						cdResultType = ControlDistanceResultType.NotSuccessfulGeometry;
					}

					resCD.FsValue = fsValues[n];
					if (entry.Key)
					{
						resCD.ToPointResultType = cdResultType;
					}
					else
					{
						resCD.FromPointResultType = cdResultType;
					}

					// assign the overall result type
					if (overallResultType == ControlDistanceResultType.None || (int)overallResultType > (int)cdResultType)
					{
						overallResultType = cdResultType;
					}

					// The point that receives the overall result is taken from the first entry
					// only.
					if (first)
					{
						if (entry.Key && entry.Value.IsToPoint)
						{
							pointIdToAssignResultType = entry.Value.ToPoint.ID;
						}
						else if (!entry.Key && entry.Value.IsFromPoint)
						{
							pointIdToAssignResultType = entry.Value.FromPoint.ID;
						}
					}

					n++;
					first = false;
				}

				// assign the overall result for the measure and point
				if (pointIdToAssignResultType != -1)
				{
					if (dictMeasuresByPointId.ContainsKey(pointIdToAssignResultType))
					{
						foreach (DatMeasure meas in dictMeasuresByPointId[pointIdToAssignResultType])
						{
							ResMeasure resMes;
							if (dictResMeasureById.TryGetValue(meas.ID, out resMes))
							{
								resMes.ControlDistanceResultType = overallResultType;
							}
						}
					}
					if (dictResCoordByPId.ContainsKey(pointIdToAssignResultType))
					{
						ResCoordinate resCoord = dictResCoordByPId[pointIdToAssignResultType];
						resCoord.ControlDistanceResultType = overallResultType;
					}
				}
			}

			foreach (ResControlDistance resCD in dictResCDByCDId.Values)
			{
				this.resultCompensation.ResultControlDistances.Add(resCD);
			}

			// inform if there are some control distances that were not used
			if (lstUnusedControlDistances.Count != 0)
			{
				CalculationMessage msgUnused = new CalculationMessage(MessageLevel.Warning, Resources.Warning_UnusedControlDistances);

				foreach (DatControlDistance datCD in lstUnusedControlDistances)
				{
					msgUnused.InsertElements(datCD.ID, ElementType.ControlDistanceMeasure);
				}

				this.project.InsertMessage(msgUnused);
			}
		}

		/// <summary>
		/// Gets the position of a coordinate among all estimated points.
		/// </summary>
		/// <param name="datCoordinate">The coordinate whose position is expected.</param>
		/// <returns>The positive index in the result coordinate collection they are in, or -1 if the <paramref name="datCoordinate"/> is not a variable point.</returns>
		internal int GetVariablePointPosition(DatCoordinate datCoordinate)
		{
			// The index counts only the non-fixed points of the current mode, in
			// coordinates.Values order. It matches result positions only if that order equals the
			// order in which unknowns were collected.
			int result = -1;

			int i = 0;
			foreach (DatCoordinate calCoord in coordinates.Values)
			{
				if (!calCoord.IsFixed && isHorizontal)
				{
					if (datCoordinate.ID == calCoord.ID)
					{
						result = i;
						break;
					}

					i++;
				}

				if (!calCoord.IsAltimetryFixed && !isHorizontal)
				{
					if (datCoordinate.ID == calCoord.ID)
					{
						result = i;
						break;
					}

					i++;
				}
			}

			return result;
		}

		#endregion

		#endregion

		#region Private interface

		#region Methods
		/// <summary>
		/// Initializes the compensation process.
		/// </summary>
		private void InitializeComputation()
		{
			if (isHorizontal)
			{
				HorizontalInitializeComputation();
			}
			else
			{
				VerticalInitializeComputation();
			}
		}

		/// <summary>
		/// Initializes the vertical (topographic) compensation process.
		/// </summary>
		private void VerticalInitializeComputation()
		{
			int n = 0;

			DetermineVerticalElements();

			// Fewer observations than unknowns cannot be solved, so this throws. An exact count is
			// allowed but yields zero degrees of freedom, so only a notice is issued.
			if (observationsNumber >= unknownsNumber)
			{
				isDetermined = true;
				if (observationsNumber == unknownsNumber)
				{
					CalculationMessage msg = new CalculationMessage(MessageLevel.Notice, Resources.Notice_Compensation_no_redundant_altimetry_observations);
					project.InsertMessage(msg);
				}
			}
			else
			{
				isDetermined = false;
				CompensationException ex = new CompensationException(Resources.Ex_Compensation_insufficient_altimetry_observations);
				throw ex;
			}

			// Layout of the vertical unknown vector: heights first, in unknownCoords order, then
			// RotE, RotN and DeltaH for each "New" session parameter.
			approximateUnknownsMatrix = Matrix.CreateMatrix(MatrixType.SingleCol, unknownsNumber, 1);

			unknownTypePosition = new System.Collections.Generic.Dictionary<int, UnknownType>(unknownsNumber);
			unknownCoordPos = new System.Collections.Generic.Dictionary<long, int>(unknownsNumber);

			// assign coordinates approximates and type
			n = 0;
			foreach (DatCoordinate tmpCoord in unknownCoords)
			{
				unknownCoordPos.Add(tmpCoord.ID, n);
				approximateUnknownsMatrix[n, 0] = tmpCoord.HeightApproximation;
				unknownTypePosition.Add(n, UnknownType.CoordinateHeight);
				n++;
			}

			if (n != unknownAltitudesNumber)
			{
				throw new UnexpectedException(Resources.Ex_Unexpected_exception_index_out_of_range_in_VerticalInitializeComputation);
			}

			// assign the approximate transformation parameters (tp)
			int currentEastRotParPos = -1;
			int currentNorthRotParPos = -1;
			int currentDHParPos = -1;

			foreach (DatSession tmpSession in unknownTransSessions)
			{
				//Levelling
				if (tmpSession.IsRotENew)
				{
					approximateUnknownsMatrix[n, 0] = tmpSession.ApproximateRotE;
					unknownTypePosition.Add(n, UnknownType.TransformationRotE);
					tmpSession.MetaSession.EastRotationPositionAltimetry = n;
					currentEastRotParPos = n;
					n++;
				}
				else if (tmpSession.IsRotESameAsPrevious)
				{
					tmpSession.MetaSession.EastRotationPositionAltimetry = currentEastRotParPos;
					tmpSession.ApproximateRotE = approximateUnknownsMatrix[currentEastRotParPos, 0];
				}

				if (tmpSession.IsRotNNew)
				{
					approximateUnknownsMatrix[n, 0] = tmpSession.ApproximateRotN;
					unknownTypePosition.Add(n, UnknownType.TransformationRotN);
					tmpSession.MetaSession.NorthRotationPositionAltimetry = n;
					currentNorthRotParPos = n;
					n++;
				}
				else if (tmpSession.IsRotNSameAsPrevious)
				{
					tmpSession.MetaSession.NorthRotationPositionAltimetry = currentNorthRotParPos;
					tmpSession.ApproximateRotN = approximateUnknownsMatrix[currentNorthRotParPos, 0];
				}

				if (tmpSession.IsDeltaHNew)
				{
					approximateUnknownsMatrix[n, 0] = tmpSession.ApproximateDeltaH;
					unknownTypePosition.Add(n, UnknownType.TransformationDeltaH);
					tmpSession.MetaSession.HeightTranslationPositionAltimetry = n;
					currentDHParPos = n;
					n++;
				}
				else if (tmpSession.IsDeltaHSameAsPrevious)
				{
					tmpSession.MetaSession.HeightTranslationPositionAltimetry = currentDHParPos;
					tmpSession.ApproximateDeltaH = approximateUnknownsMatrix[currentDHParPos, 0];
				}
			}

			displacementUnknownsMatrix = Matrix.CreateMatrix(MatrixType.SingleCol, unknownsNumber, 1);
			// The initial displacement is filled with a value far above the limit so that a
			// convergence test made before any solve cannot pass.
			double maxDisplacement = 10000 * coordinatesIncreaseLimit;
			for (n = 0; n < this.unknownAltitudesNumber; n++)
			{
				displacementUnknownsMatrix[n, 0] = maxDisplacement;
			}

			// These matrices are allocated once at full size and overwritten in place on each
			// iteration.
			compensationMatrix = Matrix.CreateMatrix(MatrixType.FullMatrix, observationsNumber, unknownsNumber);
			observationsWeightMatrix = Matrix.CreateMatrix(MatrixType.DiagonalMatrix, observationsNumber, observationsNumber);
			approximateResidualsMatrix = Matrix.CreateMatrix(MatrixType.SingleCol, observationsNumber, 1);
			this.isInitialComputationDone = true;

			CalculationMessage msg2 = new CalculationMessage(MessageLevel.Notice, Resources.Notice_Compensation_intial_vertical_computed);
			project.InsertMessage(msg2);
		}

		/// <summary>
		/// Initializes the horizontal (geometric) compensation process.
		/// </summary>
		private void HorizontalInitializeComputation()
		{
			int n = 0;

			DetermineHorizontalElements();

			if (observationsNumber >= unknownsNumber)
			{
				isDetermined = true;
				if (observationsNumber == unknownsNumber)
				{
					CalculationMessage msg = new CalculationMessage(MessageLevel.Notice, Resources.Notice_Compensation_no_redundant_planimetry_observations);
					project.InsertMessage(msg);
				}
			}
			else
			{
				isDetermined = false;
				CompensationException ex = new CompensationException(Resources.Ex_Compensation_insufficient_planimetry_observations);
				throw ex;
			}

			// Layout of the horizontal unknown vector: E and N pairs per point at 2k and 2k+1,
			// then one orientation per session, then transformation parameters in session order.
			approximateUnknownsMatrix = Matrix.CreateMatrix(MatrixType.SingleCol, unknownsNumber, 1);

			unknownTypePosition = new System.Collections.Generic.Dictionary<int, UnknownType>(unknownsNumber);
			unknownCoordPos = new System.Collections.Generic.Dictionary<long, int>(unknownsNumber / 2);

			// assign coordinates approximates and type
			n = 0;
			foreach (DatCoordinate tmpCoord in unknownCoords)
			{
				unknownCoordPos.Add(tmpCoord.ID, n);
				approximateUnknownsMatrix[n * 2, 0] = tmpCoord.EastingApproximation;
				unknownTypePosition.Add(n * 2, UnknownType.CoordinateEast);
				approximateUnknownsMatrix[n * 2 + 1, 0] = tmpCoord.NorthingApproximation;
				unknownTypePosition.Add(n * 2 + 1, UnknownType.CoordinateNorth);
				n++;
			}

			// n counts points, and each point holds two unknowns.
			n *= 2;
			if (n != unknownCoordsNumber)
			{
				throw new UnexpectedException(Resources.Ex_Unexpected_exception_index_out_of_range_in_HorizontalInitializeComputation);
			}

			// assign the approximate orientation of all theodolite total stations with observations
			foreach (DatSession tmpSession in unknownOrientSessions)
			{
				approximateUnknownsMatrix[n, 0] = tmpSession.ApproximateOrientation;
				unknownTypePosition.Add(n, UnknownType.OrientationSession);
				n++;
			}

			if (n != (unknownCoordsNumber + orientationUnknownsNumber))
			{
				throw new UnexpectedException(Resources.Ex_Unexpected_exception_index_out_of_range_in_HorizontalInitializeComputation);
			}

			// assign the approximate transformation parameters (tp)
			int currentEastDeltaParPos = -1;
			int currentNorthDeltaParPos = -1;
			int currentRot1ParPos = -1;
			int currentRot2ParPos = -1;
			int currentEastScaleFactorPos = -1;
			int currentNorthScaleFactorPos = -1;

			foreach (DatSession tmpSession in unknownTransSessions)
			{
				//GPS (Differential World)
				if (tmpSession.IsDeltaENew)
				{
					approximateUnknownsMatrix[n, 0] = tmpSession.ApproximateDeltaE;
					unknownTypePosition.Add(n, UnknownType.TransformationDeltaE);
					tmpSession.MetaSession.NumberOfEastingPosition = n;
					currentEastDeltaParPos = n;
					n++;
				}
				else if (tmpSession.IsDeltaESameAsPrevious)
				{
					tmpSession.MetaSession.NumberOfEastingPosition = currentEastDeltaParPos;
					tmpSession.ApproximateDeltaE = approximateUnknownsMatrix[currentEastDeltaParPos, 0];
				}

				if (tmpSession.IsDeltaNNew)
				{
					approximateUnknownsMatrix[n, 0] = tmpSession.ApproximateDeltaN;
					unknownTypePosition.Add(n, UnknownType.TransformationDeltaN);
					tmpSession.MetaSession.NumberOfNorthingPosition = n;
					currentNorthDeltaParPos = n;
					n++;
				}
				else if (tmpSession.IsDeltaNSameAsPrevious)
				{
					tmpSession.MetaSession.NumberOfNorthingPosition = currentNorthDeltaParPos;
					tmpSession.ApproximateDeltaN = approximateUnknownsMatrix[currentNorthDeltaParPos, 0];
				}

				if (tmpSession.IsRot1New)
				{
					approximateUnknownsMatrix[n, 0] = tmpSession.ApproximateRot1;
					unknownTypePosition.Add(n, UnknownType.TransformationRot1);
					tmpSession.MetaSession.NumberOfRotation1Position = n;
					currentRot1ParPos = n;
					n++;
				}
				else if (tmpSession.IsRot1SameAsPrevious)
				{
					tmpSession.MetaSession.NumberOfRotation1Position = currentRot1ParPos;
					tmpSession.ApproximateRot1 = approximateUnknownsMatrix[currentRot1ParPos, 0];
				}

				if (tmpSession.IsRot2New)
				{
					approximateUnknownsMatrix[n, 0] = tmpSession.ApproximateRot2;
					unknownTypePosition.Add(n, UnknownType.TransformationRot2);
					tmpSession.MetaSession.NumberOfRotation2Position = n;
					currentRot2ParPos = n;
					n++;
				}
				else if (tmpSession.IsRot2SameAsPrevious)
				{
					tmpSession.MetaSession.NumberOfRotation2Position = currentRot2ParPos;
					tmpSession.ApproximateRot2 = approximateUnknownsMatrix[currentRot2ParPos, 0];
				}

				if (tmpSession.IsScaleENew)
				{
					approximateUnknownsMatrix[n, 0] = tmpSession.ApproximateScaleE;
					unknownTypePosition.Add(n, UnknownType.TransformationScaleE);
					tmpSession.MetaSession.NumberOfScaleEastPosition = n;
					currentEastScaleFactorPos = n;
					n++;
				}
				else if (tmpSession.IsScaleESameAsPrevious)
				{
					tmpSession.MetaSession.NumberOfScaleEastPosition = currentEastScaleFactorPos;
					tmpSession.ApproximateScaleE = approximateUnknownsMatrix[currentEastScaleFactorPos, 0];
				}

				if (tmpSession.IsScaleNNew)
				{
					approximateUnknownsMatrix[n, 0] = tmpSession.ApproximateScaleN;
					unknownTypePosition.Add(n, UnknownType.TransformationScaleN);
					tmpSession.MetaSession.NumberOfScaleNorthPosition = n;
					currentNorthScaleFactorPos = n;
					n++;
				}
				else if (tmpSession.IsScaleNSameAsPrevious)
				{
					tmpSession.MetaSession.NumberOfScaleNorthPosition = currentNorthScaleFactorPos;
					tmpSession.ApproximateScaleN = approximateUnknownsMatrix[currentNorthScaleFactorPos, 0];
				}
			}

			displacementUnknownsMatrix = Matrix.CreateMatrix(MatrixType.SingleCol, unknownsNumber, 1);
			double maxDisplacement = 10000 * coordinatesIncreaseLimit;
			for (n = 0; n < this.unknownCoordsNumber; n++)
			{
				displacementUnknownsMatrix[n, 0] = maxDisplacement;
			}

			compensationMatrix = Matrix.CreateMatrix(MatrixType.FullMatrix, observationsNumber, unknownsNumber);
			observationsWeightMatrix = Matrix.CreateMatrix(MatrixType.DiagonalMatrix, observationsNumber, observationsNumber);
			approximateResidualsMatrix = Matrix.CreateMatrix(MatrixType.SingleCol, observationsNumber, 1);
			this.isInitialComputationDone = true;

			CalculationMessage msg2 = new CalculationMessage(MessageLevel.Notice, Resources.Notice_Compensation_intial_horizontal_computed);
			project.InsertMessage(msg2);
		}

		/// <summary>
		/// Determines all measures in the project for vertical (topographic) computation.
		/// </summary>
		private void DetermineVerticalElements()
		{
			if (isHorizontal)
			{
				// this should never occur
				throw new UnexpectedException(Resources.Ex_Unexpected_exception_index_out_of_range_in_DetermineVerticalElements);
			}

			unknownCoords = new List<DatCoordinate>();
			Autodesk.Map.IM.Collections.Generic.HashSet<long> unknownCoordIds = new Autodesk.Map.IM.Collections.Generic.HashSet<long>();
			unknownOrientSessions = new List<DatSession>();
			observationMeasures = new List<DatMeasure>();
			unknownTransSessions = new List<DatSession>();
			observationGroups = project.ObservationGroups;
			observationGroupIdsCollection = new List<GroupKey>();

			// Find all sessions and measurements and corresponding unknowns used in processing
			int heightTranslations = 0;
			int rotations = 0;
			bool hasHeightTranslationsChanged = false;
			bool hasRotErotationsChanged = false;
			bool hasRotNrotationsChanged = false;
			foreach (DatSession tmpSession in sessions.Values)
			{
				bool isGNSS = false;
				MetaSession msession = null;

				// Only GPS and digitalisation sessions carry vertical transformation parameters.
				if (tmpSession.IsGpsSession || tmpSession.IsDigitalisationSession) //The GPS sessions and digitalization sessions
				{
					isGNSS = true;
					bool hasCommonTransPara = false;
					int heightTranslationsCurrentSession = 0;
					int rotationsCurrentSession = 0;

					//Determining translations
					if (tmpSession.IsDeltaHUsed)  //associates translation sessions to unknown parameters
					{
						heightTranslationsCurrentSession = heightTranslationsCurrentSession + 1;
						if (tmpSession.IsDeltaHNew)
						{
							heightTranslations = heightTranslations + 1;
							hasHeightTranslationsChanged = true;
						}
						else if (tmpSession.IsDeltaHSameAsPrevious)
						{
							// A "same as previous" parameter needs an unbroken run of sessions
							// using it, starting from a "New" one. Any session that does not use
							// the parameter resets the run. The session is then marked New, a
							// warning is logged and processing aborts.
							if (!hasHeightTranslationsChanged)
							{
								tmpSession.UseDeltaH = SessionTransCalcPara.New;
								heightTranslations = heightTranslations + 1;
								hasHeightTranslationsChanged = true;

								CalculationMessage msg = new CalculationMessage(MessageLevel.Warning, Resources.Error_Compensation_no_previous_session_for_DeltaH);
								msg.InsertElements(tmpSession.ID, ElementType.Session);
								project.InsertMessage(msg);
								throw new CompensationException(Resources.Error_Compensation_no_previous_session_for_DeltaH);
							}

							// This marks the session for the centroid merge below.
							hasCommonTransPara = true;
						}
					}
					else
					{
						hasHeightTranslationsChanged = false;
					}

					if (tmpSession.IsRotEUsed)  //associates rotation sessions to unknown parameters
					{
						rotationsCurrentSession += 1;
						if (tmpSession.IsRotENew)
						{
							rotations = rotations + 1;
							hasRotErotationsChanged = true;
						}
						else if (tmpSession.IsRotESameAsPrevious)
						{
							if (!hasRotErotationsChanged)
							{
								tmpSession.UseRotE = SessionTransCalcPara.New;
								rotations = rotations + 1;
								hasRotErotationsChanged = true;

								CalculationMessage msg = new CalculationMessage(MessageLevel.Warning, Resources.Error_Compensation_no_previous_session_for_RotE);
								msg.InsertElements(tmpSession.ID, ElementType.Session);
								project.InsertMessage(msg);
								throw new CompensationException(Resources.Error_Compensation_no_previous_session_for_RotE);
							}

							hasCommonTransPara = true;
						}
					}
					else
					{
						hasRotErotationsChanged = false;
					}

					if (tmpSession.IsRotNUsed)  //associates rotation sessions to unknown parameters
					{
						rotationsCurrentSession += 1;
						if (tmpSession.IsRotNNew)
						{
							rotations = rotations + 1;
							hasRotNrotationsChanged = true;
						}
						else if (tmpSession.IsRotNSameAsPrevious)
						{
							if (!hasRotNrotationsChanged)
							{
								tmpSession.UseRotN = SessionTransCalcPara.New;
								rotations = rotations + 1;
								hasRotNrotationsChanged = true;

								CalculationMessage msg = new CalculationMessage(MessageLevel.Warning, Resources.Error_Compensation_no_previous_session_for_RotN);
								msg.InsertElements(tmpSession.ID, ElementType.Session);
								project.InsertMessage(msg);
								throw new CompensationException(Resources.Error_Compensation_no_previous_session_for_RotN);
							}

							hasCommonTransPara = true;
						}
					}
					else
					{
						hasRotNrotationsChanged = false;
					}

					// creates the 'MetaSession' object
					if (tmpSession.MetaSession == null)
					{
						msession = new MetaSession(tmpSession.ID);
						tmpSession.MetaSession = msession;
					}
					else
					{
						msession = tmpSession.MetaSession;
					}

					msession.NumberOfTranslationsAltimetry = heightTranslationsCurrentSession;
					msession.NumberOfRotationsAltimetry = rotationsCurrentSession;
					msession.hasCommonParametersWithPreviousSession = hasCommonTransPara;
					if (heightTranslationsCurrentSession + rotationsCurrentSession > 0)
					{
						unknownTransSessions.Add(tmpSession); //incorporates GPS sessions into machine adjustment
					}
				}

				// Running means start their counters at 1: mean_k = (mean_(k−1)·(k−1) + x_k) / k.
				// Example: the values 10 and 14 give 10, then (10·1 + 14) / 2 = 12.
				int heightLocalMean = 1;
				int eastLocalMean = 1;
				int northLocalMean = 1;

				if (msession != null)
				{
					msession.heightLocalCG = 0.0;
					msession.heightGlobalCG = 0.0;
					msession.eastingGlobalCG = 0.0;
					msession.northingGlobalCG = 0.0;
					msession.CountAltimetryObservation = 0;
				}

				bool isLevel = false;
				if (tmpSession.IsTerrestrialSession || tmpSession.IsLevelSession)
				{
					isLevel = true;
				}

				foreach (DatMeasure tmpMeasure in tmpSession.Measures.Values) //Gets all measurements in the session
				{
					if (tmpMeasure.IsAltimetryObservation)
					{
						// A free point without an approximate height excludes the whole measure,
						// through continue, before it is added.
						DatCoordinate fromCoordinate = tmpMeasure.FromPoint.Coordinate;
						if (!fromCoordinate.IsAltimetryFixed && !unknownCoordIds.Contains(fromCoordinate.ID))
						{
							if (fromCoordinate.IsAltimetryApproximated)  //if there are values, and are height estimations, then there are values for the height unknowns
							{
								unknownCoords.Add(fromCoordinate);
								unknownCoordIds.Add(fromCoordinate.ID);
							}
							else
							{
								CalculationMessage msg = new CalculationMessage(MessageLevel.Warning, Resources.Warning_No_approximated_height_for_point_available_Measure_is_excluded);
								msg.InsertElements(fromCoordinate.ID, ElementType.Coordinate);
								msg.InsertElements(tmpMeasure.ID, ElementType.Measure);
								project.InsertMessage(msg);
								continue;
							}
						}

						// check 'To point' for 'Level'-sessions
						DatCoordinate toCoordinate = tmpMeasure.ToPoint.Coordinate;
						// The To point becomes an unknown only in terrestrial and level sessions;
						// in other sessions it is not made an unknown.
						if (isLevel && !toCoordinate.IsAltimetryFixed && !unknownCoordIds.Contains(toCoordinate.ID))
						{
							if (toCoordinate.IsAltimetryApproximated)  //if there are values, and are height estimations, then there are values for the height unknowns
							{
								unknownCoords.Add(toCoordinate);
								unknownCoordIds.Add(toCoordinate.ID);
							}
							else
							{
								CalculationMessage msg = new CalculationMessage(MessageLevel.Warning, Resources.Warning_No_approximated_height_for_point_available_Measure_is_excluded);
								msg.InsertElements(tmpMeasure.ID, ElementType.Measure);
								msg.InsertElements(toCoordinate.ID, ElementType.Coordinate);
								project.InsertMessage(msg);
								continue;
							}
						}

						observationMeasures.Add(tmpMeasure);
						GroupKey key = new GroupKey(tmpSession.GroupID, tmpMeasure.Type);
						DatGroup tmpMeasureGroup = this.observationGroups[key];
						observationGroupIdsCollection.Add(tmpMeasureGroup != null ? tmpMeasureGroup.ID : null);
						// Centroids come only from height transformation measures of GNSS-type
						// sessions; msession is non-null there.
						if (isGNSS && tmpMeasure.Type == DatTypeMeasure.Height_Transformation)
						{
							// calculate mean value for the session
							msession.CountAltimetryObservation = msession.CountAltimetryObservation + 1;

							msession.heightLocalCG = ((msession.heightLocalCG * (heightLocalMean - 1)) + Tool.ToStandardValue(tmpMeasure.Observation.Value)) / heightLocalMean;
							msession.heightGlobalCG = ((msession.heightGlobalCG * (heightLocalMean - 1)) + tmpMeasure.FromPoint.Coordinate[DatCoordinate.Axis.Height]) / heightLocalMean;
							heightLocalMean++;

							if (tmpMeasure.FromPoint.Coordinate.ExistCoordinate(DatCoordinate.Axis.East))
							{
								msession.eastingGlobalCG = ((msession.eastingGlobalCG * (eastLocalMean - 1)) + tmpMeasure.FromPoint.Coordinate[DatCoordinate.Axis.East]) / eastLocalMean;
								eastLocalMean++;
							}

							if (tmpMeasure.FromPoint.Coordinate.ExistCoordinate(DatCoordinate.Axis.North))
							{
								msession.northingGlobalCG = ((msession.northingGlobalCG * (northLocalMean - 1)) + tmpMeasure.FromPoint.Coordinate[DatCoordinate.Axis.North]) / northLocalMean;
								northLocalMean++;
							}
						}
					}
				}
			}

			// calculate global mean
			double hLocalCGmean = 0.0;
			double hGlobalCGmean = 0.0;
			double eGlobalCGmean = 0.0;
			double nGlobalCGmean = 0.0;
			int countHMeas = 0;
			int countCommonSessions = 0;

			// Walking backwards, sessions flagged as sharing parameters accumulate until their
			// first session is reached. The counts then weight their centroids, and the merged
			// value is written to the whole run.
			for (int i = unknownTransSessions.Count - 1; i >= 0; i--)
			{
				DatSession tmpSession = unknownTransSessions[i];

				if (tmpSession.MetaSession.hasCommonParametersWithPreviousSession)
				{
					// sessions sharing parameters with the previous one
					if (countCommonSessions == 0)
					{
						hLocalCGmean = tmpSession.MetaSession.heightLocalCG;
						hGlobalCGmean = tmpSession.MetaSession.heightGlobalCG;
						eGlobalCGmean = tmpSession.MetaSession.eastingGlobalCG;
						nGlobalCGmean = tmpSession.MetaSession.northingGlobalCG;
						countHMeas = tmpSession.MetaSession.CountAltimetryObservation;
					}
					else
					{
						int newCountHMeas = countHMeas + tmpSession.MetaSession.CountAltimetryObservation;
						// The factors are the observation-count weights. Example: counts 3 and 1
						// give 0.75 and 0.25. A combined count of zero gives NaN.
						double factor1 = (double)countHMeas / newCountHMeas;
						double factor2 = (double)tmpSession.MetaSession.CountAltimetryObservation / newCountHMeas;

						hLocalCGmean = (hLocalCGmean * factor1) + (tmpSession.MetaSession.heightLocalCG * factor2);
						hGlobalCGmean = (hGlobalCGmean * factor1) + (tmpSession.MetaSession.heightGlobalCG * factor2);
						eGlobalCGmean = (eGlobalCGmean * factor1) + (tmpSession.MetaSession.eastingGlobalCG * factor2);
						nGlobalCGmean = (nGlobalCGmean * factor1) + (tmpSession.MetaSession.northingGlobalCG * factor2);
						countHMeas = newCountHMeas;
					}

					countCommonSessions++;
				}
				else if (countCommonSessions > 0)
				{
					// first session of the group sharing the parameters
					int newCountHMeas = countHMeas + tmpSession.MetaSession.CountAltimetryObservation;
					double factor1 = (double)countHMeas / newCountHMeas;
					double factor2 = (double)tmpSession.MetaSession.CountAltimetryObservation / newCountHMeas;

					hLocalCGmean = (hLocalCGmean * factor1) + (tmpSession.MetaSession.heightLocalCG * factor2);
					hGlobalCGmean = (hGlobalCGmean * factor1) + (tmpSession.MetaSession.heightGlobalCG * factor2);
					eGlobalCGmean = (eGlobalCGmean * factor1) + (tmpSession.MetaSession.eastingGlobalCG * factor2);
					nGlobalCGmean = (nGlobalCGmean * factor1) + (tmpSession.MetaSession.northingGlobalCG * factor2);
					countHMeas = newCountHMeas;

					// assigns mean values to sessions
					tmpSession.MetaSession.heightLocalCG = hLocalCGmean;
					tmpSession.MetaSession.heightGlobalCG = hGlobalCGmean;
					tmpSession.MetaSession.eastingGlobalCG = eGlobalCGmean;
					tmpSession.MetaSession.northingGlobalCG = nGlobalCGmean;

					for (int j = i + 1; j <= i + countCommonSessions; j++)
					{
						DatSession tmpSession2 = unknownTransSessions[j];
						tmpSession2.MetaSession.heightLocalCG = hLocalCGmean;
						tmpSession2.MetaSession.heightGlobalCG = hGlobalCGmean;
						tmpSession2.MetaSession.eastingGlobalCG = eGlobalCGmean;
						tmpSession2.MetaSession.northingGlobalCG = nGlobalCGmean;
					}

					hLocalCGmean = 0;
					hGlobalCGmean = 0;
					eGlobalCGmean = 0;
					nGlobalCGmean = 0;
					countHMeas = 0;
					countCommonSessions = 0;
				}
			}

			unknownAltitudesNumber = unknownCoords.Count;
			// Only "New" parameters count as unknowns; shared parameters reuse an existing column.
			transformationParametersNumber = heightTranslations + rotations;
			unknownsNumber = unknownAltitudesNumber + transformationParametersNumber;
			observationsNumber = observationMeasures.Count;
			// Degrees of freedom can be zero or negative here; the initialization rejects a
			// negative value.
			freedomDegrees = observationsNumber - unknownsNumber;
		}

		/// <summary>
		/// Determines all measures in the project for horizontal (geometric) computation.
		/// </summary>
		private void DetermineHorizontalElements()
		{
			if (!isHorizontal)
			{
				// this should never occur
				throw new UnexpectedException(Resources.Ex_Unexpected_exception_index_out_of_range_in_DetermineHorizontalElements);
			}

			unknownCoords = new List<DatCoordinate>();
			Autodesk.Map.IM.Collections.Generic.HashSet<long> unknownCoordIds = new Autodesk.Map.IM.Collections.Generic.HashSet<long>();
			unknownOrientSessions = new List<DatSession>();
			observationMeasures = new List<DatMeasure>();
			unknownTransSessions = new List<DatSession>();
			this.observationGroups = project.ObservationGroups;
			this.observationGroupIdsCollection = new List<GroupKey>();

			// Find all sessions and measurements and corresponding unknowns used in processing
			int deltas = 0;
			int rotations = 0;
			int scaleFactors = 0;
			bool hasDeltaEchanged = false;
			bool hasDeltaNchanged = false;
			bool hasRot1changed = false;
			bool hasRot2changed = false;
			bool hasScaleEchanged = false;
			bool hasScaleNchanged = false;
			foreach (DatSession tmpSession in sessions.Values)
			{
				bool isGPS = false;
				MetaSession msession = null;

				/* check whether session is a terrestrial one and has unknown orientation */
				if (tmpSession.IsTerrestrialSession && tmpSession.IsOrientationUnknown)
				{
					unknownOrientSessions.Add(tmpSession);
					msession = new MetaSession(tmpSession.ID);
					tmpSession.MetaSession = msession;
					msession.OrientationUnknownPosition = unknownOrientSessions.Count - 1;
				}
				else if (tmpSession.IsGpsSession || tmpSession.IsDigitalisationSession) // The GPS sessions
				{
					isGPS = true;
					int displacements = 0;
					bool hasDeltaEused = false;
					bool hasDeltaNused = false;
					int rotationsCurrentSession = 0;
					int scales = 0;

					// Determining displacements
					if (tmpSession.IsDeltaEUsed)  // associates displacement sessions to unknown parameters
					{
						displacements = displacements + 1;
						hasDeltaEused = true;
						if (tmpSession.IsDeltaENew)
						{
							deltas = deltas + 1;
							hasDeltaEchanged = true;
						}
						else if (tmpSession.IsDeltaESameAsPrevious)
						{
							// The same run rule as in the vertical case applies: a "same as
							// previous" parameter without a preceding "New" one in an unbroken run
							// aborts the compensation.
							if (!hasDeltaEchanged)
							{
								tmpSession.UseDeltaE = SessionTransCalcPara.New;
								deltas = deltas + 1;
								hasDeltaEchanged = true;

								CalculationMessage msg = new CalculationMessage(MessageLevel.Warning, Resources.Error_Compensation_no_previous_session_for_DeltaE);
								msg.InsertElements(tmpSession.ID, ElementType.Session);
								project.InsertMessage(msg);
								throw new CompensationException(Resources.Error_Compensation_no_previous_session_for_DeltaE);
							}
						}
					}
					else
					{
						hasDeltaEchanged = false;
					}

					if (tmpSession.IsDeltaNUsed)  // associates displacement sessions to unknown parameters
					{
						displacements = displacements + 1;
						hasDeltaNused = true;
						if (tmpSession.IsDeltaNNew)
						{
							deltas = deltas + 1;
							hasDeltaNchanged = true;
						}
						else if (tmpSession.IsDeltaNSameAsPrevious)
						{
							if (!hasDeltaNchanged)
							{
								tmpSession.UseDeltaN = SessionTransCalcPara.New;
								deltas = deltas + 1;
								hasDeltaNchanged = true;

								CalculationMessage msg = new CalculationMessage(MessageLevel.Warning, Resources.Error_Compensation_no_previous_session_for_DeltaN);
								msg.InsertElements(tmpSession.ID, ElementType.Session);
								project.InsertMessage(msg);
								throw new CompensationException(Resources.Error_Compensation_no_previous_session_for_DeltaN);
							}
						}
					}
					else
					{
						hasDeltaNchanged = false;
					}

					if (tmpSession.IsRot1Used)  // associates rotation sessions to unknown parameters
					{
						rotationsCurrentSession++;
						if (tmpSession.IsRot1New)
						{
							rotations = rotations + 1;
							hasRot1changed = true;
						}
						else if (tmpSession.IsRot1SameAsPrevious)
						{
							if (!hasRot1changed)
							{
								tmpSession.UseRot1 = SessionTransCalcPara.New;
								rotations = rotations + 1;
								hasRot1changed = true;

								CalculationMessage msg = new CalculationMessage(MessageLevel.Warning, Resources.Error_Compensation_no_previous_session_for_Rot1);
								msg.InsertElements(tmpSession.ID, ElementType.Session);
								project.InsertMessage(msg);
								throw new CompensationException(Resources.Error_Compensation_no_previous_session_for_Rot1);
							}
						}
					}
					else
					{
						hasRot1changed = false;
					}

					if (tmpSession.IsRot2Used)  // associates rotation sessions to unknown parameters
					{
						rotationsCurrentSession++;
						if (tmpSession.IsRot2New)
						{
							rotations = rotations + 1;
							hasRot2changed = true;
						}
						else if (tmpSession.IsRot2SameAsPrevious)
						{
							if (!hasRot2changed)
							{
								tmpSession.UseRot2 = SessionTransCalcPara.New;
								rotations = rotations + 1;
								hasRot2changed = true;

								CalculationMessage msg = new CalculationMessage(MessageLevel.Warning, Resources.Error_Compensation_no_previous_session_for_Rot2);
								msg.InsertElements(tmpSession.ID, ElementType.Session);
								project.InsertMessage(msg);
								throw new CompensationException(Resources.Error_Compensation_no_previous_session_for_Rot2);
							}
						}
					}
					else
					{
						hasRot2changed = false;
					}

					if (tmpSession.IsScaleEUsed)  // associates scale sessions to unknown parameters
					{
						scales++;
						if (tmpSession.IsScaleENew)
						{
							scaleFactors = scaleFactors + 1;
							hasScaleEchanged = true;
						}
						else if (tmpSession.IsScaleESameAsPrevious)
						{
							if (!hasScaleEchanged)
							{
								tmpSession.UseScaleE = SessionTransCalcPara.New;
								scaleFactors = scaleFactors + 1;
								hasScaleEchanged = true;

								CalculationMessage msg = new CalculationMessage(MessageLevel.Warning, Resources.Error_Compensation_no_previous_session_for_ScaleE);
								msg.InsertElements(tmpSession.ID, ElementType.Session);
								project.InsertMessage(msg);
								throw new CompensationException(Resources.Error_Compensation_no_previous_session_for_ScaleE);
							}
						}
					}
					else
					{
						hasScaleEchanged = false;
					}

					if (tmpSession.IsScaleNUsed)  // associates scale sessions to unknown parameters
					{
						scales++;
						if (tmpSession.IsScaleNNew)
						{
							scaleFactors = scaleFactors + 1;
							hasScaleNchanged = true;
						}
						else if (tmpSession.IsScaleNSameAsPrevious)
						{
							if (!hasScaleNchanged)
							{
								tmpSession.UseScaleN = SessionTransCalcPara.New;
								scaleFactors = scaleFactors + 1;
								hasScaleNchanged = true;

								CalculationMessage msg = new CalculationMessage(MessageLevel.Warning, Resources.Error_Compensation_no_previous_session_for_ScaleN);
								msg.InsertElements(tmpSession.ID, ElementType.Session);
								project.InsertMessage(msg);
								throw new CompensationException(Resources.Error_Compensation_no_previous_session_for_ScaleN);
							}
						}
					}
					else
					{
						hasScaleNchanged = false;
					}

					msession = new MetaSession(tmpSession.ID, displacements, hasDeltaEused, hasDeltaNused, rotationsCurrentSession, scales);
					tmpSession.MetaSession = msession;

					if (displacements + rotationsCurrentSession + scales > 0)
					{
						unknownTransSessions.Add(tmpSession); //incorporates GPS sessions into machine adjustment
					}
				}

				bool isControl = false;
				// The To point is made an unknown only for terrestrial and control distance
				// sessions.
				if (tmpSession.IsTerrestrialSession || tmpSession.IsControlDistanceSession)
				{
					isControl = true;
				}

				int eastLocalMean = 1;
				int northLocalMean = 1;
				foreach (DatMeasure tmpMeasure in tmpSession.Measures.Values) //Gets all measurements in the session
				{
					if (tmpMeasure.IsPlanimetryObservation)
					{
						DatCoordinate fromCoordinate = tmpMeasure.FromPoint.Coordinate;
						if (!fromCoordinate.IsFixed && !unknownCoordIds.Contains(fromCoordinate.ID))
						{
							if (fromCoordinate.IsApproximated)  // if there are values, and are coordinates estimations, then there are values for the coordinate unknowns
							{
								unknownCoords.Add(fromCoordinate);
								unknownCoordIds.Add(fromCoordinate.ID);
							}
							else
							{
								CalculationMessage msg = new CalculationMessage(MessageLevel.Warning, Resources.Warning_No_approximated_coordinates_for_point_available_Measure_is_excluded);
								msg.InsertElements(fromCoordinate.ID, ElementType.Coordinate);
								msg.InsertElements(tmpMeasure.ID, ElementType.Measure);
								project.InsertMessage(msg);
								continue;
							}
						}

						// check 'To point' for 'control'-sessions
						DatCoordinate toCoordinate = tmpMeasure.ToPoint.Coordinate;
						if (isControl && !toCoordinate.IsFixed && !unknownCoordIds.Contains(toCoordinate.ID))
						{
							if (toCoordinate.IsApproximated)  // if there are values, and are coordinates estimations, then there are values for the coordinate unknowns
							{
								unknownCoords.Add(toCoordinate);
								unknownCoordIds.Add(toCoordinate.ID);
							}
							else
							{
								CalculationMessage msg = new CalculationMessage(MessageLevel.Warning, Resources.Warning_No_approximated_coordinates_for_point_available_Measure_is_excluded);
								msg.InsertElements(tmpMeasure.ID, ElementType.Measure);
								msg.InsertElements(toCoordinate.ID, ElementType.Coordinate);
								project.InsertMessage(msg);
								continue;
							}
						}

						observationMeasures.Add(tmpMeasure);
						GroupKey key = new GroupKey(tmpSession.GroupID, tmpMeasure.Type);
						DatGroup tmpMeasureGroup = this.observationGroups[key];
						observationGroupIdsCollection.Add(tmpMeasureGroup != null ? tmpMeasureGroup.ID : null);
						// The local and global centroids of the E and N transformation measures
						// are kept separately per axis, each with its own counter.
						if (isGPS)
						{
							// calculate mean value for the session
							if (tmpMeasure.Type == DatTypeMeasure.EastingCoordinate_Transformation)
							{
								msession.eastingLocalCG = ((msession.eastingLocalCG * (eastLocalMean - 1)) + Tool.ToStandardValue(tmpMeasure.Observation.Value)) / eastLocalMean;
								msession.eastingGlobalCG = ((msession.eastingGlobalCG * (eastLocalMean - 1)) + tmpMeasure.FromPoint.Coordinate[DatCoordinate.Axis.East]) / eastLocalMean;
								eastLocalMean++;
							}
							else if (tmpMeasure.Type == DatTypeMeasure.NorthingCoordinate_Transformation)
							{
								msession.northingLocalCG = ((msession.northingLocalCG * (northLocalMean - 1)) + Tool.ToStandardValue(tmpMeasure.Observation.Value)) / northLocalMean;
								msession.northingGlobalCG = ((msession.northingGlobalCG * (northLocalMean - 1)) + tmpMeasure.FromPoint.Coordinate[DatCoordinate.Axis.North]) / northLocalMean;
								northLocalMean++;
							}
						}
					}
				}
			}

			// Each unknown point contributes two unknowns, E and N.
			unknownCoordsNumber = unknownCoords.Count * 2;
			orientationUnknownsNumber = unknownOrientSessions.Count;
			transformationParametersNumber = deltas + rotations + scaleFactors;
			unknownsNumber = unknownCoordsNumber + orientationUnknownsNumber + transformationParametersNumber;
			observationsNumber = observationMeasures.Count;
			freedomDegrees = observationsNumber - unknownsNumber;
		}

		/// <summary>
		/// Initializes the global variables.
		/// </summary>
		private void Initialize()
		{
			iterationsNumber = 0;

			unknownsNumber = 0;

			unknownCoordsNumber = 0;

			unknownAltitudesNumber = 0;

			orientationUnknownsNumber = 0;

			observationsNumber = 0;

			gpsSessionsNumber = 0;

			transformationParametersNumber = 0;

			freedomDegrees = 0;

			globalTestProbability = 0.0;

			isDetermined = false;

			// Statistical limits are read once here; they are not refreshed if the parameters
			// change later.
			maxWI = parameters.MaxWi;

			exceedingWIObservationsNumber = 0;

			errorSecondType = parameters.ErrorSecondType;

			nonCentralityParameter = double.NaN;

			coordinatesIncreaseLimit = parameters.MaxCoordinateIncrease;

			maxIterations = parameters.MaxIterations;

			hasConverged = false;

			isInitialComputationDone = false;
		}

		/// <summary>
		/// Performs the main compensation cycle. 
		/// </summary>
		/// <param name="maxIterations">The target maximum number of iterations, or int.MaxValue to break this when convergence is reached.</param>
		/// <returns><c>true</c> if the compensation converged to the required limit; otherwise, <c>false</c>.</returns>
		private bool Compute(int maxIterations)
		{
			bool returnValue = false;
			// iterationsNumber is cumulative across calls, so the bound limits the total number of
			// iterations, not the count for this call.
			while (iterationsNumber < maxIterations && !returnValue)
			{
				returnValue = Iterate();
			}

			return returnValue;
		}

		/// <summary>
		/// Performs one iteration of the compensation.
		/// </summary>
		/// <returns><c>true</c> if the compensation converged to the required limit; otherwise, <c>false</c>.</returns>
		private bool Iterate()
		{
			// Rows are rebuilt from the current approximations, which UpdateParameters has just
			// written back into the points and sessions.
			CreateCompensationMatrix(isHorizontal);

			Matrix aux = compensationMatrix.Transpose() * observationsWeightMatrix;
			Matrix calCoefMatrixXX = aux * compensationMatrix;
			Matrix ETRKbera = aux * approximateResidualsMatrix;

			// This solves the normal equations A'PA·dx = A'Pl. The displacements come out in
			// scaled units and are converted per unknown type below.
			displacementUnknownsMatrix = calCoefMatrixXX.LinearSystemSolve(ETRKbera);
			iterationsNumber++;

			Matrix correctionUnknown = Matrix.CreateMatrix(MatrixType.SingleCol, unknownsNumber, 1);

			foreach (KeyValuePair<int, UnknownType> keyValue in unknownTypePosition)
			{
				switch (keyValue.Value)
				{
					case UnknownType.CoordinateEast:
					case UnknownType.CoordinateNorth:
						// Lengths are divided by 1000, and the scale factors by 10⁶, to return to
						// the units of the approximations.
						correctionUnknown[keyValue.Key, 0] = displacementUnknownsMatrix[keyValue.Key, 0] / 1000;
						break;

					case UnknownType.OrientationSession:
						correctionUnknown[keyValue.Key, 0] = displacementUnknownsMatrix[keyValue.Key, 0] / 636619.7723675814;
						break;

					case UnknownType.TransformationDeltaE:
					case UnknownType.TransformationDeltaN:
						correctionUnknown[keyValue.Key, 0] = displacementUnknownsMatrix[keyValue.Key, 0] / 1000;
						break;

					case UnknownType.TransformationRot1:
					case UnknownType.TransformationRot2:
						correctionUnknown[keyValue.Key, 0] = displacementUnknownsMatrix[keyValue.Key, 0] / 636619.7723675814;
						break;

					case UnknownType.TransformationScaleE:
					case UnknownType.TransformationScaleN:
						correctionUnknown[keyValue.Key, 0] = displacementUnknownsMatrix[keyValue.Key, 0] / 1000000;
						break;

					case UnknownType.CoordinateHeight:
						correctionUnknown[keyValue.Key, 0] = displacementUnknownsMatrix[keyValue.Key, 0] / 1000;
						break;

					case UnknownType.TransformationRotE:
					case UnknownType.TransformationRotN:
						correctionUnknown[keyValue.Key, 0] = displacementUnknownsMatrix[keyValue.Key, 0] / 636619.7723675814;
						break;

					case UnknownType.TransformationDeltaH:
						correctionUnknown[keyValue.Key, 0] = displacementUnknownsMatrix[keyValue.Key, 0] / 1000;
						break;
				}
			}

			compensatedUnknownsMatrix = approximateUnknownsMatrix + correctionUnknown;

			if (isHorizontal)
			{
				for (int i = 0; i < orientationUnknownsNumber; i++)
				{
					// Orientation unknowns are wrapped back into the circle after each update.
					compensatedUnknownsMatrix[i + unknownCoordsNumber, 0] = Tool.TrimRadianCircleAngle(compensatedUnknownsMatrix[i + unknownCoordsNumber, 0]);
				}
			}

			// The approximations are cloned so that later edits to compensatedUnknownsMatrix do
			// not alias the next iteration's start values.
			approximateUnknownsMatrix = compensatedUnknownsMatrix.Clone();

			UpdateParameters();

			bool returnValue = false;
			// Convergence depends only on the point displacements; orientation and transformation
			// changes are not tested.
			if (ComputeMaxCoordinateIncrease() <= coordinatesIncreaseLimit)
			{
				returnValue = true;
			}

			return returnValue;
		}

		/// <summary>
		/// Creates the compensation matrix of input observations.
		/// </summary>
		/// <param name="isHorizontal">if set to <c>true</c> the geometric compensation is carried out, not the topographic one.</param>
		private void CreateCompensationMatrix(bool isHorizontal)
		{
			SurveyModelFactory modelFactory = new SurveyModelFactory(unknownCoordPos, sessions, isHorizontal);
			SurveyModel tmpSurveyModel;
			int indexCurrentMeasure = 0;
			double residualTemp = 0.0;
			double weightTemp = 0.0;
			foreach (DatMeasure measure in observationMeasures)
			{
				tmpSurveyModel = modelFactory.GetModel(measure);
				// Rows are filled only for measures that have a model. The row index advances only
				// then, so rows stay packed.
				if (tmpSurveyModel != null)
				{
					residualTemp = tmpSurveyModel.GetApproximateResidual();
					weightTemp = tmpSurveyModel.GetObservationWeight();
					List<MatrixValue> compensionValuesCollection = tmpSurveyModel.GetCompensationValues();
					observationsWeightMatrix[indexCurrentMeasure, indexCurrentMeasure] = weightTemp;
					approximateResidualsMatrix[indexCurrentMeasure, 0] = residualTemp;
					foreach (MatrixValue matrixValue in compensionValuesCollection)
					{
						compensationMatrix[indexCurrentMeasure, matrixValue.colPos] = matrixValue.matrixValue;
					}

					indexCurrentMeasure++;
				}
			}
		}

		/// <summary>
		/// Gets the value of the residual of the specified measure.
		/// </summary>
		/// <param name="index">The index of the measure.</param>
		/// <returns>The value of the residual represented by the index.</returns>
		private double GetVI(int index)
		{
			double result = double.NaN;

			if (index != -1 && compensatedResidualsMatrix != null)
			{
				result = compensatedResidualsMatrix[index, 0];
			}

			// Tiny non-zero values are snapped to 0; NaN passes through unchanged.
			if (result != 0.0 && System.Math.Abs(result) < IntReliabilityIndicatorsMinThreshold)
			{
				result = 0.0;
			}

			return result;
		}

		/// <summary>
		/// Calculates the variance of the residual of the specified measure.
		/// </summary>
		/// <param name="index">The index of the measure.</param>
		/// <returns>The variance of the residual,represented by the index.</returns>
		private double GetZI(int index)
		{
			double result = double.NaN;

			if (index != -1 && ziIndicatorsCollection != null)
			{
				result = ziIndicatorsCollection[index];
			}

			if (result != 0.0 && System.Math.Abs(result) < IntReliabilityIndicatorsMinThreshold)
			{
				result = 0.0;
			}

			return result;
		}

		/// <summary>
		/// Calculates the value of 'wi' of the specified measure.
		/// </summary>
		/// <param name="index">The index of the measure.</param>
		/// <returns>The calculated value.</returns>
		private double GetWI(int index)
		{
			double result = double.NaN;

			if (index != -1 && wiIndicatorsCollection != null)
			{
				result = wiIndicatorsCollection[index];
			}

			if (result != 0.0 && System.Math.Abs(result) < IntReliabilityIndicatorsMinThreshold)
			{
				result = 0.0;
			}

			return result;
		}

		/// <summary>
		/// Calculates the value of eliminating (ground reliability, 'gi') in terms of the specified measure.
		/// </summary>
		/// <param name="index">The index of the measure.</param>
		/// <returns>The calculated value.</returns>
		private double GetGI(int index)
		{
			double result = double.NaN;

			if (index != -1 && giIndicatorsCollection != null)
			{
				result = giIndicatorsCollection[index];
			}

			if (result != 0.0 && System.Math.Abs(result) < IntReliabilityIndicatorsMinThreshold)
			{
				result = 0.0;
			}

			return result;
		}

		/// <summary>
		/// Calculates the value of the nabla for the specified measure.
		/// </summary>
		/// <param name="index">The index of the measure.</param>
		/// <returns>The calculated value.</returns>
		private double GetNablai(int index)
		{
			double result = double.NaN;

			if (index != -1 && nablaIndicatorsCollection != null)
			{
				result = nablaIndicatorsCollection[index];
			}

			if (result != 0.0 && System.Math.Abs(result) < IntReliabilityIndicatorsMinThreshold)
			{
				result = 0.0;
			}

			return result;
		}

		/// <summary>
		/// Calculates the maximum increment of coordinates for all points.
		/// </summary>
		/// <returns>The maximum coordinate increment value in [m].</returns>
		private double ComputeMaxCoordinateIncrease()
		{
			double maxIncrement = 0.0;
			double incrementUnknown = 0.0;

			if (this.isHorizontal)
			{
				for (int i = 0; i < (this.unknownCoordsNumber / 2); i++)
				{
					// The planimetric increment is the horizontal length of each point's (dE, dN)
					// shift, in metres. Example: 3 mm and 4 mm give 0.005.
					incrementUnknown = System.Math.Sqrt(System.Math.Pow(displacementUnknownsMatrix[2 * i, 0] / 1000.0, 2.0) + System.Math.Pow(displacementUnknownsMatrix[(2 * i) + 1, 0] / 1000.0, 2.0));
					if (incrementUnknown > maxIncrement)
					{
						maxIncrement = incrementUnknown;
					}
				}
			}
			else
			{
				for (int i = 0; i < this.unknownAltitudesNumber; i++)
				{
					incrementUnknown = System.Math.Abs(displacementUnknownsMatrix[i, 0] / 1000.0);
					if (incrementUnknown > maxIncrement)
					{
						maxIncrement = incrementUnknown;
					}
				}
			}

			return maxIncrement;
		}

		/// <summary>
		/// Updates the approximate unknowns with their new values computed in the compensation iteration. 
		/// </summary>
		private void UpdateParameters()
		{
			int n = 0;

			if (isHorizontal)
			{
				foreach (DatCoordinate coord in unknownCoords)
				{
					// Unknowns are written back in the same order as the layout in
					// HorizontalInitializeComputation; the index checks catch any count mismatch.
					coord.EastingApproximation = compensatedUnknownsMatrix[n * 2, 0];
					coord.NorthingApproximation = compensatedUnknownsMatrix[n * 2 + 1, 0];
					n++;
				}

				n *= 2;
				if (n != unknownCoordsNumber)
				{
					throw new UnexpectedException(Resources.Ex_Unexpected_exception_index_out_of_range_in_UpdateParameters);
				}

				foreach (DatSession session in unknownOrientSessions)
				{
					session.ApproximateOrientation = compensatedUnknownsMatrix[n, 0];
					n++;
				}

				if (n != (unknownCoordsNumber + orientationUnknownsNumber))
				{
					throw new UnexpectedException(Resources.Ex_Unexpected_exception_index_out_of_range_in_UpdateParameters);
				}

				double tmpApproxDeltaE = 0.0;
				double tmpApproxDeltaN = 0.0;
				double tmpApproxRot1 = 0.0;
				double tmpApproxRot2 = 0.0;
				double tmpApproxScaleE = 0.0;
				double tmpApproxScaleN = 0.0;

				foreach (DatSession session in unknownTransSessions)
				{
					if (session.IsDeltaEUsed)
					{
						if (session.IsDeltaENew)
						{
							session.ApproximateDeltaE = compensatedUnknownsMatrix[n, 0];
							tmpApproxDeltaE = session.ApproximateDeltaE;
							n++;
						}
						else if (session.IsDeltaESameAsPrevious)
						{
							// A shared parameter copies the value of the last "New" one in session
							// order.
							session.ApproximateDeltaE = tmpApproxDeltaE;
						}
					}

					if (session.IsDeltaNUsed)
					{
						if (session.IsDeltaNNew)
						{
							session.ApproximateDeltaN = compensatedUnknownsMatrix[n, 0];
							tmpApproxDeltaN = session.ApproximateDeltaN;
							n++;
						}
						else if (session.IsDeltaNSameAsPrevious)
						{
							session.ApproximateDeltaN = tmpApproxDeltaN;
						}
					}

					if (session.IsRot1Used)
					{
						if (session.IsRot1New)
						{
							session.ApproximateRot1 = compensatedUnknownsMatrix[n, 0];
							tmpApproxRot1 = session.ApproximateRot1;
							n++;
						}
						else if (session.IsRot1SameAsPrevious)
						{
							session.ApproximateRot1 = tmpApproxRot1;
						}
					}

					if (session.IsRot2Used)
					{
						if (session.IsRot2New)
						{
							session.ApproximateRot2 = compensatedUnknownsMatrix[n, 0];
							tmpApproxRot2 = session.ApproximateRot2;
							n++;
						}
						else if (session.IsRot2SameAsPrevious)
						{
							session.ApproximateRot2 = tmpApproxRot2;
						}
					}

					if (session.IsScaleEUsed)
					{
						if (session.IsScaleENew)
						{
							session.ApproximateScaleE = compensatedUnknownsMatrix[n, 0];
							tmpApproxScaleE = session.ApproximateScaleE;
							n++;
						}
						else if (session.IsScaleESameAsPrevious)
						{
							session.ApproximateScaleE = tmpApproxScaleE;
						}
					}

					if (session.IsScaleNUsed)
					{
						if (session.IsScaleNNew)
						{
							session.ApproximateScaleN = compensatedUnknownsMatrix[n, 0];
							tmpApproxScaleN = session.ApproximateScaleN;
							n++;
						}
						else if (session.IsScaleNSameAsPrevious)
						{
							session.ApproximateScaleN = tmpApproxScaleN;
						}
					}
				}
			}
			else
			{
				foreach (DatCoordinate coord in unknownCoords)
				{
					coord.HeightApproximation = compensatedUnknownsMatrix[n, 0];
					n++;
				}

				if (n != unknownAltitudesNumber)
				{
					throw new UnexpectedException(Resources.Ex_Unexpected_exception_index_out_of_range_in_UpdateParameters);
				}

				double tmpApproxRotE = 0.0;
				double tmpApproxRotN = 0.0;
				double tmpApproxDeltaH = 0.0;

				foreach (DatSession session in unknownTransSessions)
				{
					if (session.IsRotEUsed)
					{
						if (session.IsRotENew)
						{
							session.ApproximateRotE = compensatedUnknownsMatrix[n, 0];
							tmpApproxRotE = session.ApproximateRotE;
							n++;
						}
						else if (session.IsRotESameAsPrevious)
						{
							session.ApproximateRotE = tmpApproxRotE;
						}
					}

					if (session.IsRotNUsed)
					{
						if (session.IsRotNNew)
						{
							session.ApproximateRotN = compensatedUnknownsMatrix[n, 0];
							tmpApproxRotN = session.ApproximateRotN;
							n++;
						}
						else if (session.IsRotNSameAsPrevious)
						{
							session.ApproximateRotN = tmpApproxRotN;
						}
					}

					if (session.IsDeltaHUsed)
					{
						if (session.IsDeltaHNew)
						{
							session.ApproximateDeltaH = compensatedUnknownsMatrix[n, 0];
							tmpApproxDeltaH = session.ApproximateDeltaH;
							n++;
						}
						else if (session.IsDeltaHSameAsPrevious)
						{
							session.ApproximateDeltaH = tmpApproxDeltaH;
						}
					}
				}
			}
		}

		/// <summary>
		/// Updates the final parameters calculated in the compensation cycle. 
		/// </summary>
		private void UpdateParametersFinal()
		{
			int n = 0;
			if (isHorizontal)
			{
				foreach (DatCoordinate coord in unknownCoords)
				{
					coord.EastingCompensation = compensatedUnknownsMatrix[n * 2, 0];
					coord.NorthingCompensation = compensatedUnknownsMatrix[n * 2 + 1, 0];
					n++;
				}

				n *= 2;
				if (n != unknownCoordsNumber)
				{
					throw new UnexpectedException(Resources.Ex_Unexpected_exception_index_out_of_range_in_UpdateParametersFinal);
				}

				foreach (DatSession session in unknownOrientSessions)
				{
					session.ApproximateOrientation = compensatedUnknownsMatrix[n, 0];
					n++;
				}

				if (n != (unknownCoordsNumber + orientationUnknownsNumber))
				{
					throw new UnexpectedException(Resources.Ex_Unexpected_exception_index_out_of_range_in_UpdateParametersFinal);
				}

				double tmpApproxDeltaE = 0.0;
				double tmpApproxDeltaN = 0.0;
				double tmpApproxRot1 = 0.0;
				double tmpApproxRot2 = 0.0;
				double tmpApproxScaleE = 0.0;
				double tmpApproxScaleN = 0.0;

				foreach (DatSession session in unknownTransSessions)
				{
					if (session.IsDeltaEUsed)
					{
						if (session.IsDeltaENew)
						{
							session.CompensateDeltaE = compensatedUnknownsMatrix[n, 0];
							tmpApproxDeltaE = session.CompensateDeltaE;
							n++;
						}
						else if (session.IsDeltaESameAsPrevious)
						{
							session.CompensateDeltaE = tmpApproxDeltaE;
						}
					}

					if (session.IsDeltaNUsed)
					{
						if (session.IsDeltaNNew)
						{
							session.CompensateDeltaN = compensatedUnknownsMatrix[n, 0];
							tmpApproxDeltaN = session.CompensateDeltaN;
							n++;
						}
						else if (session.IsDeltaNSameAsPrevious)
						{
							session.CompensateDeltaN = tmpApproxDeltaN;
						}
					}

					if (session.IsRot1Used)
					{
						if (session.IsRot1New)
						{
							session.CompensateRot1 = compensatedUnknownsMatrix[n, 0];
							tmpApproxRot1 = session.CompensateRot1;
							n++;
						}
						else if (session.IsRot1SameAsPrevious)
						{
							session.CompensateRot1 = tmpApproxRot1;
						}
					}

					if (session.IsRot2Used)
					{
						if (session.IsRot2New)
						{
							session.CompensateRot2 = compensatedUnknownsMatrix[n, 0];
							tmpApproxRot2 = session.CompensateRot2;
							n++;
						}
						else if (session.IsRot2SameAsPrevious)
						{
							session.CompensateRot2 = tmpApproxRot2;
						}
					}

					if (session.IsScaleEUsed)
					{
						if (session.IsScaleENew)
						{
							session.CompensateScaleE = compensatedUnknownsMatrix[n, 0];
							tmpApproxScaleE = session.CompensateScaleE;
							n++;
						}
						else if (session.IsScaleESameAsPrevious)
						{
							session.CompensateScaleE = tmpApproxScaleE;
						}
					}

					if (session.IsScaleNUsed)
					{
						if (session.IsScaleNNew)
						{
							session.CompensateScaleN = compensatedUnknownsMatrix[n, 0];
							tmpApproxScaleN = session.CompensateScaleN;
							n++;
						}
						else if (session.IsScaleNSameAsPrevious)
						{
							session.CompensateScaleN = tmpApproxScaleN;
						}
					}
				}
			}
			else
			{
				foreach (DatCoordinate coord in unknownCoords)
				{
					coord.HeightCompensation = compensatedUnknownsMatrix[n, 0];
					n++;
				}

				if (n != unknownAltitudesNumber)
				{
					throw new UnexpectedException(Resources.Ex_Unexpected_exception_index_out_of_range_in_UpdateParametersFinal);
				}

				double tmpApproxRotE = 0.0;
				double tmpApproxRotN = 0.0;
				double tmpApproxDeltaH = 0.0;

				foreach (DatSession session in unknownTransSessions)
				{
					if (session.IsRotEUsed)
					{
						if (session.IsRotENew)
						{
							session.CompensateRotE = compensatedUnknownsMatrix[n, 0];
							tmpApproxRotE = session.CompensateRotE;
							n++;
						}
						else if (session.IsRotESameAsPrevious)
						{
							session.CompensateRotE = tmpApproxRotE;
						}
					}

					if (session.IsRotNUsed)
					{
						if (session.IsRotNNew)
						{
							session.CompensateRotN = compensatedUnknownsMatrix[n, 0];
							tmpApproxRotN = session.CompensateRotN;
							n++;
						}
						else if (session.IsRotNSameAsPrevious)
						{
							session.CompensateRotN = tmpApproxRotN;
						}
					}

					if (session.IsDeltaHUsed)
					{
						if (session.IsDeltaHNew)
						{
							// The height translation is moved from the centroid-reduced form back
							// by adding the difference between the global and local height
							// centroids.
							session.CompensateDeltaH = compensatedUnknownsMatrix[n, 0] + session.MetaSession.heightGlobalCG - session.MetaSession.heightLocalCG;
							tmpApproxDeltaH = session.CompensateDeltaH;
							n++;
						}
						else if (session.IsDeltaHSameAsPrevious)
						{
							session.CompensateDeltaH = tmpApproxDeltaH;
						}
					}
				}
			}
		}

		/// <summary>
		/// Computes the internal reliability.
		/// </summary>
		private void ComputeInternalReliability()
		{
			ziIndicatorsCollection = new double[this.observationsNumber];
			wiIndicatorsCollection = new double[this.observationsNumber];
			nablaIndicatorsCollection = new double[this.observationsNumber];
			giIndicatorsCollection = new double[this.observationsNumber];

			if (double.IsNaN(nonCentralityParameter))
			{
				// The non-centrality value is built once from the wi limit and the type II error,
				// then reused for every observation.
				nonCentralityParameter = maxWI + Tool.CalculateProbabilityOfInvNormalDistribution((1 - errorSecondType) - 0.5);
			}

			foreach (DatGroup group in observationGroups.Values)
			{
				// The group statistics are reset before they are accumulated again below.
				group.Clear();
			}

			for (int i = 0; i < observationsNumber; i++)
			{
				double weightCurrent = observationsWeightMatrix[i, i];
				double residualsCurrentValue = residualsCovarianceMatrix[i, i];

				// Compute Zi
				double ziValue = residualsCurrentValue * weightCurrent;
				if (ziValue < IntReliabilityIndicatorsMinThreshold && ziValue != 0.0)
				{
					ziValue = 0.0;
				}

				if (ziValue > 1.0)
				{
					ziValue = 1.0;
				}

				ziIndicatorsCollection[i] = ziValue;

				// Compute Wi
				if (ziValue == 0.0 || residualsCurrentValue <= 0.0)
				{
					wiIndicatorsCollection[i] = double.NaN;
				}
				else
				{
					double wiValue = compensatedResidualsMatrix[i, 0] / System.Math.Sqrt(residualsCurrentValue);
					double wiValueAbs = System.Math.Abs(wiValue);
					if (wiValueAbs > WiThreshold)
					{
						wiValue = double.PositiveInfinity;
					}

					if (wiValueAbs < IntReliabilityIndicatorsMinThreshold && wiValueAbs != 0.0)
					{
						wiValue = 0.0;
					}

					wiIndicatorsCollection[i] = wiValue;
				}

				// Compute Nabla_i
				if (System.Math.Abs(ziIndicatorsCollection[i]) == 0.0)
				{
					nablaIndicatorsCollection[i] = double.PositiveInfinity;
				}
				else
				{
					// nabla = sqrt(qvv) / zi · the non-centrality value; a zero zi gives infinity.
					double nablaValue = System.Math.Sqrt(residualsCurrentValue) / ziIndicatorsCollection[i] * nonCentralityParameter;
					double nablaValueAbs = System.Math.Abs(nablaValue);
					if (nablaValueAbs > NablaiThreshold)
					{
						nablaValue = double.PositiveInfinity;
					}

					if (nablaValueAbs < IntReliabilityIndicatorsMinThreshold && nablaValueAbs != 0.0)
					{
						nablaValue = 0.0;
					}

					nablaIndicatorsCollection[i] = nablaValue;
				}

				// Compute Gi
				if (System.Math.Abs(wiIndicatorsCollection[i]) > maxWI)
				{
					// gi = −v / zi.
					double giValue = -compensatedResidualsMatrix[i, 0] / ziIndicatorsCollection[i];
					double giValueAbs = System.Math.Abs(giValue);
					if (giValueAbs > GiThreshold)
					{
						giValue = double.PositiveInfinity;
					}

					if (giValueAbs < IntReliabilityIndicatorsMinThreshold && giValueAbs != 0.0)
					{
						giValue = 0.0;
					}

					giIndicatorsCollection[i] = giValue;
					exceedingWIObservationsNumber++;
				}
				else
				{
					giIndicatorsCollection[i] = double.NaN;
				}

				if (double.IsNaN(wiIndicatorsCollection[i]))
				{
					exceedingWIObservationsNumber++;
				}

				// add data to group
				GroupKey groupKey = observationGroupIdsCollection[i];
				if (groupKey != null)
				{
					DatGroup tmpGroup = this.observationGroups[groupKey];
					tmpGroup.AddValues(observationsWeightMatrix[i, i], compensatedResidualsMatrix[i, 0], ziValue);
				}
			}
		}

		/// <summary>
		/// Computes the external reliability.
		/// </summary>
		/// <param name="matrixQxxAtP">The columns of the extended covariance to compensate coordinates and administrated by measurements.</param>
		private void ComputeExternalReliability(Matrix matrixQxxAtP)
		{
			if (isHorizontal)
			{
				naCollection = new double[unknownCoordsNumber / 2];
				nbCollection = new double[unknownCoordsNumber / 2];
				bearingNaCollection = new double[unknownCoordsNumber / 2];
				observationNAArray = new DatMeasure[unknownCoordsNumber / 2];
				observationNBArray = new DatMeasure[unknownCoordsNumber / 2];

				for (int i = 0; i < this.unknownCoordsNumber; i += 2)
				{
					double[] naValuesTmp = new double[observationsNumber];
					double[] bearingNaValuesTmp = new double[observationsNumber];

					int observationNaPos = -1;
					int observationNbPos = -1;
					double naMax = -1.0;
					double nbMax = -1.0;
					double bearingNATmp = 0.0;

					for (int j = 0; j < observationsNumber; j++)
					{
						// gets the elements of sigmayx at P
						double value1 = matrixQxxAtP[i, j];
						double value2 = matrixQxxAtP[i + 1, j];
						double qcorr = nablaIndicatorsCollection[j];
						// Entries within 1e-6 of zero are treated as no effect.
						if (value1 > -1e-6 && value1 < 1e-6)
						{
							value1 = 0.0;
						}
						else
						{
							value1 = value1 * qcorr;
						}

						if (value2 > -1e-6 && value2 < 1e-6)
						{
							value2 = 0.0;
						}
						else
						{
							value2 = value2 * qcorr;
						}

						double na1 = System.Math.Sqrt(System.Math.Pow(value1, 2.0) + System.Math.Pow(value2, 2.0));
						naValuesTmp[j] = na1;

						// Atan2(E, N) gives a bearing measured from north.
						double backBearing = System.Math.Atan2(value1, value2);
						bearingNaValuesTmp[j] = backBearing;

						if (na1 > naMax)
						{
							naMax = na1;
							observationNaPos = j;
						}
					}

					bearingNATmp = bearingNaValuesTmp[observationNaPos];
					if (double.IsNaN(bearingNATmp))
					{
						bearingNATmp = 0.0;
					}

					// With no observations, naMax stays −1 and is reported as infinity.
					if (naMax == -1)
					{
						naMax = double.PositiveInfinity;
					}

					if (!double.IsInfinity(naMax))
					{
						for (int j = 0; j < observationsNumber; j++)
						{
							// nb is the largest component perpendicular to the na direction.
							double nbTmp = System.Math.Abs(naValuesTmp[j] * System.Math.Sin(bearingNATmp - bearingNaValuesTmp[j]));
							if (nbTmp > nbMax)
							{
								nbMax = nbTmp;
								observationNbPos = j;
							}
						}
					}

					if (naMax > 10000.0 || nbMax > 10000.0)
					{
						naMax = double.PositiveInfinity;
						nbMax = double.PositiveInfinity;
						bearingNATmp = 0.0;
					}
					else if ((naMax == 0.0 && nbMax == 0.0) || System.Math.Abs(naMax - nbMax) < 0.0001)
					{
						bearingNATmp = 0;
					}
					else
					{
						bearingNATmp = Tool.TrimRadianCircleAngle(bearingNATmp);
					}

					int tmpIndex = i / 2;
					naCollection[tmpIndex] = naMax;
					nbCollection[tmpIndex] = nbMax;
					bearingNaCollection[tmpIndex] = bearingNATmp;

					// When no nb observation was found, the na observation is reported for both
					// axes.
					if (observationNaPos != -1)
					{
						observationNAArray[tmpIndex] = observationMeasures[observationNaPos];
						if (observationNbPos != -1)
						{
							observationNBArray[tmpIndex] = observationMeasures[observationNbPos];
						}
						else
						{
							observationNBArray[tmpIndex] = observationMeasures[observationNaPos];
						}
					}
				}
			}
			else
			{
				nhCollection = new double[unknownAltitudesNumber];
				observationNHArray = new DatMeasure[unknownAltitudesNumber];

				for (int i = 0; i < this.unknownAltitudesNumber; i++)
				{
					int measurePos = -1;
					double nhMax = -1.0;
					for (int j = 0; j < observationsNumber; j++)
					{
						// gets the elements of sigmayx at P
						double value = matrixQxxAtP[i, j];
						double qcorr = nablaIndicatorsCollection[j];
						if (value > -1e-6 && value < 1e-6)
						{
							value = 0.0;
						}
						else
						{
							value = System.Math.Abs(value * qcorr);
						}

						if (value > nhMax)
						{
							nhMax = value;
							measurePos = j;
						}
					}

					if (nhMax == -1)
					{
						nhMax = double.PositiveInfinity;
					}

					if (nhMax > 10000.0)
					{
						nhMax = double.PositiveInfinity;
					}

					nhCollection[i] = nhMax;

					if (measurePos != -1)
					{
						observationNHArray[i] = observationMeasures[measurePos];
					}
				}
			}
		}

		/// <summary>
		/// Computes the mean errors of unknowns and parameters.
		/// </summary>
		private void ComputeMeanErrors()
		{
			if (isHorizontal)
			{
				for (int i = 0; i < (this.unknownCoordsNumber / 2); i++)
				{
					double sigma2X = unknownsCovarianceMatrix[2 * i, 2 * i];
					double sigma2Xy = unknownsCovarianceMatrix[2 * i, (2 * i) + 1];
					double sigma2Y = unknownsCovarianceMatrix[(2 * i) + 1, (2 * i) + 1];
					// This is the principal axis angle of the 2×2 covariance block, which gives
					// the direction of the semi-major axis.
					double bearingEmaTemp = 0.5 * System.Math.Atan2(sigma2Xy * 2.0, sigma2Y - sigma2X);
					// The semi-axes are s0 times the square root of the variance along and across
					// that bearing.
					double emaTemp = compensationMeanError * System.Math.Sqrt(System.Math.Pow(System.Math.Sin(bearingEmaTemp), 2.0) * sigma2X + System.Math.Pow(System.Math.Cos(bearingEmaTemp), 2.0) * sigma2Y + (2 * System.Math.Sin(bearingEmaTemp) * System.Math.Cos(bearingEmaTemp) * sigma2Xy));
					double embTemp = compensationMeanError * System.Math.Sqrt(System.Math.Pow(System.Math.Cos(bearingEmaTemp), 2.0) * sigma2X + System.Math.Pow(System.Math.Sin(bearingEmaTemp), 2.0) * sigma2Y - (2 * System.Math.Sin(bearingEmaTemp) * System.Math.Cos(bearingEmaTemp) * sigma2Xy));

					if (emaTemp > EmThreshold || embTemp > EmThreshold)
					{
						emaTemp = double.PositiveInfinity;
						embTemp = double.PositiveInfinity;
						bearingEmaTemp = 0.0;
					}
					else if ((emaTemp == 0.0 && embTemp == 0.0) || System.Math.Abs(emaTemp - embTemp) < 0.0001)
					{
						bearingEmaTemp = 0;
					}
					else
					{
						bearingEmaTemp = Tool.TrimRadianCircleAngle(bearingEmaTemp);
					}

					emaCollection[i] = emaTemp;
					embCollection[i] = embTemp;
					bearingEmaCollection[i] = bearingEmaTemp;
				}

				for (int i = 0; i < orientationUnknownsNumber; i++)
				{
					// Orientations follow the coordinates in Qxx, and the transformation
					// parameters follow the orientations.
					orientationMeanErrorsCollection[i] = compensationMeanError * System.Math.Sqrt(unknownsCovarianceMatrix[unknownCoordsNumber + i, unknownCoordsNumber + i]);
				}

				for (int i = 0; i < transformationParametersNumber; i++)
				{
					transformationMeanErrorsCollection[i] = compensationMeanError * System.Math.Sqrt(unknownsCovarianceMatrix[unknownCoordsNumber + this.orientationUnknownsNumber + i, unknownCoordsNumber + this.orientationUnknownsNumber + i]);
				}
			}

			if (this.isHorizontal == false)
			{
				for (int i = 0; i < this.unknownAltitudesNumber; i++)
				{
					double sigmahTemp = compensationMeanError * System.Math.Sqrt(unknownsCovarianceMatrix[i, i]);
					if ((sigmahTemp) > EmThreshold)
					{
						sigmahTemp = double.PositiveInfinity;
					}

					emhCollection[i] = sigmahTemp;
				}

				for (int i = 0; i < this.transformationParametersNumber; i++)
				{
					// In the vertical mode the transformation parameters follow the heights
					// directly.
					transformationMeanErrorsCollection[i] = compensationMeanError * System.Math.Sqrt(unknownsCovarianceMatrix[this.unknownAltitudesNumber + i, this.unknownAltitudesNumber + i]);
				}
			}
		}

		/// <summary>
		/// Performs the global test of model hypotheses.
		/// </summary>
		private void GlobalTest()
		{
			globalTestProbability = Tool.ModelTestChi2Probability(this.DegreesOfFreedom, compensationMeanError);
		}

		/// <summary>
		/// Releases all unused arrays from computation.
		/// </summary>
		private void ReleaseComputeFinallyResources()
		{
			ziIndicatorsCollection = null;
			wiIndicatorsCollection = null;
			nablaIndicatorsCollection = null;
			giIndicatorsCollection = null;
			emaCollection = null;
			embCollection = null;
			bearingEmaCollection = null;
			emhCollection = null;
			orientationMeanErrorsCollection = null;
			transformationMeanErrorsCollection = null;
			naCollection = null;
			observationNAArray = null;
			nbCollection = null;
			observationNBArray = null;
			bearingNaCollection = null;
			nhCollection = null;
			observationNHArray = null;
		}

		#endregion

		#endregion
	}
}
