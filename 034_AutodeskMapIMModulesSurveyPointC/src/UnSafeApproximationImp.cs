/*
 * Computes approximate east and north coordinates for survey sessions. Terrestrial sessions get an
 * orientation. It comes straight from a known standpoint, or from a free standpoint first located
 * by intersection or resection, and is the angular mean of bearing minus direction over the known
 * targets; unknown targets are then placed by polar computation. Transformation sessions get a
 * shift, Helmert or affine model, solved by least squares on centroid-reduced coordinates from
 * one, two or three common points. Results are written into session and coordinate objects.
 * Failures become session messages in the shared calculationMessages list, which
 * CalculatePlanimetry publishes or clears depending on session counts taken before and after each
 * pass.
 */
using System;
using System.Collections.Generic ;


using Autodesk.Map.IM.Collections;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Modules.Survey.PointCalculation.Exceptions;
using Autodesk.Map.IM.Modules.Survey.PointCalculation.Matrices;
using Autodesk.Map.IM.Modules.Survey.PointCalculation.Properties;


namespace Autodesk.Map.IM.Modules.Survey.PointCalculation
{
    using Math = System.Math;

    /// <summary>
    /// Supplies case detection, per-case orientation and transformation calculations, and the pass
    /// over all sessions. It relies on inherited state: parameters, calculationMessages,
    /// approximateDatSessions, project and previousSession.
    /// </summary>
    internal class UnSafeApproximationImp : ApproximationImp
    {
        internal UnSafeApproximationImp( ProProject project ): base(project) 
        { /* All is done in constructor of base class */ }

        /// <summary>
        /// Classifies a terrestrial session from counts taken per measure, not per distinct point,
        /// so two measures to one known point count twice. Whether the standpoint is known is read
        /// only from the first measure's FromPoint. For example, a known standpoint with one
        /// direction to a known point gives DirectionKnownPoint. An unknown standpoint with two
        /// direction-and-distance measures to known points gives FreeStation. A known standpoint
        /// with directions but no known targets falls through to UnKnown.
        /// </summary>
        protected override OrientationType GetOrientationCase(DatSession session)
        {
            // Non-terrestrial sessions have no orientation to classify.
            if (!session.IsTerrestrialSession) return OrientationType.UnKnown;

            int numberOfKnownStations = 0;
            int numberOfKnownStationsWithDistance = 0;
            int numberOfDirectionMeasure = 0;

            bool firstSessionMeasure = true;
            bool isKnownStandpoint = false;
            foreach (SessionMeasure sessionMeasure in session.SessionMeasures)
            {
                if(firstSessionMeasure)
                {
                    isKnownStandpoint = sessionMeasure.FromPoint.Coordinate.IsKnown;
                    firstSessionMeasure = false;
                }
                if (sessionMeasure.ToPoint.Coordinate.IsKnown && sessionMeasure.IsDirection)
                {
                    numberOfKnownStations++;
                    if (sessionMeasure.IsDistance) numberOfKnownStationsWithDistance++;
                }
                if (sessionMeasure.IsDirection)
                {
                    numberOfDirectionMeasure++;
                }
                // Scanning stops once four known direction targets are seen. Every test below
                // needs at most three, and by then the direction count is already non-zero, so
                // further measures cannot change the result.
                if (numberOfKnownStations > 3) break;
            }
            // Checked first, so a session with no direction measure is NoDirection even when its
            // standpoint is known.
            if (numberOfDirectionMeasure == 0) 
                return OrientationType.NoDirection;
            if (isKnownStandpoint && numberOfKnownStations >= 1)
                return OrientationType.DirectionKnownPoint;
            // Two known targets with both direction and distance suffice for a free station;
            // otherwise three known direction targets are required.
            if (!isKnownStandpoint && numberOfKnownStationsWithDistance >= 2) 
                return OrientationType.FreeStation;
            if (!isKnownStandpoint && numberOfKnownStations >= 3) 
                return OrientationType.FreeStation;

            return OrientationType.UnKnown;
        }

        /// <summary>
        /// Orients a session set up on a known point. Each known target with a direction gives one
        /// orientation value, the bearing from standpoint to target minus the measured direction,
        /// and their angular mean becomes the session orientation. Unknown targets are then placed
        /// by polar computation. An ApproximationException becomes a session error message and the
        /// method returns. An UnexpectedException is not caught here and leaves the method.
        /// </summary>
        protected override void CalculateOrientationBetweenKnownPoints(DatSession session)
        {
            try
            {
                if ( !session.IsTerrestrialSession ) return;

                double standPointEasting = 0.0d;
                double standPointNorthing = 0.0d;
                DatCoordinate standCoordinate = null;

                List<double> listOrientation = new List< double>();
                List<SessionMeasure> listSessionMeasure = new List<SessionMeasure>();

                List<double> listBaseOrientation = new List< double>();
                List<SessionMeasure> listBaseSessionMeasure = new List<SessionMeasure>();

                foreach (SessionMeasure sessionMeasure in session.SessionMeasures)
                {
                    // The first measure fixes the standpoint, which must be known. Every later
                    // measure must start from the same coordinate ID, or the session is rejected.
                    if (standCoordinate == null)
                    {
                        standCoordinate = sessionMeasure.FromPoint.Coordinate;
                        if (!standCoordinate.IsKnown)
                        {
                            throw new UnexpectedException( Properties.Resources.ExUnexpectedCoordinateOfStandpointIsUnknown );
                        }
                        standPointEasting = standCoordinate[DatCoordinate.Axis.East];
                        standPointNorthing = standCoordinate[DatCoordinate.Axis.North];
                    }
                    else
                    {
                        if ( sessionMeasure.FromPoint.Coordinate.ID != standCoordinate.ID )
                        {
                            throw new UnexpectedException( Properties.Resources.ExUnexpectedCoordinateOfMeasureStandpointNotIdentical );
                        }
                    }

                    if (sessionMeasure.ToPoint.Coordinate.IsKnown && sessionMeasure.IsDirection)
                    {
                        // Example: a bearing of 1.2 rad to the target and a measured direction of
                        // 0.2 rad give an orientation of 1.0 rad before trimming.
                        double orientation = Tool.CalculateBearing(standPointEasting, standPointNorthing, sessionMeasure.ToPoint.Coordinate[DatCoordinate.Axis.East], sessionMeasure.ToPoint.Coordinate[DatCoordinate.Axis.North]) - sessionMeasure.Direction;
                        listOrientation.Add( Tool.TrimRadianCircleAngle(orientation));
                        listSessionMeasure.Add(sessionMeasure);
                        // Base or fixed targets are also collected in their own pair of lists,
                        // added in step, so each value stays at the same index as its measure for
                        // the outlier report.
                        if ( sessionMeasure.ToPoint.Coordinate.IsBaseOrFixed )
                        {
                            listBaseOrientation.Add( Tool.TrimRadianCircleAngle(orientation));
                            listBaseSessionMeasure.Add(sessionMeasure);
                        }
                    }
                }

                if ( listOrientation.Count == 0 )
                {
                    throw new UnexpectedException(Properties.Resources.ExUnexpectedUnderMinimumOfDirectionMeasures);
                }

                // With at least two base or fixed targets, only they decide the orientation. With
                // one or none, all known targets are used.
                if ( listBaseOrientation.Count >= 2 )
                {
                    listOrientation = listBaseOrientation;
                    listSessionMeasure = listBaseSessionMeasure;
                }

                double meanOrientation = Tool.MeanAngle( listOrientation);
                double stdOrientation = Tool.StdAngle(meanOrientation, listOrientation);

                // The spread is tested against 1.3 times the configured threshold: with a
                // threshold of 0.010 rad, a standard deviation above 0.013 rad is rejected.
                // Per-measure messages are written before throwing, so the measures that disagree
                // are reported.
                if ( stdOrientation > parameters.ApprOrientationThreshold * 1.3 )
                {
                    MaverickMeasureOfOrientationMessages(meanOrientation, stdOrientation, parameters.ApprOrientationThreshold, listOrientation, listSessionMeasure, session);
                    throw new ApproximationException(Properties.Resources.ExceptionStdOrientationExceedThreshold);
                }

                // Comparisons with NaN are false, so a NaN deviation passes the test above; a NaN
                // mean is caught here instead.
                if ( double.IsNaN( meanOrientation))
                {
                    throw new ApproximationException(Properties.Resources.ExceptionMeanOrientationHasNoValue);
                }

                session.ApproximateOrientation = meanOrientation;

                // Polar placement: easting = stand easting + distance × sin(orientation +
                // direction), and northing likewise with cos. For example, orientation + direction
                // = 0 and distance 10 put the point 10 units north of the standpoint. Targets that
                // are known or already approximated are left untouched.
                foreach (SessionMeasure sessionMeasure in session.SessionMeasures)
                {
                    if ( !sessionMeasure.ToPoint.Coordinate.IsKnown && !sessionMeasure.ToPoint.Coordinate.IsApproximated &&
                         sessionMeasure.IsDirection && sessionMeasure.IsDistance )
                    {
                        double approxEasting = standPointEasting + sessionMeasure.Distance * Math.Sin( session.ApproximateOrientation + sessionMeasure.Direction );
                        double approxNorthing = standPointNorthing + sessionMeasure.Distance * Math.Cos(session.ApproximateOrientation + sessionMeasure.Direction);

                        sessionMeasure.ToPoint.Coordinate.EastingApproximation = approxEasting;
                        sessionMeasure.ToPoint.Coordinate.NorthingApproximation = approxNorthing;
                    }
                }
                // Reached only when every step above succeeded; the catch path leaves this flag
                // unchanged.
                session.IsAllPositionComputed = true ;
            }
            catch (ApproximationException exception)
            {
                CalculationMessage message = new CalculationMessage(MessageLevel.Error, exception.Message);
                message.InsertElements(session.ID, ElementType.Session);
                calculationMessages.Add(message);
                return;
            }
        }

        /// <summary>
        /// Orients a session whose standpoint is unknown. The standpoint is located first: by
        /// intersection when at least two distinct known points have direction and distance,
        /// otherwise by resection when at least three distinct known points have direction. The
        /// orientation is then derived from that position as for a known standpoint, and both the
        /// standpoint and the unknown targets get approximations.
        /// </summary>
        protected override void CalculateOrientationFreeStation(DatSession session)
        {
            try
            {
                int wayToCalculateFreeStation = 0;
                int knownStationWithDirectionCount = 0;
                int knownStationWithDistanceCount = 0;
                int knownStationWithDistanceMeasurementCount = 0;

                List<long> listKnownStationWithDirectionCount = new List<long>();
                List<long> listKnownStationWithDistanceMeasurementCount = new List<long>();

                // Distinct known points are tracked by coordinate ID in the two lists, so repeated
                // measures to one point count once toward the case choice. Distance-only measures
                // to known points add to neither distinct count.
                foreach (SessionMeasure sessionMeasure in session.SessionMeasures)
                {
                    if (sessionMeasure.ToPoint.Coordinate.IsKnown)
                    {
                        if (sessionMeasure.IsDirection)
                        {
                            wayToCalculateFreeStation++;
                            knownStationWithDistanceMeasurementCount++;
                            if (!listKnownStationWithDirectionCount.Contains(sessionMeasure.ToPoint.Coordinate.ID))
                            {
                                knownStationWithDirectionCount++;
                                listKnownStationWithDirectionCount.Add(sessionMeasure.ToPoint.Coordinate.ID);
                            }
                            if (sessionMeasure.IsDistance)
                            {
                                knownStationWithDistanceMeasurementCount++;
                                if (!listKnownStationWithDistanceMeasurementCount.Contains(sessionMeasure.ToPoint.Coordinate.ID))
                                {
                                    knownStationWithDistanceCount++;
                                    listKnownStationWithDistanceMeasurementCount.Add(sessionMeasure.ToPoint.Coordinate.ID);
                                }
                            }
                        }
                        else if (sessionMeasure.IsDistance)
                        {
                            knownStationWithDistanceMeasurementCount++;
                        }
                    }
                }

                double easting, northing, correspondingOrientation;
                // Example: two known points, each with direction and distance, choose intersection
                // even when a third direction target exists. Three known points with direction
                // only choose resection. Two direction-only points raise an
                // ApproximationException, which becomes a session message.
                if (knownStationWithDistanceCount >= 2)
                {
                    CalculateOrientatedIntersection(session, out easting, out northing, out correspondingOrientation);
                }
                else if (knownStationWithDirectionCount >= 3)
                {
                    CalculateOrientatedResection(session, out easting, out northing, out correspondingOrientation);
                }
                else
                {
                    throw new ApproximationException(Properties.Resources.UnExpectedNoCalculateApproximatedFreeStation);
                }

                // A NaN in either coordinate means the intersection or resection produced no
                // position, and nothing below can proceed.
                if (double.IsNaN(easting) || double.IsNaN(northing))
                {
                    throw new ApproximationException(Properties.Resources.ExceptionNoCalculateCoordinatesFreeStation);
                }

                double frsEasting = easting;
                double frsNorthing = northing;

                List<double> listOrientation = new List<double>();
                List<SessionMeasure> listSessionMeasure = new List<SessionMeasure>();

                List<double> listBaseOrientation = new List<double>();
                List<SessionMeasure> listBaseSessionMeasure = new List<SessionMeasure>();

                // Same orientation collection as for a known standpoint, but each bearing starts
                // at the computed free-station position.
                foreach (SessionMeasure sessionMeasure in session.SessionMeasures)
                {
                    if (sessionMeasure.ToPoint.Coordinate.IsKnown && sessionMeasure.IsDirection)
                    {
                        double orientation = Tool.CalculateBearing(frsEasting, frsNorthing, sessionMeasure.ToPoint.Coordinate[DatCoordinate.Axis.East], sessionMeasure.ToPoint.Coordinate[DatCoordinate.Axis.North]) - sessionMeasure.Direction;
                        listOrientation.Add(Tool.TrimRadianCircleAngle(orientation));
                        listSessionMeasure.Add(sessionMeasure);
                        if (sessionMeasure.ToPoint.Coordinate.IsBaseOrFixed)
                        {
                            listBaseOrientation.Add(Tool.TrimRadianCircleAngle(orientation));
                            listBaseSessionMeasure.Add(sessionMeasure);
                        }
                    }
                }

                if (listOrientation.Count == 0)
                {
                    throw new UnexpectedException(Properties.Resources.ExUnexpectedUnderMinimumOfDirectionMeasures);
                }

                if (listBaseOrientation.Count >= 2)
                {
                    listOrientation = listBaseOrientation;
                    listSessionMeasure = listBaseSessionMeasure;
                }

                double meanOrientation = Tool.MeanAngle( listOrientation);
                double stdOrientation = Tool.StdAngle(meanOrientation, listOrientation);

                // The free-station tolerance is 1.5 times the threshold, looser than the 1.3
                // factor for a known standpoint: a threshold of 0.010 rad allows deviations up to
                // 0.015 rad.
                if ( stdOrientation > parameters.ApprOrientationThreshold * 1.5 )
                {
                    MaverickMeasureOfOrientationMessages(meanOrientation, stdOrientation, parameters.ApprOrientationThreshold, listOrientation, listSessionMeasure, session);
                    throw new ApproximationException(Properties.Resources.ExceptionStdOrientationExceedThreshold);
                }

                if (double.IsNaN(meanOrientation))
                {
                    throw new ApproximationException(Properties.Resources.ExceptionMeanOrientationHasNoValue);
                }

                session.ApproximateOrientation = meanOrientation;

                // The first measure's FromPoint is taken as the standpoint and receives the
                // computed position as its approximation. Later measures are not checked against
                // it here.
                DatCoordinate standCoord = null;
                foreach (SessionMeasure sessionMeasure in session.SessionMeasures)
                {
                    if ( standCoord == null )
                    {
                        standCoord = sessionMeasure.FromPoint.Coordinate;
                        standCoord.EastingApproximation = frsEasting;
                        standCoord.NorthingApproximation = frsNorthing;
                    }

                    // Unlike the known-standpoint case, targets that already have an approximation
                    // are recomputed and overwritten, provided they are unknown and have both
                    // direction and distance.
                    if (!sessionMeasure.ToPoint.Coordinate.IsKnown && sessionMeasure.IsDirection && sessionMeasure.IsDistance )
                    {
                        double approxEasting = frsEasting + sessionMeasure.Distance * Math.Sin(session.ApproximateOrientation + sessionMeasure.Direction);
                        double approxNorthing = frsNorthing + sessionMeasure.Distance * Math.Cos(session.ApproximateOrientation + sessionMeasure.Direction);

                        sessionMeasure.ToPoint.Coordinate.EastingApproximation = approxEasting;
                        sessionMeasure.ToPoint.Coordinate.NorthingApproximation = approxNorthing;
                    }
                }
                session.IsAllPositionComputed = true ;
            }
            catch (ApproximationException exception)
            {
                CalculationMessage message = new CalculationMessage(MessageLevel.Error, exception.Message);
                message.InsertElements(session.ID, ElementType.Session);
                calculationMessages.Add(message);
                return;
            }
        }

        /// <summary>
        /// Counts measures whose FromPoint is known, per measure rather than per distinct point,
        /// and stops at 10, so the result lies between 0 and 10.
        /// </summary>
        protected override int GetTransCommonPointsNumber(DatSession session)
        {
            int commonPointsNumber = 0;
            foreach (SessionMeasure sessionMeasure in session.SessionMeasures)
            {
                if (sessionMeasure.FromPoint.Coordinate.IsKnown)
                {
                    commonPointsNumber++;
                    if (commonPointsNumber >= 10) break;
                }
            }

            return commonPointsNumber;
        }

        /// <summary>
        /// Picks the model from the parameters the session marks as new, most general first. Both
        /// rotations or both scales give Affin; any single rotation or scale gives Helmert; shifts
        /// alone give Translation; none gives NoTransformation. Example: IsRot1New alone gives
        /// Helmert, while IsScaleENew with IsScaleNNew gives Affin even without any shift.
        /// </summary>
        protected override TransformationType GetTransformationCase(DatSession session)
        {
            bool hasTranslate = false;
            bool hasRotateOrScale = false;
            bool hasAffine = false;
            if (session.IsDeltaENew || session.IsDeltaNNew)
            {
                hasTranslate = true;
            }
            if (session.IsRot1New || session.IsRot2New || session.IsScaleENew || session.IsScaleNNew)
            {
                hasRotateOrScale = true;
            }
            if ((session.IsRot1New && session.IsRot2New) || (session.IsScaleENew && session.IsScaleNNew))
            {
                hasAffine = true;
            }

            if (!hasTranslate && !hasRotateOrScale && !hasAffine)
            {
                return TransformationType.NoTransformation;
            }
            if (hasAffine)
            {
                return TransformationType.Affin;
            }
            if (hasRotateOrScale)
            {
                return TransformationType.Helmert;
            }
            if (hasTranslate)
            {
                return TransformationType.Translation;
            }
            return TransformationType.UnKnown;
        }

        /// <summary>
        /// One-point case: the first measure with a known FromPoint supplies the measured position
        /// (1) and the known coordinate (2). Each is taken as its own centroid, so the reduced
        /// offsets are zero. The inherited helpers then store the standard parameters and compute
        /// approximations from the two centroids. With no known point the method returns without
        /// any message.
        /// </summary>
        protected override void CalculateTransformationCaseOne(DatSession session)
        {
            try
            {
                double e1 = 0.0d;
                double n1 = 0.0d;
                double standardCentroidEasting = 0.0d;
                double standardCentroidNorthing = 0.0d;
                double e2 = 0.0d;
                double n2 = 0.0d;
                double oldCentroidEasting = 0.0d;
                double oldCentroidNorthing = 0.0d;

                int commonPointCount = 0;

                foreach (SessionMeasure sessionMeasure in session.SessionMeasures)
                {
                    if (sessionMeasure.FromPoint.Coordinate.IsKnown)
                    {
                        if (commonPointCount == 0)
                        {
                            e1 = Convert.ToDouble(sessionMeasure.EastingMeasure);
                            e2 = sessionMeasure.FromPoint.Coordinate[DatCoordinate.Axis.East];
                            n1 = Convert.ToDouble(sessionMeasure.NorthingMeasure);
                            n2 = sessionMeasure.FromPoint.Coordinate[DatCoordinate.Axis.North];
                        }
                        commonPointCount++;
                    }
                    // The loop ends at the first known point, so later measures are never read.
                    if (commonPointCount >= 1) break;
                }
                // With no known point there is nothing to transform; no parameters are stored and
                // no message is added.
                if (commonPointCount < 1) return;

                standardCentroidEasting = e1;
                standardCentroidNorthing = n1;
                e1 = e1 - standardCentroidEasting;
                n1 = n1 - standardCentroidNorthing;

                oldCentroidEasting = e2;
                oldCentroidNorthing = n2;

                e2 = e2 - oldCentroidEasting;
                n2 = n2 - oldCentroidNorthing;

                StoreStdTransformationParameter(session);
                CalculateApproximateCoordinateByCentreGravity(session, standardCentroidEasting, standardCentroidNorthing, oldCentroidEasting, oldCentroidNorthing);
            }
            catch (Exceptions.ApproximationException exception)
            {
                CalculationMessage message = new CalculationMessage(MessageLevel.Error, exception.Message);
                message.InsertElements(session.ID, ElementType.Session);
                calculationMessages.Add(message);
                return;
            }
        }

        /// <summary>
        /// Two-point case: solves the Helmert model E1 = dE + a·E2 + b·N2 and N1 = dN + a·N2 − b·E2
        /// for dE, dN, a and b, using the first two distinct common points. System 1 is the
        /// measured values and system 2 the known coordinates. Both systems are reduced to their
        /// centroids first, and the centroids are passed on because the solved shifts refer to the
        /// reduced values. Fewer than two usable points return silently.
        /// </summary>
        protected override void CalculateTransformationCaseTwo(DatSession session)
        {
            try
            {
                double e1_p1 = 0.0d;
                double n1_p1 = 0.0d;
                double e1_p2 = 0.0d;
                double n1_p2 = 0.0d;
                double e1_Centroid = 0.0d;
                double n1_Centroid = 0.0d;
                double e2_p1 = 0.0d;
                double n2_p1 = 0.0d;
                double e2_p2 = 0.0d;
                double n2_p2 = 0.0d;
                double e2_Centroid = 0.0d;
                double n2_Centroid = 0.0d;

                int commonPointCount = 0;

                foreach (SessionMeasure sessionMeasure in session.SessionMeasures)
                {
                    if (sessionMeasure.FromPoint.Coordinate.IsKnown)
                    {
                        if (commonPointCount == 0)
                        {
                            e1_p1 = Convert.ToDouble(sessionMeasure.EastingMeasure);
                            e2_p1 = sessionMeasure.FromPoint.Coordinate[DatCoordinate.Axis.East];
                            n1_p1 = Convert.ToDouble(sessionMeasure.NorthingMeasure);
                            n2_p1 = sessionMeasure.FromPoint.Coordinate[DatCoordinate.Axis.North];
                        }
                        else if (commonPointCount == 1)
                        {
                            e1_p2 = Convert.ToDouble(sessionMeasure.EastingMeasure);
                            e2_p2 = sessionMeasure.FromPoint.Coordinate[DatCoordinate.Axis.East];
                            n1_p2 = Convert.ToDouble(sessionMeasure.NorthingMeasure);
                            n2_p2 = sessionMeasure.FromPoint.Coordinate[DatCoordinate.Axis.North];
                            // A second point that coincides with the first in either system is
                            // skipped without counting, and the loop moves on to the next known
                            // point. This keeps one location from supplying both points.
                            if ((Tool.EqualsLazy(e1_p1, e1_p2) && Tool.EqualsLazy(n1_p1, n1_p2)) ||
                                (Tool.EqualsLazy(e2_p1, e2_p2) && Tool.EqualsLazy(n2_p1, n2_p2)))
                            {
                                continue;
                            }
                        }
                        commonPointCount++;
                    }
                    if (commonPointCount >= 2) break;
                }
                if (commonPointCount < 2) return;

                // Centroid reduction example: eastings 100 and 110 give a centroid of 105 and
                // reduced values of −5 and 5.
                e1_Centroid = (e1_p1 + e1_p2) / 2;
                n1_Centroid = (n1_p1 + n1_p2) / 2;

                e1_p1 = e1_p1 - e1_Centroid;
                e1_p2 = e1_p2 - e1_Centroid;
                n1_p1 = n1_p1 - n1_Centroid;
                n1_p2 = n1_p2 - n1_Centroid;

                e2_Centroid = (e2_p1 + e2_p2) / 2;
                n2_Centroid = (n2_p1 + n2_p2) / 2;

                e2_p1 = e2_p1 - e2_Centroid;
                e2_p2 = e2_p2 - e2_Centroid;
                n2_p1 = n2_p1 - n2_Centroid;
                n2_p2 = n2_p2 - n2_Centroid;

                // Unknowns by column: 0 dE, 1 dN, 2 a, 3 b. Rows 0 and 1 hold point 1's east and
                // north equations, rows 2 and 3 those of point 2. With four equations and four
                // unknowns, the least-squares formula gives the exact solution whenever the normal
                // matrix can be inverted.
                Matrix A = Matrix.CreateMatrix(MatrixType.Double, 4, 4);
                Matrix L = Matrix.CreateMatrix(MatrixType.Double, 4, 1);

                A.set_Data(0, 2, e2_p1);
                A.set_Data(0, 3, n2_p1);
                A.set_Data(0, 0, 1);
                A.set_Data(1, 2, n2_p1);
                A.set_Data(1, 3, -e2_p1);

                A.set_Data(1, 1, 1);
                A.set_Data(2, 2, e2_p2);
                A.set_Data(2, 3, n2_p2);
                A.set_Data(2, 0, 1);
                A.set_Data(3, 2, n2_p2);
                A.set_Data(3, 3, -e2_p2);

                A.set_Data(3, 1, 1);

                L.set_Data(0, 0, e1_p1);
                L.set_Data(1, 0, n1_p1);
                L.set_Data(2, 0, e1_p2);
                L.set_Data(3, 0, n1_p2);

                // AT_A holds the transpose of A; the chain computes (AᵀA)⁻¹·Aᵀ·L, the
                // least-squares solution vector.
                Matrix AT_A = A.Transpose();
                Matrix MT = AT_A * A;
                Matrix N = MT.Invert();
                Matrix NAT = N * AT_A;
                Matrix NAT_L = NAT * L;

                double deltaE = NAT_L.get_Data(0, 0);
                double deltaN = NAT_L.get_Data(1, 0);
                // The rotation is atan(b/a) and the scale is sqrt(a² + b²). For example, a = 1 and
                // b = 0 give rotation 0 and scale 1. Math.Atan2 uses the signs of a and b, so the
                // rotation covers the full circle.
                double rot1 = Math.Atan2(NAT_L.get_Data(3, 0), NAT_L.get_Data(2, 0));
                // A Helmert model has a single rotation and a single scale, so both rotations
                // share one value and both scales share another.
                double rot2 = Math.Atan2(NAT_L.get_Data(3, 0), NAT_L.get_Data(2, 0));
                double scaleE = Math.Sqrt(NAT_L.get_Data(2, 0) * NAT_L.get_Data(2, 0) + NAT_L.get_Data(3, 0) * NAT_L.get_Data(3, 0));
                double scaleN = Math.Sqrt(NAT_L.get_Data(2, 0) * NAT_L.get_Data(2, 0) + NAT_L.get_Data(3, 0) * NAT_L.get_Data(3, 0));

                StoreCalculatedTransformationParameter(session, deltaE, deltaN, rot1, rot2, scaleE, scaleN);

                CalculateApproximateCoordinateByCentreGravity(session, e1_Centroid, n1_Centroid, e2_Centroid, n2_Centroid);
            }
            catch (Exceptions.ApproximationException exception)
            {
                CalculationMessage message = new CalculationMessage(MessageLevel.Error, exception.Message);
                message.InsertElements(session.ID, ElementType.Session);
                calculationMessages.Add(message);
                return;
            }
        }

        /// <summary>
        /// Three-point case: solves an affine model with separate east and north terms, E1 = dE +
        /// x4·E2 + x3·N2 and N1 = dN − x2·E2 + x5·N2. It uses the first three distinct common
        /// points, again on centroid-reduced coordinates, giving six equations for six unknowns.
        /// Fewer than three usable points return silently.
        /// </summary>
        protected override void CalculateTransformationCaseThree(DatSession session)
        {
            try
            {
                double e1_p1 = 0.0d;
                double n1_p1 = 0.0d;
                double e1_p2 = 0.0d;
                double n1_p2 = 0.0d;
                double e1_p3 = 0.0d;
                double n1_p3 = 0.0d;
                double e1_Centroid = 0.0d;
                double n1_Centroid = 0.0d;
                double e2_p1 = 0.0d;
                double n2_p1 = 0.0d;
                double e2_p2 = 0.0d;
                double n2_p2 = 0.0d;
                double e2_p3 = 0.0d;
                double n2_p3 = 0.0d;
                double e2_Centroid = 0.0d;
                double n2_Centroid = 0.0d;

                int commonPointCount = 0;
                foreach (SessionMeasure sessionMeasure in session.SessionMeasures)
                {
                    if (sessionMeasure.FromPoint.Coordinate.IsKnown)
                    {
                        if (commonPointCount == 0)
                        {
                            e1_p1 = Convert.ToDouble(sessionMeasure.EastingMeasure);
                            e2_p1 = sessionMeasure.FromPoint.Coordinate[DatCoordinate.Axis.East];
                            n1_p1 = Convert.ToDouble(sessionMeasure.NorthingMeasure);
                            n2_p1 = sessionMeasure.FromPoint.Coordinate[DatCoordinate.Axis.North];
                        }
                        else if (commonPointCount == 1)
                        {
                            e1_p2 = Convert.ToDouble(sessionMeasure.EastingMeasure);
                            e2_p2 = sessionMeasure.FromPoint.Coordinate[DatCoordinate.Axis.East];
                            n1_p2 = Convert.ToDouble(sessionMeasure.NorthingMeasure);
                            n2_p2 = sessionMeasure.FromPoint.Coordinate[DatCoordinate.Axis.North];
                            if ((Tool.EqualsLazy(e1_p1, e1_p2) && Tool.EqualsLazy(n1_p1, n1_p2)) ||
                                (Tool.EqualsLazy(e2_p1, e2_p2) && Tool.EqualsLazy(n2_p1, n2_p2)))
                            {
                                continue;
                            }
                        }
                        else if (commonPointCount == 2)
                        {
                            e1_p3 = Convert.ToDouble(sessionMeasure.EastingMeasure);
                            e2_p3 = sessionMeasure.FromPoint.Coordinate[DatCoordinate.Axis.East];
                            n1_p3 = Convert.ToDouble(sessionMeasure.NorthingMeasure);
                            n2_p3 = sessionMeasure.FromPoint.Coordinate[DatCoordinate.Axis.North];
                            // The third point is skipped if it coincides, in either system, with
                            // the first or the second point.
                            if ((Tool.EqualsLazy(e1_p1, e1_p3) && Tool.EqualsLazy(n1_p1, n1_p3)) ||
                                (Tool.EqualsLazy(e2_p1, e2_p3) && Tool.EqualsLazy(n2_p1, n2_p3)) || 
                                (Tool.EqualsLazy(e1_p2, e1_p3) && Tool.EqualsLazy(n1_p2, n1_p3)) ||
                                (Tool.EqualsLazy(e2_p2, e2_p3) && Tool.EqualsLazy(n2_p2, n2_p3)))
                            {
                                continue;
                            }
                        }
                        commonPointCount++;
                    }
                    if (commonPointCount >= 3) break;
                }
                // Fewer than three distinct common points leave the session without parameters and
                // without a message.
                if (commonPointCount < 3) return;

                e1_Centroid = (e1_p1 + e1_p2 + e1_p3) / 3;
                n1_Centroid = (n1_p1 + n1_p2 + n1_p3) / 3;

                e1_p1 = e1_p1 - e1_Centroid;
                e1_p2 = e1_p2 - e1_Centroid;
                e1_p3 = e1_p3 - e1_Centroid;
                n1_p1 = n1_p1 - n1_Centroid;
                n1_p2 = n1_p2 - n1_Centroid;
                n1_p3 = n1_p3 - n1_Centroid;

                e2_Centroid = (e2_p1 + e2_p2 + e2_p3) / 3;
                n2_Centroid = (n2_p1 + n2_p2 + n2_p3) / 3;

                e2_p1 = e2_p1 - e2_Centroid;
                e2_p2 = e2_p2 - e2_Centroid;
                e2_p3 = e2_p3 - e2_Centroid;
                n2_p1 = n2_p1 - n2_Centroid;
                n2_p2 = n2_p2 - n2_Centroid;
                n2_p3 = n2_p3 - n2_Centroid;

                // Columns: 0 dE, 1 dN, 3 and 4 for the east equations, 2 and 5 for the north
                // equations. Each point fills one east row and one north row.
                Matrix A = Matrix.CreateMatrix(MatrixType.Double, 6, 6);
                Matrix L = Matrix.CreateMatrix(MatrixType.Double, 6, 1);

                A.set_Data(0, 4, e2_p1);
                A.set_Data(0, 3, n2_p1);
                A.set_Data(0, 0, 1);
                A.set_Data(1, 2, -e2_p1);
                A.set_Data(1, 5, n2_p1);

                A.set_Data(1, 1, 1);
                A.set_Data(2, 4, e2_p2);
                A.set_Data(2, 3, n2_p2);
                A.set_Data(2, 0, 1);
                A.set_Data(3, 2, -e2_p2);
                A.set_Data(3, 5, n2_p2);

                A.set_Data(3, 1, 1);
                A.set_Data(4, 4, e2_p3);
                A.set_Data(4, 3, n2_p3);
                A.set_Data(4, 0, 1);
                A.set_Data(5, 2, -e2_p3);
                A.set_Data(5, 5, n2_p3);

                A.set_Data(5, 1, 1);
                L.set_Data(0, 0, e1_p1);
                L.set_Data(1, 0, n1_p1);
                L.set_Data(2, 0, e1_p2);
                L.set_Data(3, 0, n1_p2);
                L.set_Data(4, 0, e1_p3);
                L.set_Data(5, 0, n1_p3);

                Matrix AT_A = A.Transpose();
                Matrix MT = AT_A * A;
                Matrix N = MT.Invert();
                Matrix NAT = N * AT_A;
                Matrix NAT_L = NAT * L;

                double deltaE = NAT_L.get_Data(0, 0);
                double deltaN = NAT_L.get_Data(1, 0);
                // Each axis gets its own rotation and scale from its pair of coefficients. An
                // identity mapping has x4 = x5 = 1 and x2 = x3 = 0, which gives rotations of 0 and
                // scales of 1.
                double rot1 = Math.Atan2(NAT_L.get_Data(2, 0), NAT_L.get_Data(4, 0));
                double rot2 = Math.Atan2(NAT_L.get_Data(3, 0), NAT_L.get_Data(5, 0));
                double scaleE = Math.Sqrt(NAT_L.get_Data(4, 0) * NAT_L.get_Data(4, 0) + NAT_L.get_Data(2, 0) * NAT_L.get_Data(2, 0));
                double scaleN = Math.Sqrt(NAT_L.get_Data(5, 0) * NAT_L.get_Data(5, 0) + NAT_L.get_Data(3, 0) * NAT_L.get_Data(3, 0));

                StoreCalculatedTransformationParameter(session, deltaE, deltaN, rot1, rot2, scaleE, scaleN);

                CalculateApproximateCoordinateByCentreGravity(session, e1_Centroid, n1_Centroid, e2_Centroid, n2_Centroid);
            }
            catch (Exceptions.ApproximationException exception)
            {
                CalculationMessage message = new CalculationMessage(MessageLevel.Error, exception.Message);
                message.InsertElements(session.ID, ElementType.Session);
                calculationMessages.Add(message);
                return;
            }
        }

        /// <summary>
        /// Runs one approximation pass over all sessions and reports whether another pass is
        /// needed. Session counts from CountSessions are taken before and after the pass. Which
        /// sums match decides the result, and whether the collected messages are published or
        /// discarded.
        /// </summary>
        internal override ApproximationCalculationStatus CalculatePlanimetry()
        {
            int oldAllCalculatedOrNotSessionCount = 0;
            int oldAllCalculatedOrNotFaultSessionCount = 0;
            int oldRestUncalculatedSessionCount;
            int oldUncalculatedSessionCount;
            int oldRestIteratedSessionCount;
            int oldIteratedSessionCount;
            approximateDatSessions.CountSessions(out oldRestUncalculatedSessionCount, out oldUncalculatedSessionCount, out oldRestIteratedSessionCount, out oldIteratedSessionCount);
            // Old total of uncalculated plus iterated sessions, compared after the pass to see
            // whether anything changed.
            oldAllCalculatedOrNotSessionCount = oldUncalculatedSessionCount + oldIteratedSessionCount;

            // Old total of the remaining counts, compared after the pass to detect completion.
            oldAllCalculatedOrNotFaultSessionCount = oldRestUncalculatedSessionCount + oldRestIteratedSessionCount;

            foreach (DatSession session in approximateDatSessions.Values)
            {
                // SWA sessions are oriented once. GPS and SKA sessions are transformed only when
                // the inherited check allows it. Other session types are skipped.
                switch (session.Type)
                {
                    case DatTypeSession.SWA:
                        if (!session.IsOrientationCalculated)
                        {
                            CalculateOrientation(session);
                        }
                        break;
                    case DatTypeSession.GPS:
                        if (!session.IsTransformationCalculated && CanTransformationSessionBeComputed(session))
                        {
                            CalculateTransformation(session);
                        }
                        break;
                    case DatTypeSession.SKA:
                        if (!session.IsTransformationCalculated && CanTransformationSessionBeComputed(session))
                        {
                            CalculateTransformation(session);
                        }
                        break;
                }
                // previousSession holds the session handled just before the current one. It is
                // cleared after the loop so it does not point at a session once the pass is over.
                previousSession = session;
            }
            previousSession = null;

            int currentAllCalculatedOrNotSessionCount;
            int newRestUncalculatedSessionCount;
            int newUncalculatedSessionCount;
            int newRestIteratedSessionCount;
            int newIteratedSessionCount;
            approximateDatSessions.CountSessions(out newRestUncalculatedSessionCount, out newUncalculatedSessionCount, out newRestIteratedSessionCount, out newIteratedSessionCount);
            currentAllCalculatedOrNotSessionCount = newUncalculatedSessionCount + newIteratedSessionCount;
            // Finished: the new uncalculated-plus-iterated total equals the old remaining total.
            // Collected messages go to the project, followed by a project-level notice.
            if (currentAllCalculatedOrNotSessionCount == oldAllCalculatedOrNotFaultSessionCount)
            {
                foreach (CalculationMessage message in calculationMessages)
                {
                    project.InsertMessage(message);
                }
                calculationMessages.Clear();
                CalculationMessage calculationMessage = new CalculationMessage(MessageLevel.Notice, Properties.Resources.NoticeApproximationPlanimetryAllSessionsComputed);
                calculationMessage.InsertElements(project.ID, ElementType.Project);
                project.InsertMessage(calculationMessage);

                return ApproximationCalculationStatus.AllFinished;
            }
            else if (oldAllCalculatedOrNotSessionCount == currentAllCalculatedOrNotSessionCount)
            {
                // No progress: the total is unchanged by the pass. Messages are published, then
                // one error lists the sessions still lacking an orientation or a transformation.
                foreach (CalculationMessage message in calculationMessages)
                {
                    project.InsertMessage(message);
                }
                calculationMessages.Clear();
                CalculationMessage calculationMessage = new CalculationMessage(MessageLevel.Error, Properties.Resources.ExceptionPlanimetryApproximationFailed);
                int counter = 0;
                foreach (DatSession session in approximateDatSessions.Values)
                {

                    if (session.IsTerrestrialSession && !session.IsOrientationCalculated)
                    {
                        calculationMessage.InsertElements( session.ID, ElementType.Session);
                        counter++;
                    }
                    else if (session.IsGpsSession && !session.IsTransformationCalculated)
                    {
                        calculationMessage.InsertElements(session.ID, ElementType.Session);
                        counter++;
                    }
                    else if (session.IsDigitalisationSession && !session.IsTransformationCalculated)
                    {
                        calculationMessage.InsertElements(session.ID, ElementType.Session);
                        counter++;
                    }
                    // The listing stops after 51 sessions, because the break happens only once the
                    // counter exceeds 50.
                    if (counter > 50) break;
                }
                project.InsertMessage(calculationMessage);
                return ApproximationCalculationStatus.NotAllFinished;
            }
            else
            {
                // Progress without completion: this pass's messages are dropped and Continue is
                // returned, so any further pass starts with an empty message list.
                calculationMessages.Clear();
                return ApproximationCalculationStatus.Continue;
            }
        }
    }
}
