/*
 * Computes approximate heights and plan positions for unknown survey points, working session by
 * session over a project's measurements. Heights spread from known points through height
 * differences, vertical angles with distances, level lines and coordinate or transformation
 * observations. Positions come from free-station circle intersections, three-direction resection,
 * forward intersection of oriented directions and inverse plane transformations of measured
 * coordinates. All methods share the project, its session collection and its parameters, taken in
 * the constructor. They pass results to each other by writing approximation properties on
 * sessions, measures and coordinates that later steps read, such as reduced observations, session
 * orientation and transformation parameters.
 */
using System;
using System.Collections.Generic;
using Autodesk.Map.IM.Modules.Survey.PointCalculation.Exceptions;
using Autodesk.Map.IM.Modules.Survey.PointCalculation.ReductionModule;

namespace Autodesk.Map.IM.Modules.Survey.PointCalculation
{
    /// <summary>
    /// Derived classes decide which orientation and transformation case applies to a session, count
    /// common points, compute the translation, Helmert and affine parameters, and run the plan pass
    /// through CalculatePlanimetry; this base class supplies the shared geometry and the whole
    /// altimetry pass.
    /// </summary>
    internal abstract class ApproximationImp
    {
        #region fields
        /// <summary>
        /// Session collection read from project.Sessions; the loops below walk it either through
        /// Values or directly, and write approximations onto the sessions and coordinates it
        /// yields.
        /// </summary>
        internal DatSessions approximateDatSessions = null;
        /// <summary>
        /// Project parameters, read here for the refraction coefficient and its standard deviation,
        /// OneSideVerticalFactor and the default height for distance reduction.
        /// </summary>
        protected Parameters parameters = null;
        /// <summary>
        /// Session handled just before the current one; CalculateAltimetry assigns it after each
        /// session and clears it at the end, and the Previous* helpers return NaN whenever it is
        /// null or its transformation is not yet calculated.
        /// </summary>
        protected DatSession previousSession = null;
        protected ProProject project = null;
        /// <summary>
        /// Warnings built by MaverickMeasureOfOrientationMessages are appended here, rather than
        /// inserted into the project as the other messages in this class are.
        /// </summary>
        protected List<CalculationMessage> calculationMessages = new List<CalculationMessage>();
        #endregion

        #region constructor
        /// <summary>
        /// The project must not be null, because its Sessions and Parameters are read at once.
        /// </summary>
        protected ApproximationImp(ProProject project)
        {
            this.project = project;
            this.approximateDatSessions = project.Sessions;
            this.parameters = project.Parameters;
        }
        #endregion

        #region private methods
        /// <summary>
        /// Derives approximate heights within one terrestrial session. Height differences are
        /// applied directly. A vertical angle becomes a height difference only when both points
        /// exist and both of their Height values are numbers, using the first slope distance of its
        /// group, else the first horizontal distance, else the distance between known positions.
        /// The session is flagged as fully height-computed only if every processed measure ends
        /// with both endpoints known in altimetry; this method never clears the flag.
        /// </summary>
        private void AltimetryTerrestrialMeasure(DatSession session, Parameters parameters)
        {
            bool isAllHeightComputed = true;
            DatMeasures measures = session.Measures;

            foreach (DatMeasure measure in measures.Values)
            {
                //height difference
                if (measure.Type == DatTypeMeasure.Height_Difference)
                {
                    // A direct height difference is propagated as observed, after
                    // Tool.ToStandardValue; unlike the vertical-angle case below, its
                    // ReducedObservation is not written.
                    if (!UseHeightDifference(measure, Tool.ToStandardValue(measure.Observation.Value), session))
                        isAllHeightComputed = false;

                    continue;
                }
                else if (measure.Type == DatTypeMeasure.Vertical_Angle && measure.FromPoint != null
                     && measure.ToPoint != null
                     && !double.IsNaN(measure.FromPoint.Height.data) && !double.IsNaN(measure.ToPoint.Height.data))
                {
                    double heightDifference = double.NaN;
                    double stdHeightDifference = double.NaN;
                    double distance = double.NaN;
                    double stdDistance = double.NaN;
                    // Slope distances sharing the vertical angle's GroupID belong with this angle;
                    // the loop with an immediate break takes the first one the collection yields,
                    // so any further slope distances in the group are ignored.
                    ICollection<DatMeasure> slopeDistance = session.Measures.MeasuresGroup(measure.GroupID, DatTypeMeasure.Slope_Distance);
                    if (slopeDistance.Count > 0)
                    {
                        foreach (DatMeasure slope in slopeDistance)
                        {
                            distance = Tool.ToStandardValue(slope.Observation.Value);
                            stdDistance = Tool.ToStandardValue(slope.Observation.StdValue);
                            break;
                        }
                    }
                    // distance is still NaN here exactly when the group held no slope distance,
                    // which sends control to the horizontal-distance fallback.
                    if (!double.IsNaN(distance))
                    {
                        double vertAngle = Tool.ToStandardValue(measure.Observation.Value);
                        // Height difference from the slope distance, the vertical angle,
                        // SphereRadius and the refraction coefficient, with both points' Height
                        // values passed through Tool.ToStandardValue.
                        heightDifference =
                            Tool.ReducedHeightDifferenceSlopeDistance(distance, vertAngle, project.SphereRadius,
                                                                      parameters.RefractionCoefficient,
                                                                      Tool.ToStandardValue(measure.FromPoint.Height),
                                                                      Tool.ToStandardValue(measure.ToPoint.Height));
                        // Standard deviation of that height difference, built from the distance
                        // and angle deviations, the station's EccentricityError, the refraction
                        // deviation, both StdHeight values and OneSideVerticalFactor.
                        stdHeightDifference =
                            Tool.ReducedSdtHeightDifferenceSlopeDistance(distance, vertAngle, project.SphereRadius,
                                                                         parameters.RefractionCoefficient, stdDistance,
                                                                         Tool.ToStandardValue(measure.Observation.StdValue),
                                                                         Tool.ToStandardValue(
                                                                             measure.FromPoint.EccentricityError),
                                                                         parameters.StdRefractionCoefficient,
                                                                         Tool.ToStandardValue(measure.FromPoint.StdHeight),
                                                                         Tool.ToStandardValue(measure.ToPoint.StdHeight),
                                                                         parameters.OneSideVerticalFactor);
                    }
                    else
                    {
                        double horizont = double.NaN;
                        double squaHorizont = double.NaN;
                        // Fallback order: plain horizontal distances in the group first, then the
                        // target-point-height variant only when the group has none.
                        ICollection<DatMeasure> horizontal = session.Measures.MeasuresGroup(measure.GroupID, DatTypeMeasure.Horizontal_Distance);
                        if (horizontal.Count == 0)
                            horizontal = session.Measures.MeasuresGroup(measure.GroupID, DatTypeMeasure.Horizontal_Distance_TargetPointHeight);
                        if (horizontal.Count > 0)
                        {
                            foreach (DatMeasure hori in horizontal)
                            {
                                horizont = Tool.ToStandardValue(hori.Observation.Value);
                                squaHorizont = Tool.ToStandardValue(hori.Observation.StdValue);
                                break;
                            }
                        }
                        else if (measure.ToPoint.Coordinate.IsKnown && measure.FromPoint.Coordinate.IsKnown)
                        {
                            // With no observed distance, the plane distance between the two known
                            // positions is used, with an assumed standard deviation of 0.020 plus
                            // 0.020 per 1000 of distance; a distance of 500 gives 0.020 + 0.5 ×
                            // 0.020 = 0.030.
                            double toEast = measure.ToPoint.Coordinate[DatCoordinate.Axis.East];
                            double toNorth = measure.ToPoint.Coordinate[DatCoordinate.Axis.North];
                            double fromEast = measure.FromPoint.Coordinate[DatCoordinate.Axis.East];
                            double fromNorth = measure.FromPoint.Coordinate[DatCoordinate.Axis.North];
                            horizont = Tool.CalculateHorizontalDistance(toEast, toNorth, fromEast, fromNorth);
                            squaHorizont = 0.020 + horizont / 1000 * 0.020;
                        }
                        if (!double.IsNaN(horizont))
                        {
                            double vertAngle = Tool.ToStandardValue(measure.Observation.Value);
                            // Same reduction as in the slope case, but
                            // ReducedHeightDifferenceProjectDistance takes the horizontal distance
                            // and its deviation instead.
                            heightDifference =
                                Tool.ReducedHeightDifferenceProjectDistance(horizont, vertAngle, project.SphereRadius,
                                                                            parameters.RefractionCoefficient,
                                                                            Tool.ToStandardValue(measure.FromPoint.Height),
                                                                            Tool.ToStandardValue(measure.ToPoint.Height));
                            stdHeightDifference =
                                Tool.ReducedSdtHeightDifferenceProjectDistance(horizont, vertAngle, project.SphereRadius,
                                                                               parameters.RefractionCoefficient, squaHorizont,
                                                                               Tool.ToStandardValue(
                                                                                   measure.Observation.StdValue),
                                                                               Tool.ToStandardValue(
                                                                                   measure.FromPoint.EccentricityError),
                                                                               parameters.StdRefractionCoefficient,
                                                                               Tool.ToStandardValue(
                                                                                   measure.FromPoint.StdHeight),
                                                                               Tool.ToStandardValue(measure.ToPoint.StdHeight),
                                                                               parameters.OneSideVerticalFactor);
                        }
                        else
                        {
                            // No distance of any kind: an error naming this measure is posted to
                            // the project, and the exception ends the whole session pass. Later
                            // measures of the session stay unprocessed, IsAllHeightComputed stays
                            // unset, and CalculateAltimetry does not catch it.
                            CalculationMessage msg =
                                new CalculationMessage(MessageLevel.Error,
                                                       Properties.Resources.Ex_Approximation_no_slope_distance);
                            msg.InsertElements(measure.ID, ElementType.Measure);
                            project.InsertMessage(msg);
                            throw new ApproximationException(Properties.Resources.Ex_Approximation_no_slope_distance);
                        }
                    }
                    // heightDifference can still be NaN if a Tool reduction returns NaN;
                    // UseHeightDifference then writes nothing and only reports whether both ends
                    // are already known.
                    if (!UseHeightDifference(measure, heightDifference, session))
                        isAllHeightComputed = false;
                    // The computed height difference and its deviation are stored on the
                    // vertical-angle measure itself, even when they are NaN.
                    measure.ReducedObservation = heightDifference;
                    measure.ReducedStdObservation = stdHeightDifference;
                }
            }
            // A single unresolved measure keeps the flag unset, so a later CalculateAltimetry call
            // handles this session again; sessions already flagged are skipped there.
            if (isAllHeightComputed)
                session.IsAllHeightComputed = true;
        }

        /// <summary>
        /// Carries a height from the known endpoint to the unknown one: to = from + dh, or from =
        /// to − dh. With a from-point height of 100.00 and dh = +2.35 the to-point gets 102.35;
        /// with the same dh and only the to-point known at 102.35, the from-point gets 100.00.
        /// Nothing is written when both or neither endpoint is known, or when dh is NaN. Returns
        /// true only if both endpoints report known altimetry after the step, and that result
        /// decides the session's completion flag.
        /// </summary>
        private bool UseHeightDifference(DatMeasure measure, double heightDifference,
                                         DatSession session)
        {
            //compute the height
            if (!double.IsNaN(heightDifference))
            {
                if (measure.FromPoint.Coordinate.IsAltimetryKnown && !measure.ToPoint.Coordinate.IsAltimetryKnown)
                {
                    //the toPoint's height = fromPoint's height + the height difference
                    double height = measure.FromPoint.Coordinate[DatCoordinate.Axis.Height] + heightDifference;
                    measure.ToPoint.Coordinate.HeightApproximation = height;
                }
                else if (measure.ToPoint.Coordinate.IsAltimetryKnown && !measure.FromPoint.Coordinate.IsAltimetryKnown)
                {
                    //the fromPoint's height = toPoint's height - the height difference
                    double height = measure.ToPoint.Coordinate[DatCoordinate.Axis.Height] - heightDifference;
                    measure.FromPoint.Coordinate.HeightApproximation = height;
                }
                // The session's ApproximateHeight is set once, from the first from-point found
                // with known altimetry, and the NaN test keeps later measures from overwriting it.
                if (double.IsNaN(session.ApproximateHeight) && measure.FromPoint.Coordinate.IsAltimetryKnown)
                    session.ApproximateHeight = measure.FromPoint.Coordinate[DatCoordinate.Axis.Height];
            }

            //return the state
            if (measure.FromPoint.Coordinate.IsAltimetryKnown && measure.ToPoint.Coordinate.IsAltimetryKnown)
                return true;
            return false;
        }

        /// <summary>
        /// Only Height_Difference measures are used in a level session; other measure types are
        /// ignored, and the session is flagged complete only when every height difference ends with
        /// both points known.
        /// </summary>
        private void AltimetryLevelMeasure(DatSession session)
        {
            bool isAllHeightComputed = true;
            DatMeasures measures = session.Measures;
            foreach (DatMeasure measure in measures.Values)
            {
                if (measure.Type == DatTypeMeasure.Height_Difference)
                {
                    if (!UseHeightDifference(measure, Tool.ToStandardValue(measure.Observation.Value), session))
                        isAllHeightComputed = false;
                }
            }
            if (isAllHeightComputed)
                session.IsAllHeightComputed = true;
        }

        /// <summary>
        /// For a coordinate-transformation session, each Height_Transformation measure gives its
        /// from-point's approximate height straight from the observation, unless that point already
        /// has a known height. The session is then marked complete, however many points received a
        /// height.
        /// </summary>
        private void AltimetryTransformationCoordinate(DatSession session)
        {
            if (!session.IsAllHeightComputed)
            {
                bool haveTransform = false;
                foreach (DatMeasure measure in session.Measures)
                {
                    if (measure.Type == DatTypeMeasure.Height_Transformation)
                    {
                        if (!measure.FromPoint.Coordinate.IsAltimetryKnown)
                            measure.FromPoint.Coordinate.HeightApproximation =
                                Tool.ToStandardValue(measure.Observation.Value);
                        haveTransform = true;
                    }
                }
                session.IsAllHeightComputed = true;
                // When at least one height transformation measure exists, the RotE, RotN and
                // DeltaH approximations of the session start at zero.
                if (haveTransform)
                {
                    session.ApproximateRotE = 0;
                    session.ApproximateRotN = 0;
                    session.ApproximateDeltaH = 0;
                }
            }
        }

        /// <summary>
        /// Digitiser transformation session: any Height_Transformation measure raises
        /// NotSupportedException, which is caught neither here nor in CalculateAltimetry; a session
        /// without one is marked complete.
        /// </summary>
        private void AltimetryDigiTransformationCoordinate(DatSession session)
        {
            if (!session.IsAllHeightComputed)
            {
                bool haveTransform = false;
                foreach (DatMeasure measure in session.Measures)
                {
                    if (measure.Type == DatTypeMeasure.Height_Transformation)
                    {
                        throw new NotSupportedException(Properties.Resources.ExceptionMsgDigitalisationInTheVerticalCompensationIsNotImplemented);
                    }
                }
                session.IsAllHeightComputed = true;
                if (haveTransform)
                {
                    session.ApproximateRotE = 0;
                    session.ApproximateRotN = 0;
                    session.ApproximateDeltaH = 0;
                }
            }
        }

        /// <summary>
        /// Coordinate session: Height measures give the approximate heights of their from-points
        /// directly, points with a known height are left as they are, and the session is marked
        /// complete.
        /// </summary>
        private void AltimetryMoveablePointCoordinate(DatSession session)
        {
            if (!session.IsAllHeightComputed)
            {
                foreach (DatMeasure measure in session.Measures)
                {
                    if (measure.Type == DatTypeMeasure.Height)
                    {
                        if (!measure.FromPoint.Coordinate.IsAltimetryKnown)
                            measure.FromPoint.Coordinate.HeightApproximation =
                                Tool.ToStandardValue(measure.Observation.Value);
                    }
                }
                session.IsAllHeightComputed = true;
            }
        }

        /// <summary>
        /// Returns the tangent used by the three-direction resection for point A, from the
        /// directions rA, rB, rC to known points A, B and C. The angles rB − rA and rC − rA are
        /// brought into the full circle by TrimRadianCircleAngle and enter only through their
        /// tangents, so two directions differing by 0 or π make a tangent zero and the result
        /// infinite or NaN. CalculateOrientatedResection calls it three times with the points
        /// rotated as (A,B,C), (C,A,B) and (B,C,A).
        /// </summary>
        private double calculateResectionTanPhiA(double rA, double eastA, double northA, double rB, double eastB,
                                                 double northB, double rC, double eastC, double northC)
        {
            double nAlpha = Tool.TrimRadianCircleAngle(rB - rA);
            double nBeta = Tool.TrimRadianCircleAngle(rC - rA);

            return ((eastA - eastB) / System.Math.Tan(nAlpha) - (eastA - eastC) / System.Math.Tan(nBeta) + (northB - northC))
                   / ((northA - northB) / System.Math.Tan(nAlpha) - (northA - northC) / System.Math.Tan(nBeta) -
                      (eastB - eastC));
        }

        /// <summary>
        /// Writes the six transformation parameters computed by a derived class into the session. A
        /// parameter flagged same-as-previous takes the previous session's value when the matching
        /// Previous* helper gives a number; otherwise the new value is stored. When Rot2 or ScaleN
        /// is not used it copies Rot1 or ScaleE, which is why Rot1 and ScaleE must be assigned
        /// first.
        /// </summary>
        protected void StoreCalculatedTransformationParameter(DatSession session, double deltaE, double deltaN, double rot1,
                                                             double rot2, double scaleE, double scaleN)
        {
            //Delta value
            if (session.IsDeltaESameAsPrevious && !double.IsNaN(PreviousDeltaE()))
                session.ApproximateDeltaE = PreviousDeltaE();
            else
                session.ApproximateDeltaE = deltaE;
            if (session.IsDeltaNSameAsPrevious && !double.IsNaN(PreviousDeltaN()))
                session.ApproximateDeltaN = PreviousDeltaN();
            else
                session.ApproximateDeltaN = deltaN;
            //Rot value
            if (session.IsRot1SameAsPrevious && !double.IsNaN(PreviousRot1()))
                session.ApproximateRot1 = PreviousRot1();
            else
                session.ApproximateRot1 = rot1;
            if (session.IsRot2SameAsPrevious && !double.IsNaN(PreviousRot2()))
                session.ApproximateRot2 = PreviousRot2();
            else if (!session.IsRot2Used)
                session.ApproximateRot2 = session.ApproximateRot1;
            else
                session.ApproximateRot2 = rot2;
            //scale value
            if (session.IsScaleESameAsPrevious && !double.IsNaN(PreviousScaleE()))
                session.ApproximateScaleE = PreviousScaleE();
            else
                session.ApproximateScaleE = scaleE;
            if (session.IsScaleNSameAsPrevious && !double.IsNaN(PreviousScaleN()))
                session.ApproximateScaleN = PreviousScaleN();
            else if (!session.IsScaleNUsed)
                session.ApproximateScaleN = session.ApproximateScaleE;
            else
                session.ApproximateScaleN = scaleN;
        }
        #endregion

        #region protected methods
        /// <summary>
        /// The case is chosen by the derived class. NoDirection stores positive infinity as the
        /// orientation, and any case not listed leaves ApproximateOrientation as it was.
        /// </summary>
        protected void CalculateOrientation(DatSession session)
        {
            switch (GetOrientationCase(session))
            {
                case OrientationType.DirectionKnownPoint:
                    {
                        CalculateOrientationBetweenKnownPoints(session);
                        break;
                    }
                case OrientationType.NoDirection:
                    {
                        session.ApproximateOrientation = double.PositiveInfinity;
                        break;
                    }
                case OrientationType.FreeStation:
                    {
                        CalculateOrientationFreeStation(session);
                        break;
                    }
                default:
                    {
                        break;
                    }
            }
        }

        /// <summary>
        /// Finds a free-station position from measures that carry both a direction and a distance
        /// to a known point. Pairs are tried in this order: consecutive qualifying measures whose
        /// targets differ, then, with more than two qualifying measures, every pair at least two
        /// apart; for four measures to distinct targets that is (0,1), (1,2), (2,3), (0,2), (0,3),
        /// (1,3). CalculateIntersectionCircle returns true for an acceptable pair, so
        /// badIntersection being true here means success: the search stops and that pair's result
        /// is returned. If no pair is accepted, the candidate with the smallest orientation
        /// difference is used.
        /// </summary>
        protected void CalculateOrientatedIntersection(DatSession session, out double eastCoordinate,
                                                       out double northCoordinate, out double omega)
        {
            // Local Variable
            double nEast = double.NaN;
            double nNorth = double.NaN;
            double nOmega = double.NaN;
            double nOrientationDifference = double.NaN;
            bool badIntersection = false;
            // Parallel candidate lists, one entry per rejected pair, so index i in each list
            // refers to the same pair.
            List<double> nEasts = new List<double>();
            List<double> nNorths = new List<double>();
            List<double> nOmegas = new List<double>();
            List<double> nOrientationDifferences = new List<double>();
            List<SessionMeasure> sessionMeasures = session.SessionMeasures;
            List<SessionMeasure> orientationSessionMeasures = new List<SessionMeasure>();
            for (int i = 0; i < sessionMeasures.Count; i++)
            {
                SessionMeasure sessionMeasure = sessionMeasures[i];
                if (sessionMeasure.ToPoint.Coordinate.IsKnown && sessionMeasure.IsDirection
                    && sessionMeasure.IsDistance)
                {
                    orientationSessionMeasures.Add(sessionMeasure);
                    // Only the last two measures added are paired, and only when they aim at
                    // different points, because two distances to the same target give circles with
                    // the same centre.
                    if (orientationSessionMeasures.Count >= 2 &&
                        (orientationSessionMeasures[orientationSessionMeasures.Count - 2].ToPoint.Coordinate.ID !=
                         orientationSessionMeasures[orientationSessionMeasures.Count - 1].ToPoint.Coordinate.ID))
                    {
                        badIntersection = CalculateIntersectionCircle(
                            orientationSessionMeasures[orientationSessionMeasures.Count - 2],
                            orientationSessionMeasures[orientationSessionMeasures.Count - 1],
                            out nEast, out nNorth, out nOmega, out nOrientationDifference);
                        if (badIntersection)
                            break;
                        nEasts.Add(nEast);
                        nNorths.Add(nNorth);
                        nOmegas.Add(nOmega);
                        nOrientationDifferences.Add(nOrientationDifference);
                    }
                }
            }
            // last computed point is compareable to first computed point (and inverse)
            if (!badIntersection && orientationSessionMeasures.Count > 2)
            {
                // The second pass adds the non-adjacent pairs; j starts at i + 2 because adjacent
                // pairs were already tried in the first loop.
                for (int i = 0; i < orientationSessionMeasures.Count; i++)
                {
                    SessionMeasure sessionMeasureStart = orientationSessionMeasures[i];
                    for (int j = i + 2; j < orientationSessionMeasures.Count; j++)
                    {
                        SessionMeasure sessionMeasureEnd = orientationSessionMeasures[j];
                        badIntersection = CalculateIntersectionCircle(
                            sessionMeasureStart,
                            sessionMeasureEnd,
                            out nEast, out nNorth, out nOmega, out nOrientationDifference);
                        if (badIntersection)
                            break;
                        nEasts.Add(nEast);
                        nNorths.Add(nNorth);
                        nOmegas.Add(nOmega);
                        nOrientationDifferences.Add(nOrientationDifference);

                    }
                    if (badIntersection)
                        break;
                }
            }
            // No accepted pair and no candidate at all means no usable pair of qualifying measures
            // was found, which is raised as an unexpected exception.
            if (!badIntersection && nEasts.Count == 0)
                throw new Autodesk.Map.IM.Modules.Survey.PointCalculation.Exceptions.UnexpectedException(Properties.Resources.UnExpectedBilaterationCalculationFreeStationMinimumTwoMeasures);
            if (badIntersection)
            {
                // On success the out values are those of the last call, which is the accepted
                // pair.
                eastCoordinate = nEast;
                northCoordinate = nNorth;
                omega = nOmega;
            }
            else
            {
                //take the best fitting position
                int bestResult = 0;
                // Only a strictly smaller difference replaces bestResult, so ties keep the earlier
                // candidate.
                for (int i = 1; i < nOrientationDifferences.Count; i++)
                {
                    if (nOrientationDifferences[i] < nOrientationDifferences[bestResult])
                    {
                        bestResult = i;
                    }
                }
                eastCoordinate = nEasts[bestResult];
                northCoordinate = nNorths[bestResult];
                omega = nOmegas[bestResult];
            }
        }

        /// <summary>
        /// Intersects two circles centred on the known targets, with the measured distances as
        /// radii, to place the station. The law of cosines gives the angle alpha at the first
        /// target between the base line and the line to the station; for a base of 100 and radii 60
        /// and 80, cos alpha = (10000 + 3600 − 6400) / (2 × 100 × 60) = 0.6, so alpha ≈ 0.927 rad.
        /// The sign of the turn from the first to the second observed direction picks one of the
        /// two intersection points. Returns true when the circles meet and both targets imply
        /// orientations within 0.008 rad of each other.
        /// </summary>
        private bool CalculateIntersectionCircle(SessionMeasure sessionMeasure1, SessionMeasure sessionMeasure2,
                                                 out double eastCoordinate, out double northCoordinate,
                                                 out double omega, out double orientationDifference)
        {
            //arg check
            if (sessionMeasure1 == null)
                throw new ArgumentNullException("sessionMeasure1");
            if (sessionMeasure2 == null)
                throw new ArgumentNullException("sessionMeasure2");

            //angle and distance
            //init from measure 1
            double distance1 = sessionMeasure1.Distance;
            double direction1 = sessionMeasure1.Direction;
            DatCoordinate coordinate1 = sessionMeasure1.ToPoint.Coordinate;
            //init from measure 2
            double distance2 = sessionMeasure2.Distance;
            double direction2 = sessionMeasure2.Direction;
            DatCoordinate coordinate2 = sessionMeasure2.ToPoint.Coordinate;
            //bearing
            bool badIntersection = false;
            double distance, alpha, angle;

            double bearing = Tool.CalculateBearing(coordinate1[DatCoordinate.Axis.East],
                                                       coordinate1[DatCoordinate.Axis.North],
                                                       coordinate2[DatCoordinate.Axis.East],
                                                       coordinate2[DatCoordinate.Axis.North]);
            //second point   
            distance = Tool.CalculateHorizontalDistance(coordinate1[DatCoordinate.Axis.East],
                                                            coordinate1[DatCoordinate.Axis.North],
                                                            coordinate2[DatCoordinate.Axis.East],
                                                            coordinate2[DatCoordinate.Axis.North]);
            // Circles that do not meet are forced to touch by shrinking the base to just under the
            // sum of the radii; the Acos argument then lies just below 1, the station falls near
            // the base line, and the pair is still marked bad.
            if (distance > distance1 + distance2)
            {
                distance = distance1 + distance2 - 0.0000001;
                badIntersection = true;
            }
            alpha = System.Math.Acos((distance * distance + distance1 * distance1 - distance2 * distance2)
                                     / (2 * distance * distance1));
            double deltaDirection = Tool.TrimRadianCircleAngle(direction2 - direction1);
            // The two sides of the base line correspond to subtracting or adding alpha, and the
            // turn between the two observed directions, taken in the full circle, decides which
            // one is used.
            if (deltaDirection > System.Math.PI)
                angle = bearing - alpha;
            else
                angle = bearing + alpha;
            //coord
            eastCoordinate = coordinate1[DatCoordinate.Axis.East] + distance1 * System.Math.Sin(angle);
            // East uses the sine and north the cosine of the angle, so angles are handled as
            // bearings counted clockwise from north.
            northCoordinate = coordinate1[DatCoordinate.Axis.North] + distance1 * System.Math.Cos(angle);

            //orientation based on the measure and coordinates
            double newBearing = Tool.CalculateBearing(eastCoordinate, northCoordinate,
                                                          coordinate1[DatCoordinate.Axis.East],
                                                          coordinate1[DatCoordinate.Axis.North]);
            // The orientation is the bearing from the computed station to the first target minus
            // the direction observed to it.
            omega = Tool.TrimRadianCircleAngle(newBearing - direction1);
            double fitBearing = Tool.CalculateBearing(eastCoordinate, northCoordinate,
                                                          coordinate2[DatCoordinate.Axis.East],
                                                          coordinate2[DatCoordinate.Axis.North]);
            double fitOmega = Tool.TrimRadianCircleAngle(fitBearing - direction2);

            // The second target gives its own orientation, and for an exact station both would
            // agree; a gap above 0.008 rad (about 0.46°) rejects the pair even when the circles
            // met.
            orientationDifference = Tool.DifferenceAbsRadianAngles(fitOmega, omega);

            if (orientationDifference > 0.008)
                badIntersection = true;
            //normal calculation
            return !badIntersection;
        }

        /// <summary>
        /// Three-point resection from directions only. It takes the first three direction measures
        /// to known points whose raw directions differ pairwise by at least criterion = (90/180) ·
        /// π / 100 = π/200 ≈ 0.0157 rad. A candidate that is too close hits continue without
        /// raising count, so the next measure tries the same slot. With fewer than three accepted
        /// points all outputs stay NaN. Otherwise the station comes from the tangent formula
        /// anchored on the point with the smallest absolute tangent, and omega is the bearing from
        /// the station to that point minus its direction.
        /// </summary>
        protected void CalculateOrientatedResection(DatSession session, out double eastCoordinate, out double northCoordinate,
                                                    out double omega)
        {
            //init
            eastCoordinate = double.NaN;
            northCoordinate = double.NaN;
            omega = double.NaN;
            int count = 0;
            double rA = 0;
            double rB = 0;
            double rC = 0;
            double eastA = 0;
            double northA = 0;
            double eastB = 0;
            double northB = 0;
            double eastC = 0;
            double northC = 0;
            double criterion = 90.0 / 180 * System.Math.PI / 100;
            //get the poinst and directions
            foreach (SessionMeasure measure in session.SessionMeasures)
            {
                if (measure.ToPoint.Coordinate.IsKnown && measure.IsDirection)
                {
                    if (count == 0)
                    {
                        rA = measure.Direction;
                        eastA = measure.ToPoint.Coordinate[DatCoordinate.Axis.East];
                        northA = measure.ToPoint.Coordinate[DatCoordinate.Axis.North];
                    }
                    else if (count == 1)
                    {
                        rB = measure.Direction;
                        if (System.Math.Abs(rA - rB) < criterion)
                            continue;
                        eastB = measure.ToPoint.Coordinate[DatCoordinate.Axis.East];
                        northB = measure.ToPoint.Coordinate[DatCoordinate.Axis.North];
                    }
                    else if (count == 2)
                    {
                        rC = measure.Direction;
                        if (System.Math.Abs(rB - rC) < criterion || System.Math.Abs(rA - rC) < criterion)
                            continue;
                        eastC = measure.ToPoint.Coordinate[DatCoordinate.Axis.East];
                        northC = measure.ToPoint.Coordinate[DatCoordinate.Axis.North];
                        count = count + 1;
                        break;
                    }
                    count = count + 1;
                }

            }
            // The loop breaks on the third accepted point after increasing count, so count == 3
            // means three points were taken.
            if (count != 3)
                return;
            // The three calls rotate the roles of the points, and each branch below lists the
            // points in the same order as the call whose tangent it picks, so alpha always belongs
            // to H, the anchor point.
            double tanPhiA = calculateResectionTanPhiA(rA, eastA, northA, rB, eastB, northB, rC, eastC, northC);
            double tanPhiB = calculateResectionTanPhiA(rC, eastC, northC, rA, eastA, northA, rB, eastB, northB);
            double tanPhiC = calculateResectionTanPhiA(rB, eastB, northB, rC, eastC, northC, rA, eastA, northA);
            double r1, eastH, northH;
            double r2, eastI, northI;
            double r3;
            double alpha;
            //first point is witch has the lowest cutting angle
            if (System.Math.Abs(tanPhiA) <= System.Math.Abs(tanPhiB) && System.Math.Abs(tanPhiA) <= System.Math.Abs(tanPhiC))
            {
                // With equal absolute tangents the earlier test wins because of <=, so A is
                // preferred over B and B over C.
                r1 = rA;
                eastH = eastA;
                northH = northA;
                r2 = rB;
                eastI = eastB;
                northI = northB;
                r3 = rC;
                alpha = tanPhiA;
            }
                //second point is witch has the lowest cutting angle
            else if (System.Math.Abs(tanPhiB) <= System.Math.Abs(tanPhiA) && System.Math.Abs(tanPhiB) <= System.Math.Abs(tanPhiC))
            {
                r1 = rC;
                eastH = eastC;
                northH = northC;
                r2 = rA;
                eastI = eastA;
                northI = northA;
                r3 = rB;
                alpha = tanPhiB;
            }
                //third point is witch has the lowest cutting angle
            else
            {
                r1 = rB;
                eastH = eastB;
                northH = northB;
                r2 = rC;
                eastI = eastC;
                northI = northC;
                r3 = rA;
                alpha = tanPhiC;
            }
            // phi is the angle from the anchor's direction to the second point's direction; the
            // north formula uses its cotangent and divides by 1 + alpha², which cannot be zero for
            // a finite alpha.
            double phi = Tool.TrimRadianCircleAngle(r2 - r1);
            double beta = Tool.TrimRadianCircleAngle(r3 - r1);
            northCoordinate = northH + ((eastH - eastI) * (1 / System.Math.Tan(phi) - alpha)
                                        - (northH - northI) * (1 + alpha / System.Math.Tan(phi))) / (1 + alpha * alpha);
            // East follows from north along the anchor line, with alpha as the change of east per
            // unit of north.
            eastCoordinate = eastH + (northCoordinate - northH) * alpha;

            // A NaN coordinate, for example from a zero tangent, leaves omega at NaN.
            if (double.IsNaN(northCoordinate) || double.IsNaN(eastCoordinate))
                return;
            double deg = Tool.CalculateBearing(eastCoordinate, northCoordinate, eastH, northH);
            omega = Tool.TrimRadianCircleAngle(deg - r1);
        }

        /// <summary>
        /// Coordinate session: easting and northing measures give the approximate positions of
        /// their from-points directly; a point that is already known keeps its coordinates, and the
        /// session is marked complete after all measures are seen.
        /// </summary>
        protected void PlanimetryMoveablePointCoordinate(DatSession session)
        {
            if (!session.IsAllPositionComputed)
            {
                foreach (DatMeasure measure in session.Measures)
                {
                    //if it's easting measure
                    if (measure.Type == DatTypeMeasure.Easting_Coordinate)
                    {
                        //Approximate only when the point is unknow
                        if (!measure.FromPoint.Coordinate.IsKnown)
                        {
                            measure.FromPoint.Coordinate.EastingApproximation =
                                Tool.ToStandardValue(measure.Observation.Value);
                        }
                    }
                        //if it's northing measure
                    else if (measure.Type == DatTypeMeasure.Northing_Coordinate)
                    {
                        //Approximate only when the point is unknow
                        if (!measure.FromPoint.Coordinate.IsKnown)
                        {
                            measure.FromPoint.Coordinate.NorthingApproximation =
                                Tool.ToStandardValue(measure.Observation.Value);
                        }
                    }
                }
                session.IsAllPositionComputed = true;
            }
        }

        /// <summary>
        /// Each common point gives two equations, east and north, so a session can be computed when
        /// twice their number reaches the count of parameters flagged New. A Helmert set with four
        /// new parameters needs two common points (2 × 2 = 4); one point gives 2 &lt; 4 and returns
        /// false. With no new parameters the method returns true even without common points.
        /// </summary>
        protected bool CanTransformationSessionBeComputed(DatSession session)
        {
            //number of commom points
            int nCommonPoint = GetTransCommonPointsNumber(session);
            if ((nCommonPoint * 2) >= GetUnknownParameterNumber(session))
                return true;
            return false;
        }

        /// <summary>
        /// A session whose transformation is already calculated is skipped. The derived class names
        /// the case; an unknown case, or an ApproximationException from a case method, becomes an
        /// error message attached to the session instead of propagating. Other exception types pass
        /// through.
        /// </summary>
        protected void CalculateTransformation(DatSession session)
        {
            //init
            try
            {
                if (!session.IsTransformationCalculated)
                {
                    switch (GetTransformationCase(session))
                    {
                        case TransformationType.NoTransformation:
                            {
                                CalculateTransformationCaseZero(session);
                                break;
                            }
                        case TransformationType.Translation:
                            {
                                CalculateTransformationCaseOne(session);
                                break;
                            }
                        case TransformationType.Helmert:
                            {
                                CalculateTransformationCaseTwo(session);
                                break;
                            }
                        case TransformationType.Affin:
                            {
                                CalculateTransformationCaseThree(session);
                                break;
                            }
                        default:
                            {
                                ApproximationException ee = new ApproximationException(Properties.Resources.Ex_Approximation_wrong_transformation_parameters);
                                throw ee;
                            }
                    }
                }
            }
            catch (ApproximationException e)
            {
                CalculationMessage msg = new CalculationMessage(MessageLevel.Error, e.Message);
                msg.InsertElements(session.ID, ElementType.Session);
                project.InsertMessage(msg);
            }
        }

        /// <summary>
        /// Counts the parameters whose usage is SessionTransCalcPara.New, giving a value from 0 to
        /// 6; other usage values are not counted.
        /// </summary>
        protected int GetUnknownParameterNumber(DatSession session)
        {
            int unknow = 0;
            if (session.UseDeltaE == SessionTransCalcPara.New)
                unknow++;
            if (session.UseDeltaN == SessionTransCalcPara.New)
                unknow++;
            if (session.UseRot1 == SessionTransCalcPara.New)
                unknow++;
            if (session.UseRot2 == SessionTransCalcPara.New)
                unknow++;
            if (session.UseScaleE == SessionTransCalcPara.New)
                unknow++;
            if (session.UseScaleN == SessionTransCalcPara.New)
                unknow++;
            return unknow;
        }

        /// <summary>
        /// With no parameters to estimate, the session gets identity or previous-session values and
        /// the measured coordinates are transformed with them; an ApproximationException is
        /// reported on the session as in CalculateTransformation.
        /// </summary>
        protected void CalculateTransformationCaseZero(DatSession session)
        {
            try
            {
                StoreStdTransformationParameter(session);
                CalculateTransformationCoordinate(session);
            }
            catch (ApproximationException e)
            {
                CalculationMessage msg = new CalculationMessage(MessageLevel.Error, e.Message);
                msg.InsertElements(session.ID, ElementType.Session);
                project.InsertMessage(msg);
            }
        }

        /// <summary>
        /// Applies the session's transformation inversely to every unknown point. The model is
        /// measured = A · X + (deltaE, deltaN) with A = [[sE·cos r1, sN·sin r2], [−sE·sin r1,
        /// sN·cos r2]], so X = A⁻¹ · (measured − delta), and A is inverted once before the loop.
        /// Its determinant is sE · sN · cos(r1 − r2), which is zero when a scale is 0 or the
        /// rotations differ by π/2. With identity values (scales 1, rotations 0, shifts 0) A is the
        /// identity and each approximation equals the measured coordinate.
        /// </summary>
        protected void CalculateTransformationCoordinate(DatSession session)
        {
            //Parameter
            //Transformation matrix
            double nA = 0, nB = 0, nC = 0, nD = 0, nE = 0, nF = 0;
            //Matrices
            //Matrix of transformation
            Matrices.Matrix matA = Matrices.Matrix.CreateMatrix(Matrices.MatrixType.Local, 2, 2);
            //Matrix of measurement
            Matrices.Matrix matM = Matrices.Matrix.CreateMatrix(Matrices.MatrixType.Local, 2, 1);
            //Matrix of transformation (inverse)
            Matrices.Matrix matAI = Matrices.Matrix.CreateMatrix(Matrices.MatrixType.Local, 2, 2);
            //Matrix of coordinates
            Matrices.Matrix matC = Matrices.Matrix.CreateMatrix(Matrices.MatrixType.Local, 2, 1);
            //approximate coordinates
            //prepare transformation matrix
            nA = session.ApproximateScaleE * System.Math.Cos(session.ApproximateRot1);
            nB = session.ApproximateScaleN * System.Math.Sin(session.ApproximateRot2);
            nC = session.ApproximateDeltaE;
            nD = session.ApproximateScaleE * System.Math.Sin(session.ApproximateRot1);
            nE = session.ApproximateScaleN * System.Math.Cos(session.ApproximateRot2);
            nF = session.ApproximateDeltaN;
            //adapt matrix
            matA.set_Data(0, 0, nA);
            matA.set_Data(0, 1, nB);
            matA.set_Data(1, 0, -nD);
            matA.set_Data(1, 1, nE);
            matAI = matA.Invert();
            List<SessionMeasure> sessionMeasures = session.SessionMeasures;
            // Known points are left alone; each unknown from-point gets its approximation from its
            // own measured easting and northing.
            foreach (SessionMeasure sessionMeasure in sessionMeasures)
            {
                //if the point isn't known
                if (!sessionMeasure.FromPoint.Coordinate.IsKnown)
                {
                    //adapt matrix
                    double nEasting = sessionMeasure.EastingMeasure;
                    matM.set_Data(0, 0, nEasting - nC);
                    double nNorthing = sessionMeasure.NorthingMeasure;
                    matM.set_Data(1, 0, nNorthing - nF);
                    //(adapt invert) x (moevable point) = (absolute)
                    matC = matAI * matM;
                    //get east
                    double east = matC.get_Data(0, 0);
                    //get northing
                    double north = matC.get_Data(1, 0);
                    //store it
                    DatCoordinate coordinate = sessionMeasure.FromPoint.Coordinate;
                    coordinate.EastingApproximation = east;
                    coordinate.NorthingApproximation = north;
                }
            }
        }

        /// <summary>
        /// Save the approximated transformation parameters into session
        /// </summary>
        /// <param name="session"></param>
        protected void StoreStdTransformationParameter(DatSession session)
        {
            //delta value
            if (session.IsDeltaESameAsPrevious && !double.IsNaN(PreviousDeltaE()))
                session.ApproximateDeltaE = PreviousDeltaE();
            else
                session.ApproximateDeltaE = 0;
            // Same pattern as StoreCalculatedTransformationParameter, but a parameter not taken
            // from the previous session starts at its identity value: shifts 0, rotations 0,
            // scales 1, and Rot2 and ScaleN still copy Rot1 and ScaleE when they are not used.
            if (session.IsDeltaNSameAsPrevious && !double.IsNaN(PreviousDeltaN()))
                session.ApproximateDeltaN = PreviousDeltaN();
            else
                session.ApproximateDeltaN = 0;
            //rot value
            if (session.IsRot1SameAsPrevious && !double.IsNaN(PreviousRot1()))
                session.ApproximateRot1 = PreviousRot1();
            else
                session.ApproximateRot1 = 0;
            if (session.IsRot2SameAsPrevious && !double.IsNaN(PreviousRot2()))
                session.ApproximateRot2 = PreviousRot2();
            else if (!session.IsRot2Used)
                session.ApproximateRot2 = session.ApproximateRot1;
            else
                session.ApproximateRot2 = 0;
            //scale value
            if (session.IsScaleESameAsPrevious && !double.IsNaN(PreviousScaleE()))
                session.ApproximateScaleE = PreviousScaleE();
            else
                session.ApproximateScaleE = 1;
            if (session.IsScaleNSameAsPrevious && !double.IsNaN(PreviousScaleN()))
                session.ApproximateScaleN = PreviousScaleN();
            else if (!session.IsScaleNUsed)
                session.ApproximateScaleN = session.ApproximateScaleE;
            else
                session.ApproximateScaleN = 1;
        }

        /// <summary>
        /// Calculate the aproximate coordinate by the centre of gravity
        /// </summary>
        /// <param name="session"></param>
        /// <param name="ecg">the center of gravity measurements east</param>
        /// <param name="ncg">the center of gravity measurements north</param>
        /// <param name="Ecg">the center of gravity reference east</param>
        /// <param name="Ncg">the center of gravity reference north</param>
        protected void CalculateApproximateCoordinateByCentreGravity(DatSession session, double ecg, double ncg, double Ecg, double Ncg)
        {
            // The inversion is chosen from which parameters were actually calculated, not from the
            // session's requested case. Coordinates are reduced to centroids under the model east
            // − ecg = a·X + b·Y + c and north − ncg = d·X + e·Y + f, with X = E − Ecg and Y = N −
            // Ncg. d carries the minus sign that CalculateTransformationCoordinate puts into its
            // matrix, so both methods use the same coefficients.
            TransformationType transf = GetCalculatedParameterTransformationCase(session);
            //local variable
            double east, north, E, N;
            double a = session.ApproximateScaleE * System.Math.Cos(session.ApproximateRot1);
            double b = session.ApproximateScaleN * System.Math.Sin(session.ApproximateRot2);
            double c = session.ApproximateDeltaE;
            double d = -session.ApproximateScaleE * System.Math.Sin(session.ApproximateRot1);
            double e = session.ApproximateScaleN * System.Math.Cos(session.ApproximateRot2);
            double f = session.ApproximateDeltaN;
            //all measures
            List<SessionMeasure> sessionMeasures = session.SessionMeasures;
            foreach (SessionMeasure sessionMeasure in sessionMeasures)
            {
                //if not an known point
                if (!sessionMeasure.FromPoint.Coordinate.IsKnown)
                {
                    //switch
                    switch (transf)
                    {
                        case TransformationType.NoTransformation:
                            {
                                //set the easting and northing
                                east = sessionMeasure.EastingMeasure;
                                north = sessionMeasure.NorthingMeasure;
                                //same
                                E = east;
                                N = north;
                                //assign the xApp and yApp
                                sessionMeasure.FromPoint.Coordinate.EastingApproximation = E;
                                sessionMeasure.FromPoint.Coordinate.NorthingApproximation = N;
                                break;
                            }
                        // Translation only moves the centroid: a measured east of 510 with ecg =
                        // 500 and Ecg = 2000 becomes 2010, and north is treated the same way.
                        case TransformationType.Translation:
                            {
                                //set the easting and northing
                                east = sessionMeasure.EastingMeasure;
                                north = sessionMeasure.NorthingMeasure;
                                //transform
                                E = east - ecg + Ecg;
                                N = north - ncg + Ncg;
                                //assign the xApp and yApp
                                sessionMeasure.FromPoint.Coordinate.EastingApproximation = E;
                                sessionMeasure.FromPoint.Coordinate.NorthingApproximation = N;
                                break;
                            }
                        // Helmert takes d = −b and e = a (one scale, one rotation). Solving the
                        // two equations gives X = (a·(east − ecg) − b·(north − ncg) + b·f − a·c) /
                        // (a² + b²), written below with both signs flipped; N then comes from the
                        // north equation, which divides by a.
                        case TransformationType.Helmert:
                            {
                                //set the easting and northing
                                east = sessionMeasure.EastingMeasure;
                                north = sessionMeasure.NorthingMeasure;
                                //transform
                                E = (b * (north - ncg) - b * f - a * (east - ecg) + a * c) / (-(a * a + b * b)) + Ecg;
                                N = (north - ncg + b * (E - Ecg) - f) / a + Ncg;
                                //assign the xApp and yApp
                                sessionMeasure.FromPoint.Coordinate.EastingApproximation = E;
                                sessionMeasure.FromPoint.Coordinate.NorthingApproximation = N;
                                break;
                            }
                        // Affine solves the general 2 × 2 system by Cramer's rule with the
                        // determinant a·e − d·b; N then comes from the north equation, which
                        // divides by e.
                        case TransformationType.Affin:
                            {
                                //set the easting and northing
                                east = sessionMeasure.EastingMeasure;
                                north = sessionMeasure.NorthingMeasure;
                                //transform
                                E = (e * (east - ecg) - b * (north - ncg) - c * e + f * b) / (a * e - d * b) + Ecg;
                                N = (north - ncg - d * (E - Ecg) - f) / e + Ncg;
                                //assign the xApp and yApp
                                sessionMeasure.FromPoint.Coordinate.EastingApproximation = E;
                                sessionMeasure.FromPoint.Coordinate.NorthingApproximation = N;
                                break;
                            }
                    }
                }
            }
            // The flag is set even when the session contains no unknown point.
            session.IsAllPositionComputed = true;
        }

        /// <summary>
        /// Every Previous* helper follows this pattern: NaN means there is no previous session in
        /// the current pass or its transformation is not calculated, and callers test for NaN
        /// before using the value.
        /// </summary>
        protected double PreviousDeltaE()
        {
            if (previousSession != null && previousSession.IsTransformationCalculated)
                return previousSession.ApproximateDeltaE;
            return double.NaN;
        }

        protected double PreviousDeltaN()
        {
            if (previousSession != null && previousSession.IsTransformationCalculated)
                return previousSession.ApproximateDeltaN;
            return double.NaN;
        }

        protected double PreviousRot1()
        {
            if (previousSession != null && previousSession.IsTransformationCalculated)
                return previousSession.ApproximateRot1;
            return double.NaN;
        }

        protected double PreviousRot2()
        {
            if (previousSession != null && previousSession.IsTransformationCalculated)
                return previousSession.ApproximateRot2;
            return double.NaN;
        }

        protected double PreviousScaleE()
        {
            if (previousSession != null && previousSession.IsTransformationCalculated)
                return previousSession.ApproximateScaleE;
            return double.NaN;
        }

        protected double PreviousScaleN()
        {
            if (previousSession != null && previousSession.IsTransformationCalculated)
                return previousSession.ApproximateScaleN;
            return double.NaN;
        }

        /// <summary>
        /// RotE, RotN and DeltaH are the parameters that the altimetry transformation step sets to
        /// zero; these getters follow the same NaN rule as the others.
        /// </summary>
        protected double previousRotE()
        {
            if (previousSession != null && previousSession.IsTransformationCalculated)
                return previousSession.ApproximateRotE;
            return double.NaN;
        }

        protected double PreviousRotN()
        {
            if (previousSession != null && previousSession.IsTransformationCalculated)
                return previousSession.ApproximateRotN;
            return double.NaN;
        }

        protected double PreviousDeltaH()
        {
            if (previousSession != null && previousSession.IsTransformationCalculated)
                return previousSession.ApproximateDeltaH;
            return double.NaN;
        }

        /// <summary>
        /// Classifies a session by which parameters were calculated. Translation needs both shifts
        /// calculated once either shift is used; Helmert needs Rot1 and ScaleE calculated once any
        /// rotation or scale is used; affine needs all four rotation and scale parameters both used
        /// and calculated. Affine takes precedence over Helmert and Helmert over translation, so a
        /// Helmert session whose shifts were also calculated reports Helmert. When nothing is
        /// satisfied the result is NoTransformation.
        /// </summary>
        protected TransformationType GetCalculatedParameterTransformationCase(DatSession session)
        {
            bool isTranslation = false;
            bool isHelmert = false;
            bool isAffine = false;

            if (session.IsDeltaEUsed || session.IsDeltaNUsed)
            {
                if (session.IsDeltaECalculated && session.IsDeltaNCalculated)
                    isTranslation = true;
            }
            if (session.IsRot1Used || session.IsRot2Used || session.IsScaleEUsed || session.IsScaleNUsed)
            {
                if (session.IsRot1Calculated && session.IsScaleECalculated)
                    isHelmert = true;
            }
            if (session.IsRot1Used && session.IsRot2Used && session.IsScaleEUsed
                && session.IsScaleNUsed && session.IsRot1Calculated
                && session.IsRot2Calculated && session.IsScaleECalculated
                && session.IsScaleNCalculated)
                isAffine = true;
            if (!isTranslation && !isHelmert && !isAffine)
                return TransformationType.NoTransformation;
            if (isAffine)
                return TransformationType.Affin;
            if (isHelmert)
                return TransformationType.Helmert;
            if (isTranslation)
                return TransformationType.Translation;
            return TransformationType.UnKnown;
        }

        /// <summary>
        /// Reports outliers in an oriented session. Tool.MaxMaverickAngles returns positions within
        /// the inputs, and they are used as indexes into orientationSessionMeasures, so both must
        /// be in the same order. Distances are flagged separately when the measured distance
        /// differs from the coordinate distance by more than 0.5. Flagged entries are matched back
        /// to session measures, and up to three warnings are added to calculationMessages: one for
        /// angles, one for distances, and one for positions flagged for both.
        /// </summary>
        protected void MaverickMeasureOfOrientationMessages(double mean, double std, double threshold, ICollection<double> inputs, List<SessionMeasure> orientationSessionMeasures, DatSession session)
        {
            IList<int> maximumMaverickAngles = Tool.MaxMaverickAngles(mean, std, threshold, inputs);
            List<MaverickMeasureMetaData> maverickAngles = new List<MaverickMeasureMetaData>(maximumMaverickAngles.Count);
            for (int i = 0; i < maximumMaverickAngles.Count; i++)
            {
                MaverickMeasureMetaData metaData = new MaverickMeasureMetaData(maximumMaverickAngles[i]);
                metaData.SessionMeasure = orientationSessionMeasures[metaData.Position];
                maverickAngles.Add(metaData);
            }
            List<int> positions = new List<int>();
            List<MaverickMeasureMetaData> maverickDistances = new List<MaverickMeasureMetaData>();
            int position = 0;
            // position counts every orientation measure, not only distances, so distance positions
            // use the same index space as angle positions.
            foreach (SessionMeasure measure in orientationSessionMeasures)
            {
                if (measure.IsDistance && measure.ToPoint.Coordinate.IsKnown && measure.FromPoint.Coordinate.IsKnown)
                {
                    double horizontalDistance = Tool.CalculateHorizontalDistance(
                        measure.FromPoint.Coordinate[DatCoordinate.Axis.East],
                          measure.FromPoint.Coordinate[DatCoordinate.Axis.North],
                        measure.ToPoint.Coordinate[DatCoordinate.Axis.East],
                          measure.ToPoint.Coordinate[DatCoordinate.Axis.North]);
                    if (!double.IsNaN(horizontalDistance) && System.Math.Abs(measure.Distance - horizontalDistance) > 0.5)
                    {
                        positions.Add(position);
                        MaverickMeasureMetaData data = new MaverickMeasureMetaData(position);
                        data.SessionMeasure = measure;
                        maverickDistances.Add(data);
                    }
                }
                position++;
            }
            // A session measure matches by from and to IDs, type Direction_Angle, and exact
            // equality of its standardized observation with the session direction; if several
            // measures match one entry, the last one in session order is kept.
            if (maverickAngles.Count > 0)
            {
                //directions of the orientation
                //search all direction measures on the orientation
                foreach (DatMeasure measure in session.Measures)
                {
                    foreach (MaverickMeasureMetaData data in maverickAngles)
                    {
                        if (measure.ToPoint.Coordinate.ID == data.ToPointID
                            && measure.FromPoint.Coordinate.ID == data.FromPointID
                            && measure.Type == DatTypeMeasure.Direction_Angle
                            && Tool.ToStandardValue(measure.Observation.Value) == data.SessionMeasure.Direction)
                        {
                            data.Measure = measure;
                            break;
                        }
                    }
                }
            }
            // Distances match on both endpoints, IsDistance, and exact equality of
            // ReducedObservation with the session measure's Distance; entries without a match keep
            // Measure null and are left out of the message element lists.
            if (maverickDistances.Count > 0)
            {
                foreach (DatMeasure measure in session.Measures)
                {
                    foreach (MaverickMeasureMetaData data in maverickDistances)
                    {
                        if (measure.ToPoint.Coordinate.ID == data.ToPointID
                            && measure.FromPoint.Coordinate.ID == data.FromPointID
                            && measure.IsDistance
                            && measure.ReducedObservation == data.SessionMeasure.Distance)
                        {
                            data.Measure = measure;
                            break;
                        }
                    }
                }
            }
            if (maverickAngles.Count == 0 && maverickDistances.Count == 0)
                return;
            //make hashset (fast searching w/ overhead in set calculation)
            HashSet<int> distancePositionSet = new HashSet<int>(maverickDistances.Count);
            // A set of distance positions lets each flagged angle be checked for a flagged
            // distance at the same position.
            foreach (MaverickMeasureMetaData data in maverickDistances)
            {
                distancePositionSet.Add(data.Position);
            }
            // isAlso is true when no angle is flagged, or when at least one flagged angle has no
            // flagged distance at its position. Angles at {1, 3} with distances at {3} give
            // alsoMaverick {3} and all three warnings; angles at {3} with distances at {3, 5} give
            // only the combined warning, so distance 5 is not reported.
            bool isAlso = maverickAngles.Count == 0;
            List<MaverickMeasureMetaData> alsoMaverick = new List<MaverickMeasureMetaData>();
            foreach (MaverickMeasureMetaData data in maverickAngles)
            {
                if (distancePositionSet.Contains(data.Position))
                {
                    alsoMaverick.Add(data);
                }
                else
                {
                    isAlso = true;
                }
            }
            //add messages
            if (isAlso && maverickAngles.Count > 0)
            {
                // Lists every flagged angle, including those also named in the combined warning;
                // the session is attached even when no measure was matched.
                CalculationMessage msg = new CalculationMessage(MessageLevel.Warning, Properties.Resources.WarningMeasuresWithMaximumDifferenceToOrientation);
                foreach (MaverickMeasureMetaData data in maverickAngles)
                {
                    if (data.Measure != null)
                        msg.InsertElements(data.Measure.ID, ElementType.Measure);
                }
                msg.InsertElements(session.ID, ElementType.Session);
                this.calculationMessages.Add(msg);
            }
            if (isAlso && maverickDistances.Count > 0)
            {
                CalculationMessage msg = new CalculationMessage(MessageLevel.Warning, Properties.Resources.WarningMeasuresInOrientatedSessionWithNonFittingDistances);
                foreach (MaverickMeasureMetaData data in maverickDistances)
                {
                    if (data.Measure != null)
                        msg.InsertElements(data.Measure.ID, ElementType.Measure);
                }
                msg.InsertElements(session.ID, ElementType.Session);
                this.calculationMessages.Add(msg);
            }
            // Combined warning for positions flagged both as an angle and as a distance.
            if (alsoMaverick.Count > 0)
            {
                CalculationMessage msg = new CalculationMessage(MessageLevel.Warning, Properties.Resources.WarningMeasuresInOrientatedSessionWithNonFittingAngleAndDistance);
                foreach (MaverickMeasureMetaData data in alsoMaverick)
                {
                    if (data.Measure != null)
                        msg.InsertElements(data.Measure.ID, ElementType.Measure);
                }
                msg.InsertElements(session.ID, ElementType.Session);
                this.calculationMessages.Add(msg);
            }
        }
        #endregion

        #region abstract methods

        /// <summary>
        /// Chooses the OrientationType that CalculateOrientation dispatches on.
        /// </summary>
        protected abstract OrientationType GetOrientationCase(DatSession session);

        /// <summary>
        /// Orientation for the DirectionKnownPoint case.
        /// </summary>
        protected abstract void CalculateOrientationBetweenKnownPoints(DatSession session);

        /// <summary>
        /// Orientation for the FreeStation case.
        /// </summary>
        protected abstract void CalculateOrientationFreeStation(DatSession session);

        /// <summary>
        /// Number of common points; CanTransformationSessionBeComputed compares twice this number
        /// with the count of new parameters.
        /// </summary>
        protected abstract int GetTransCommonPointsNumber(DatSession session);

        /// <summary>
        /// Case for CalculateTransformation; any value other than the four handled ones makes it
        /// post an error on the session.
        /// </summary>
        protected abstract TransformationType GetTransformationCase(DatSession session);

        /// <summary>
        /// Parameters for the Translation case.
        /// </summary>
        protected abstract void CalculateTransformationCaseOne(DatSession session);

        /// <summary>
        /// Parameters for the Helmert case.
        /// </summary>
        protected abstract void CalculateTransformationCaseTwo(DatSession session);

        /// <summary>
        /// Parameters for the Affin case.
        /// </summary>
        protected abstract void CalculateTransformationCaseThree(DatSession session);

        /// <summary>
        /// Plan pass; it reports its state with the same status type that CalculateAltimetry
        /// returns.
        /// </summary>
        internal abstract ApproximationCalculationStatus CalculatePlanimetry();
        #endregion

        #region internal methods
        /// <summary>
        /// Calculate on the terrestrial sessions the distance reduction (planimetry)
        /// If the height of the Session is unknown, so the default height of parameter will be taken
        /// </summary>
        /// <param name="makeReduction">should a terrestrial reduction be made or just the old values copied with the observation</param>
        internal void DistanceReductionPlanimetry(bool makeReduction)
        {
            // Turns every distance in terrestrial sessions into a horizontal or reduced value
            // stored in ReducedObservation. The reduction system is fetched from the project on
            // first need and then reused for all sessions; with makeReduction false it is never
            // fetched. Slope distances whose vertical angle comes back NaN are left untouched.
            ReductionModule.IReductionSystem reduction = null;

            foreach (DatSession session in this.approximateDatSessions.Values)
            {
                // Non-terrestrial sessions are skipped, so every terrestrial session is reduced.
                if (session.Type != DatTypeSession.Terrestrial)
                    continue;

                DatMeasures measures = session.Measures;

                foreach (DatMeasure measure in measures.Values)
                {
                    //if the measure is a slope/horizonal measure
                    if (measure.Type == DatTypeMeasure.Slope_Distance)
                    {
                        //compute the vertical angle
                        double vertAngle = measure.CalcVerticalAngle();
                        if (!double.IsNaN(vertAngle))
                        {

                            if (!makeReduction)
                            {
                                //get distance
                                double distance = Tool.ToStandardValue(measure.Observation.Value);
                                // The vertical angle counts from the horizontal, so without
                                // reduction only the horizontal part is kept: a slope of 100 at
                                // 0.1 rad gives cos(0.1) × 100 ≈ 99.50.
                                measure.ReducedObservation = System.Math.Cos(vertAngle) * distance;
                            }
                            else  //the reduction is made here
                            {
                                //get distance
                                double distanceBase = Tool.ToStandardValue(measure.Observation.Value);
                                // distanceHeight and distance hold the heights at the from-point
                                // and to-point here, both starting at HeightForDistanceReduction.
                                // Known heights replace them, and when only one is known the other
                                // is derived from the slope: a from-height of 400, a slope of 200
                                // and an angle of 0.05 rad give 400 + sin(0.05) × 200 ≈ 410.00 at
                                // the to-point.
                                double distanceHeight = this.parameters.HeightForDistanceReduction;
                                double distance = distanceHeight;
                                bool fromHeight = measure.FromPoint.Coordinate.ExistCoordinate(DatCoordinate.Axis.Height);
                                bool toHeight = measure.ToPoint.Coordinate.ExistCoordinate(DatCoordinate.Axis.Height);
                                if (fromHeight && toHeight)
                                {
                                    distanceHeight = measure.FromPoint.Coordinate[DatCoordinate.Axis.Height];
                                    distance = measure.ToPoint.Coordinate[DatCoordinate.Axis.Height];
                                }
                                else if (fromHeight)
                                {
                                    distanceHeight = measure.FromPoint.Coordinate[DatCoordinate.Axis.Height];
                                    distance = distanceHeight + System.Math.Sin(vertAngle) * distanceBase;
                                }
                                else if (toHeight)
                                {
                                    distance = measure.ToPoint.Coordinate[DatCoordinate.Axis.Height];
                                    distanceHeight = distance - System.Math.Sin(vertAngle) * distanceBase;
                                }
                                //get height of the station
                                double stationHeight = Tool.ToStandardValue(measure.FromPoint.Height);
                                //get height of the point
                                double targetHeight = Tool.ToStandardValue(measure.ToPoint.Height);
                                //get east of the ground north of the station
                                double stationEast = measure.FromPoint.Coordinate[DatCoordinate.Axis.East];
                                //get north of the ground north of the station
                                double stationNorth = measure.FromPoint.Coordinate[DatCoordinate.Axis.North];
                                //get east of the ground north of the object point
                                double targetEast = measure.ToPoint.Coordinate[DatCoordinate.Axis.East];
                                //get north of the ground north of the object point
                                double targetNorth = measure.ToPoint.Coordinate[DatCoordinate.Axis.North];
                                //get refraction coefficient
                                double refraction = this.parameters.RefractionCoefficient;

                                if (reduction == null)
                                    reduction = this.project.GetReductionSystem();

                                // Two arguments are passed as 0 and the refraction coefficient
                                // comes from the parameters; the reduced value replaces any
                                // earlier ReducedObservation.
                                VerticalDistance verticalDistance = new VerticalDistance(vertAngle, distanceBase,
                                                                                         distanceHeight, distance,
                                                                                         stationHeight, targetHeight,
                                                                                         stationEast, stationNorth,
                                                                                         targetEast, targetNorth,
                                                                                         0, 0,
                                                                                         refraction);

                                double result = reduction.ReduceVerticalDistance(verticalDistance);
                                measure.ReducedObservation = result;
                            }
                        }
                        //horizontal measure
                    }
                    else if ((measure.Type == DatTypeMeasure.Horizontal_Distance_TargetPointHeight) ||
                             (measure.Type == DatTypeMeasure.Horizontal_Distance))
                    {
                        if (!makeReduction)
                        {
                            // Without reduction a horizontal distance is taken as observed.
                            measure.ReducedObservation = Tool.ToStandardValue(measure.Observation.Value);
                        }
                        else //the reduction is made here
                        {
                            //get distance
                            double distanceHeight = this.parameters.HeightForDistanceReduction;
                            // A plain horizontal distance uses the mean of both point heights, or
                            // whichever one exists, so 400 and 420 give 410. The
                            // target-point-height variant uses the mean or the to-point height
                            // only, and a from-point height alone leaves the default.
                            if (measure.Type == DatTypeMeasure.Horizontal_Distance)
                            {
                                if (measure.FromPoint.Coordinate.ExistCoordinate(DatCoordinate.Axis.Height) &&
                                    measure.ToPoint.Coordinate.ExistCoordinate(DatCoordinate.Axis.Height))
                                {
                                    distanceHeight = (measure.FromPoint.Coordinate[DatCoordinate.Axis.Height] +
                                                          measure.ToPoint.Coordinate[DatCoordinate.Axis.Height]) / 2;
                                }
                                else if (measure.FromPoint.Coordinate.ExistCoordinate(DatCoordinate.Axis.Height))
                                {
                                    distanceHeight = measure.FromPoint.Coordinate[DatCoordinate.Axis.Height];
                                }
                                else if (measure.ToPoint.Coordinate.ExistCoordinate(DatCoordinate.Axis.Height))
                                {
                                    distanceHeight = measure.ToPoint.Coordinate[DatCoordinate.Axis.Height];
                                }
                            }
                            else if (measure.Type == DatTypeMeasure.Horizontal_Distance_TargetPointHeight)
                            {
                                if (measure.FromPoint.Coordinate.ExistCoordinate(DatCoordinate.Axis.Height) &&
                                    measure.ToPoint.Coordinate.ExistCoordinate(DatCoordinate.Axis.Height))
                                {
                                    distanceHeight = (measure.FromPoint.Coordinate[DatCoordinate.Axis.Height] +
                                                          measure.ToPoint.Coordinate[DatCoordinate.Axis.Height]) / 2;
                                }
                                else if (measure.ToPoint.Coordinate.ExistCoordinate(DatCoordinate.Axis.Height))
                                {
                                    distanceHeight = measure.ToPoint.Coordinate[DatCoordinate.Axis.Height];
                                }
                            }
                            double distance = Tool.ToStandardValue(measure.Observation.Value);
                            //get east of the ground north of the station
                            double stationEast = measure.FromPoint.Coordinate[DatCoordinate.Axis.East];
                            //get north of the ground north of the station
                            double stationNorth = measure.FromPoint.Coordinate[DatCoordinate.Axis.North];
                            //get east of the ground north of the object point
                            double targetEast = measure.ToPoint.Coordinate[DatCoordinate.Axis.East];
                            //get north of the ground north of the object point
                            double targetNorth = measure.ToPoint.Coordinate[DatCoordinate.Axis.North];

                            if (reduction == null)
                                reduction = this.project.GetReductionSystem();

                            HorizontalDistance horizontalDistance = new HorizontalDistance(distance,
                                                                                           distanceHeight,
                                                                                           stationEast, stationNorth,
                                                                                           targetEast, targetNorth);

                            double result = reduction.ReduceHorizontalDistance(horizontalDistance);
                            measure.ReducedObservation = result;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Calculate approximated altimetry point by tacheometry and level
        /// </summary>
        /// <returns>compute state</returns>
        internal ApproximationCalculationStatus CalculateAltimetry()
        {
            // Runs one altimetry pass over all sessions. CountAltiSessions is called before and
            // after the pass. nbU and nbO are the sum of its second and fourth outputs before and
            // after, and nbTotal is the sum of its first and third. If nbO equals nbTotal, all
            // sessions are finished. If nbO is unchanged from nbU, the pass is treated as failed
            // and the incomplete sessions are listed. Anything else returns Continue.
            int nbO = 0, nbU = 0, nbTotal = 0;
            int nbALTI = 0, nbTERR = 0, nbLEVEL = 0, nbDIGI = 0;

            this.approximateDatSessions.CountAltiSessions(out nbALTI, out nbTERR, out nbLEVEL,
                                                             out nbDIGI);

            nbU = nbTERR + nbDIGI;
            nbTotal = nbALTI + nbLEVEL;

            //for each session
            foreach (DatSession session in approximateDatSessions.Values)
            {
                // Each handler is called only for a session not yet flagged complete, so sessions
                // finished in an earlier pass are not redone.
                switch (session.Type)
                {
                    case DatTypeSession.Terrestrial:
                        {
                            if (!session.IsAllHeightComputed)
                                AltimetryTerrestrialMeasure(session, parameters);
                            break;
                        }
                    case DatTypeSession.CoordinateTransformation:
                        {
                            if (!session.IsAllHeightComputed)
                                AltimetryTransformationCoordinate(session);
                            break;
                        }
                    case DatTypeSession.DigitaliserTransformation:
                        {
                            if (!session.IsAllHeightComputed)
                                AltimetryDigiTransformationCoordinate(session);
                            break;
                        }
                    case DatTypeSession.Level:
                        {
                            if (!session.IsAllHeightComputed)
                                AltimetryLevelMeasure(session);
                            break;
                        }
                    case DatTypeSession.Coordinate:
                        {
                            if (!session.IsAllHeightComputed)
                                AltimetryMoveablePointCoordinate(session);
                            break;
                        }
                    default:
                        {
                            break;
                        }
                }
                // previousSession is set after the session is handled, so during each handler it
                // refers to the session just before it in collection order, whatever that
                // session's type.
                previousSession = session;
            }
            // Cleared so that Previous* calls outside this pass see no leftover session; an
            // exception thrown above skips this step.
            previousSession = null;
            //number of completed session
            this.approximateDatSessions.CountAltiSessions(out nbALTI, out nbTERR, out nbLEVEL,
                                                             out nbDIGI);
            nbO = nbTERR + nbDIGI;

            //approximation is over
            if (nbO == nbTotal)
            {
                CalculationMessage msg = new CalculationMessage(MessageLevel.Notice, Properties.Resources.NoticeApproximationAltimetryAllSessionsComputed);
                msg.InsertElements(this.project.ID, ElementType.Project);
                this.project.InsertMessage(msg);
                return ApproximationCalculationStatus.AllFinished;
            }
            //approximation failed
            else if (nbU == nbO)
            {
                // The error names incomplete terrestrial, level, digitiser and
                // coordinate-transformation sessions; Coordinate sessions are not listed.
                CalculationMessage msg = new CalculationMessage(MessageLevel.Error, Properties.Resources.ExceptionAltimetryApproximationFailed);

                int counter = 0;
                foreach (DatSession session in approximateDatSessions.Values)
                {
                    switch (session.Type)
                    {
                        case DatTypeSession.Terrestrial:
                            {
                                if (!session.IsAllHeightComputed)
                                {
                                    msg.InsertElements(session.ID, ElementType.Session);
                                    counter++;
                                }
                                break;
                            }
                        case DatTypeSession.Level:
                            {
                                if (!session.IsAllHeightComputed)
                                {
                                    msg.InsertElements(session.ID, ElementType.Session);
                                    counter++;
                                }
                                break;
                            }
                        case DatTypeSession.DigitaliserTransformation:
                            {
                                if (!session.IsAllHeightComputed)
                                {
                                    msg.InsertElements(session.ID, ElementType.Session);
                                    counter++;
                                }
                                break;
                            }
                        case DatTypeSession.CoordinateTransformation:
                            {
                                if (!session.IsAllHeightComputed)
                                {
                                    msg.InsertElements(session.ID, ElementType.Session);
                                    counter++;
                                }
                                break;
                            }
                        default:
                            {
                                break;
                            }
                    }
                    // The list stops once it holds more than 50 entries, so at most 51 sessions
                    // are named.
                    if (counter > 50)
                        break;
                }
                this.project.InsertMessage(msg);
                return ApproximationCalculationStatus.NotAllFinished;
            }
            else
                return ApproximationCalculationStatus.Continue;
        }

        /// <summary>
        /// Manage approximated transformation parameters
        /// </summary>
        internal void ManageApproximatedTransParam()
        {
            // Copies same-as-previous parameters along runs of consecutive GPS or digitalisation
            // sessions, and any other session type breaks the run. The value copied is whatever
            // the previous session holds at that moment, so values pass down a whole run: in GPS,
            // GPS, digitalisation with DeltaE flagged on the last two, the third gets the first
            // one's DeltaE. Unlike the Previous* helpers, IsTransformationCalculated is not
            // checked.
            DatSession lastSession = null;
            foreach (DatSession session in this.approximateDatSessions)
            {
                if (session.IsGpsSession || session.IsDigitalisationSession)
                {
                    if (lastSession != null)
                    {
                        if (session.IsDeltaESameAsPrevious)
                            session.ApproximateDeltaE = lastSession.ApproximateDeltaE;
                        if (session.IsDeltaNSameAsPrevious)
                            session.ApproximateDeltaN = lastSession.ApproximateDeltaN;
                        if (session.IsRot1SameAsPrevious)
                            session.ApproximateRot1 = lastSession.ApproximateRot1;
                        if (session.IsRot2SameAsPrevious)
                            session.ApproximateRot2 = lastSession.ApproximateRot2;
                        if (session.IsScaleESameAsPrevious)
                            session.ApproximateScaleE = lastSession.ApproximateScaleE;
                        if (session.IsScaleNSameAsPrevious)
                            session.ApproximateScaleN = lastSession.ApproximateScaleN;
                    }
                    lastSession = session;
                }
                else
                {
                    lastSession = null;
                }
            }
        }

        /// <summary>
        /// Calculate the intersections (planimetry)
        /// </summary>
        internal void CalculateIntersection()
        {
            // Forward intersection of unknown points from oriented directions. Direction measures
            // from oriented terrestrial sessions whose target is neither fixed nor approximated
            // are grouped by target coordinate ID across all sessions, each measure at most once.
            // For each target with at least two, the first two usable directions from different
            // stations are intersected and stored as the target's approximation.
            Dictionary<long, List<DatMeasure>> dicCoord = new Dictionary<long, List<DatMeasure>>();

            //for each session
            foreach (DatSession session in this.approximateDatSessions)
            {
                // Only oriented sessions contribute, because each direction needs the session's
                // ApproximateOrientation to become a bearing.
                if (session.IsTerrestrialSession && session.IsOrientationCalculated)
                {
                    //for each measure
                    foreach (DatMeasure measure in session.Measures)
                    {
                        if (measure.Type == DatTypeMeasure.Direction_Angle && !measure.ToPoint.Coordinate.IsFixed
                            && !measure.ToPoint.Coordinate.IsApproximated)
                        {
                            //insert the observation
                            if (dicCoord.ContainsKey(measure.ToPoint.Coordinate.ID))
                            {
                                List<DatMeasure> li = dicCoord[measure.ToPoint.Coordinate.ID];
                                if (!li.Contains(measure))
                                    li.Add(measure);
                            }
                            else
                            {
                                List<DatMeasure> li = new List<DatMeasure>();
                                li.Add(measure);
                                dicCoord.Add(measure.ToPoint.Coordinate.ID, li);
                            }
                        }
                    }
                }
            }

            foreach (List<DatMeasure> li in dicCoord.Values)
            {
                // A target seen by a single direction cannot be intersected and gets no
                // approximation from this step.
                if (li.Count >= 2)
                {
                    //vars
                    double x1 = 0, y1 = 0, x2 = 0, y2 = 0;
                    double gamma1 = 0, gamma2 = 0;
                    int count = 0;
                    long id1 = 0;
                    DatCoordinate coord = null;

                    //get the 2 points
                    foreach (DatMeasure measure in li)
                    {
                        if (count == 0)
                        {
                            // A direction becomes a bearing by adding the session's approximate
                            // orientation and trimming into the full circle.
                            gamma1 =
                                Tool.TrimRadianCircleAngle(Tool.ToStandardValue(measure.Observation.Value) +
                                                           measure.Session.ApproximateOrientation);
                            x1 = measure.FromPoint.Coordinate[DatCoordinate.Axis.East];
                            y1 = measure.FromPoint.Coordinate[DatCoordinate.Axis.North];
                            coord = measure.ToPoint.Coordinate;
                            id1 = measure.FromPoint.Coordinate.ID;
                        }
                        if (count == 1)
                        {
                            // In the second slot, a direction from the same station, or one equal
                            // or exactly opposite to the first, is skipped without counting, so
                            // the next measure in the list is tried as the second ray; the tests
                            // use exact equality.
                            gamma2 =
                                Tool.TrimRadianCircleAngle(Tool.ToStandardValue(measure.Observation.Value) +
                                                           measure.Session.ApproximateOrientation);
                            x2 = measure.FromPoint.Coordinate[DatCoordinate.Axis.East];
                            y2 = measure.FromPoint.Coordinate[DatCoordinate.Axis.North];
                            //if the measures are the same go to the next one (don't count)
                            if (measure.FromPoint.Coordinate.ID == id1 || gamma1 == gamma2 ||
                                gamma1 == gamma2 + System.Math.PI)
                                continue;
                        }
                        count++;
                        if (count == 2)
                            break;
                    }
                    // count reaches 2 only when a second usable direction was found; otherwise the
                    // target keeps its state.
                    if (count == 2)
                    {
                        if (coord == null)
                            throw new ApproximationException(Properties.Resources.Ex_Approximation_no_topoint_found);

                        // Triangle solution by the sine rule: alpha is the angle at station 1 and
                        // delta the angle at station 2, so the distance from station 1 to the
                        // target is base · sin(delta) / sin(alpha + delta). Stations at (0,0) and
                        // (100,0) with bearings π/4 and 7π/4, counted clockwise from north, give
                        // alpha = delta = π/4, a distance of 100 · sin(π/4) ≈ 70.71 and the target
                        // (50, 50).
                        double phi = Tool.CalculateBearing(x1, y1, x2, y2);
                        double epsilon = Tool.CalculateBearing(x2, y2, x1, y1);
                        double distance = Tool.CalculateHorizontalDistance(x1, y1, x2, y2);
                        double alpha = phi - gamma1;
                        double delta = gamma2 - epsilon;

                        alpha = distance*(System.Math.Sin(delta)/System.Math.Sin(alpha + delta));
                        double x = x1 + alpha*System.Math.Sin(gamma1);
                        double y = y1 + alpha*System.Math.Cos(gamma1);
                        // A NaN coordinate skips this target and leaves it without an
                        // approximation.
                        if (double.IsNaN(x) || double.IsNaN(y))
                            continue;
                        coord.EastingApproximation = x;
                        coord.NorthingApproximation = y;
                    }
                }
            }
        }

        /// <summary>
        /// Down weight the altimetry approximated points and calculate once a compensation
        /// </summary>
        internal void CalculateAltimetryCompensation()
        {
            // Builds a Compensation with false and runs one iteration. Existing approximations
            // keep priority: newly computed unknown coordinates are added only for IDs not yet
            // present. project.ApproximatedCoordinates must not hold the same ID twice, because
            // Dictionary.Add throws ArgumentException on a repeated key.
            Compensation altiCompensation = new Compensation(this.project, false);
            altiCompensation.ComputeOneIteration();
            //copy the results
            if ( project.ApproximatedCoordinates!=null && project.ApproximatedCoordinates.Count >0 )
            {
                Dictionary<long, DatCoordinate> dictionary = new Dictionary<long, DatCoordinate>(project.ApproximatedCoordinates.Count);
                foreach (DatCoordinate coordinate in project.ApproximatedCoordinates)
                {
                    dictionary.Add(coordinate.ID, coordinate);
                }
                foreach (DatCoordinate coordinate in altiCompensation.UnknownCoordinates)
                {
                    if ( !dictionary.ContainsKey(coordinate.ID))
                        dictionary.Add(coordinate.ID,coordinate);
                }
                // The merged list replaces the project's list; when the list was null or empty,
                // the compensation's unknown coordinates are taken as they are.
                project.ApproximatedCoordinates = new List<DatCoordinate>(dictionary.Values);
            }
            else
                project.ApproximatedCoordinates = altiCompensation.UnknownCoordinates;
        }

        /// <summary>
        /// Down weight the planimetry approximated points and calculate once a compensation
        /// </summary>
        internal void CalculatePlanimetryCompensation()
        {
            // Unlike the altimetry variant, the result replaces the project's approximated
            // coordinates outright, dropping any earlier entries.
            Compensation planimetryCompensation = new Compensation(this.project, true);
            planimetryCompensation.ComputeOneIteration();
            project.ApproximatedCoordinates = planimetryCompensation.UnknownCoordinates;
        }

        #endregion

        #region private helper classes

        /// <summary>
        /// Links a flagged position in the orientation list to its SessionMeasure and, once found,
        /// to the matching DatMeasure of the session; the cached point IDs drive that matching.
        /// </summary>
        private class MaverickMeasureMetaData
        {
            internal SessionMeasure sessionMeasure;
            internal DatMeasure Measure;
            /// <summary>
            /// Index into the orientation measure list; -1 until the constructor sets it.
            /// </summary>
            internal int Position = -1;
            /// <summary>
            /// -1 stands for no point ID.
            /// </summary>
            internal long ToPointID = -1;
            internal long FromPointID = -1;

            internal MaverickMeasureMetaData(int position)
            {
                Position = position;
            }

            internal SessionMeasure SessionMeasure
            {
                get { return sessionMeasure; }
                // Setting a measure caches its from and to coordinate IDs, with -1 for an absent
                // point; setting null resets both IDs to -1.
                set
                {
                    if (value != null)
                    {
                        this.sessionMeasure = value;
                        if (this.sessionMeasure.FromPoint != null)
                            FromPointID = this.sessionMeasure.FromPoint.Coordinate.ID;
                        else
                            FromPointID = -1;
                        if (this.sessionMeasure.ToPoint != null)
                            ToPointID = this.sessionMeasure.ToPoint.Coordinate.ID;
                        else
                            ToPointID = -1;
                    }
                    else
                    {
                        FromPointID = -1;
                        ToPointID = -1;
                    }
                }
            }
        }
        #endregion
    }
}
