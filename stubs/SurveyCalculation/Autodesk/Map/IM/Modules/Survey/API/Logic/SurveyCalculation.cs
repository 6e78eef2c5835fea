// Stand-in for the survey API's calculation of a calculation project: its tachymeter sessions go to the point calculation (part 034), the results back onto the project's records.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using System.Linq;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.UnitSupport;
using Autodesk.Map.IM.Data.Util;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Modules.Survey.API.BusinessLayer;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.API.Exceptions;
using Autodesk.Map.IM.Modules.Survey.PointCalculation;
using Autodesk.Map.IM.Modules.Survey.PointCalculation.Exceptions;

namespace Autodesk.Map.IM.Modules.Survey.API.Logic
{
    public class SurveyCalculation
    {
        // Kinds of distance and vertical angle elements, numbered as the import API numbers them.
        private const long SlopeDistance = 2, HorizontalDistance = 4, ElevationAngle = 5, ZenithAngle = 14, NadirAngle = 15;

        private readonly SurveyCalculationProject project;

        private readonly TBConnection connection;

        private readonly Documents documents;

        /// <summary>The field points of the last built calculation, by FID.</summary>
        private readonly Dictionary<long, SurveyFieldPoint> fieldPoints = new Dictionary<long, SurveyFieldPoint>();

        /// <param name="project">The calculation project, in its document's connection.</param>
        /// <param name="documents">The open documents: the point searches look through them; the calculation reads only the project's own.</param>
        public SurveyCalculation(SurveyCalculationProject project, Documents documents)
        {
            this.project = project;
            connection = project.Connection;
            this.documents = documents;
        }

        /// <summary>Approximate positions and heights of the project's new points, written onto their field points.</summary>
        public void CalculateApproximate()
        {
            ProProject calculation = Build();
            Run(calculation, () => Approximate(calculation));
            WriteBack(calculation, c => c.EastingApproximation, c => c.NorthingApproximation, c => c.HeightApproximation);
            // The step moves on only when the point calculation approximated every session of each kind calculated.
            bool succeeded = (!project.CalculatePlanimetry || calculation.approximationHorizontalDone) && (!project.CalculateHeights || calculation.approximationVerticalDone);
            if (!succeeded && project.CurrentCalculationStep >= CalculationSteps.ApproximationSucceed)
            {
                // A failed approximation takes the project back before it: to the step the approximation page reads as not yet approximated, where it disables the pages that follow.
                project.CurrentCalculationStep = CalculationSteps.ComputePlaneCoordinates;
            }

            Reach(succeeded ? CalculationSteps.ApproximationSucceed : project.CurrentCalculationStep);
        }

        /// <summary>
        /// Adjusts the project's network from a fresh approximation, writes the adjusted coordinates
        /// onto the new points and saves the calculation with its results into the document.
        /// </summary>
        public void CalculateCompensation()
        {
            ProProject calculation = Build();
            ResCompensation planimetry = null, altimetry = null;
            Run(calculation, () =>
            {
                Approximate(calculation);
                if (project.CalculatePlanimetry)
                {
                    planimetry = calculation.Compensate(true);
                }

                if (project.CalculateHeights)
                {
                    altimetry = calculation.Compensate(false);
                }
            });
            WriteBack(calculation, c => c.EastingCompensation, c => c.NorthingCompensation, c => c.HeightCompensation);

            // The point calculation's tables ship as its schema; they are made where the document lacks them.
            using (IDbCommand command = connection.CreateCommand())
            {
                command.CommandText = File.ReadAllText(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Schema", "PointCalculation.sql"));
                command.ExecuteNonQuery();
            }

            calculation.Save(connection);
            KeepResults(calculation, planimetry, altimetry);
            Reach(CalculationSteps.CalculationSucceed);
        }

        /// <summary>
        /// Searches the reference points of the project's measured points: a point is connected
        /// when its position is known (given, or calculated in another calculation project of the
        /// document under the same identifier); connected points become fix points.
        /// </summary>
        /// <param name="totalDetailPoints">The number of points connected.</param>
        /// <param name="connectingPoints">The points no reference was found for.</param>
        public void FindConnectingPoints(out int totalDetailPoints, out ICollection<SurveyConnectingPointMeta> connectingPoints)
        {
            totalDetailPoints = 0;
            var unconnected = new List<SurveyConnectingPointMeta>();
            foreach (SurveyFieldPoint point in new SurveyFieldPoints(connection, project))
            {
                if (!point.IsPlaniReferenceCompatible)
                {
                    SurveyCalculationPoint known = KnownPoint(point.Identifier);
                    if (known != null)
                    {
                        point.E = known.E;
                        point.N = known.N;
                        point.H = known.H;
                    }
                }

                if (point.IsPlaniReferenceCompatible)
                {
                    point.PlaniType = PointCalcType.FixPoint;
                    if (point.IsAltiReferenceCompatible)
                    {
                        point.AltiType = PointCalcType.FixPoint;
                    }

                    point.Save();
                    totalDetailPoints++;
                }
                else
                {
                    if (point.PlaniType == 0)
                    {
                        point.PlaniType = PointCalcType.NewPoint;
                        point.AltiType = PointCalcType.NewPoint;
                        point.Save();
                    }

                    unconnected.Add(new SurveyConnectingPointMeta(point, false));
                }
            }

            connectingPoints = unconnected;
            project.ResetFieldPointCache();
            Reach(totalDetailPoints > 0 ? CalculationSteps.ConnectionPointsFound : CalculationSteps.ImportMeasurementsFinished);
        }

        /// <summary>
        /// Joins the project's measured points that are the same point: points with the same
        /// identifier become one main point with the others as its children. When their field codes
        /// differ the handler decides; points whose positions lie further apart than the field
        /// code's tolerance are reported as critical pairs.
        /// </summary>
        public void FindIdenticalPoints(FieldCodeDiffersHandler fieldCodeDiffers, AddCriticalPointPairHandler addCriticalPointPair)
        {
            List<SurveyFieldPoint> points = new SurveyFieldPoints(connection, project).Where(p => p.IsMainPoint && p.Identifier != null).ToList();
            foreach (IGrouping<string, SurveyFieldPoint> same in points.GroupBy(p => p.Identifier).Where(g => g.Count() > 1))
            {
                SurveyFieldPoint main = same.First();
                foreach (SurveyFieldPoint child in same.Skip(1))
                {
                    if (main.FieldCode != child.FieldCode)
                    {
                        switch (fieldCodeDiffers(main.FID, main.Identifier, main.FieldCode, child.FID, child.Identifier, child.FieldCode))
                        {
                            case ConnectWhenFieldCodesAreNotIdentical.Abort:
                                throw new FindIdenticalPointsAbortException();
                            case ConnectWhenFieldCodesAreNotIdentical.NotIdentical:
                                continue;
                            case ConnectWhenFieldCodesAreNotIdentical.UseSecondPoint:
                                main.FieldCode = child.FieldCode;
                                break;
                        }
                    }

                    child.MainPointFID = main.FID;
                    child.Save();
                    if (TooFarApart(main, child))
                    {
                        addCriticalPointPair(new SurveyIdenticalPointPair(Measured(main), Measured(child), false));
                    }
                }

                main.Save();
            }

            project.ResetFieldPointCache();
            Reach(CalculationSteps.FindConnectingPoints);
        }

        /// <summary>
        /// Matches the project's new points with the existing points of the document (points
        /// calculated in other calculation projects) by identifier: a matched point takes the
        /// existing position; one further away than its field code's tolerance is a critical pair.
        /// </summary>
        public void FindExistingPoints(AddCriticalPointPairHandler addCriticalPointPair)
        {
            foreach (SurveyFieldPoint point in new SurveyFieldPoints(connection, project).Where(p => p.IsMainPoint && p.PlaniType == PointCalcType.NewPoint))
            {
                SurveyCalculationPoint existing = KnownPoint(point.Identifier);
                if (existing == null)
                {
                    continue;
                }

                SurveyFieldPoint existingPoint = existing.MainPoint;
                if (existingPoint != null && point.IsPlaniReferenceCompatible && TooFarApart(existingPoint, point))
                {
                    addCriticalPointPair(new SurveyIdenticalPointPair(new SurveyIdenticalPointPair.MeasuredPoint(existingPoint, null), Measured(point), true));
                }

                point.E = existing.E;
                point.N = existing.N;
                point.H = existing.H;
                point.Save();
            }

            project.ResetFieldPointCache();
            Reach(CalculationSteps.ConnectionPointsFixed);
        }

        /// <summary>The net plan: a line from the station to the target of each polar measurement whose two positions are known.</summary>
        public void BuildNetPlan(IStatusDisplay progress)
        {
            foreach (SurveySession session in SurveyDataObject.Select<SurveySession>(connection, s => s.ProjectFID == project.FID))
            {
                SurveyFieldPoint station = session.FieldPoint;
                if (station == null || !station.MainPoint.IsPlaniReferenceCompatible)
                {
                    continue;
                }

                foreach (SurveyMeasure measure in SurveyDataObject.Select<SurveyMeasure>(connection, m => m.SessionFID == session.FID))
                {
                    SurveyFieldPoint target = measure.FieldPoint.MainPoint;
                    SurveyNetplanLine existing = measure.NetplanLine;
                    if (existing != null)
                    {
                        existing.Delete();
                    }

                    if (target.IsPlaniReferenceCompatible)
                    {
                        SurveyNetplanLine.Create(connection, measure, station.MainPoint.E, station.MainPoint.N, target.E, target.N).Save();
                    }
                }
            }

            Reach(CalculationSteps.BuildNetPlan);
        }

        /// <summary>Moves the project on to the step, never back.</summary>
        private void Reach(CalculationSteps step)
        {
            if (project.CurrentCalculationStep < step)
            {
                project.CurrentCalculationStep = step;
            }

            project.Save();
        }

        /// <summary>The point calculated under the identifier in another calculation project of the document; null when none is.</summary>
        private SurveyCalculationPoint KnownPoint(string identifier)
        {
            return identifier == null ? null : SurveyDataObject.Select<SurveyCalculationPoint>(connection, p => p.ProjectFID != project.FID && p.Identifier == identifier).FirstOrDefault();
        }

        /// <summary>True when the field code's identical point tolerance is set and the two known positions lie further apart.</summary>
        private bool TooFarApart(SurveyFieldPoint first, SurveyFieldPoint second)
        {
            if (!first.IsPlaniReferenceCompatible || !second.IsPlaniReferenceCompatible)
            {
                return false;
            }

            SurveyProject surveyProject = Exists<SurveyProject>(project.ProjectFID) ? new SurveyProject(connection, project.ProjectFID) : null;
            SurveyFieldCodeList list = surveyProject == null ? null : surveyProject.FieldCodeList;
            SurveyFieldCode fieldCode = list == null ? null : list.SurveyFieldCodes[second.FieldCode];
            double tolerance = fieldCode == null ? 0.0 : fieldCode.IdenticalPointSearchTolerance;
            double distance = System.Math.Sqrt(System.Math.Pow(first.E - second.E, 2) + System.Math.Pow(first.N - second.N, 2));
            return tolerance > 0.0 && distance > tolerance;
        }

        private bool Exists<T>(long fid) where T : SurveyDataObject
        {
            return SurveyDataObject.Exists<T>(connection, fid);
        }

        /// <summary>The point with the first measurement that determines it (null when none does).</summary>
        private SurveyIdenticalPointPair.MeasuredPoint Measured(SurveyFieldPoint point)
        {
            return new SurveyIdenticalPointPair.MeasuredPoint(point, SurveyDataObject.Select<SurveyMeasure>(connection, m => m.FieldPointFID == point.FID).FirstOrDefault());
        }

        /// <summary>Keeps the results of the adjustment on the project: observation counts, calculated points, observation results and quality verdicts.</summary>
        private void KeepResults(ProProject calculation, ResCompensation planimetry, ResCompensation altimetry)
        {
            foreach (SurveyCalculationPoint old in new SurveyCalculationPoints(connection, project.FID))
            {
                old.Delete();
            }

            var measureResults = new Dictionary<long, SurveyMeasureBaseElement>();
            var pointResults = new Dictionary<long, SurveyCalculationPoint>();
            foreach (ResCompensation result in new[] { planimetry, altimetry }.Where(r => r != null))
            {
                foreach (ResCoordinate coordinate in result.ResultCoordinates)
                {
                    SurveyFieldPoint point;
                    if (!fieldPoints.TryGetValue(coordinate.Coordinate.ID, out point))
                    {
                        continue;
                    }

                    SurveyCalculationPoint calculated;
                    if (!pointResults.TryGetValue(point.FID, out calculated))
                    {
                        calculated = SurveyCalculationPoint.Create(connection, project, point);
                        pointResults.Add(point.FID, calculated);
                    }

                    if (result.IsHorizontal)
                    {
                        calculated.EMA = coordinate.EMA;
                        calculated.EMB = coordinate.EMB;
                        calculated.EMBEARING = coordinate.EllipseBearing;
                        calculated.NA = coordinate.NA;
                        calculated.NB = coordinate.NB;
                        calculated.NBEARING = coordinate.ReliabilityBearing;
                    }
                    else
                    {
                        calculated.EMH = coordinate.EMH;
                        calculated.NH = coordinate.NH;
                    }
                }

                foreach (ResMeasure measure in result.ResultMeasures)
                {
                    if (!SurveyDataObject.Exists<SurveyMeasureElement>(connection, measure.ID))
                    {
                        continue;
                    }

                    SurveyMeasureBaseElement element;
                    if (!measureResults.TryGetValue(measure.ID, out element))
                    {
                        element = SurveyDataObject.Select<SurveyMeasureBaseElement>(connection, e => e.FidMeasureElement == measure.ID).FirstOrDefault()
                                  ?? SurveyMeasureBaseElement.Create(connection, new SurveyMeasureElement(connection, measure.ID));
                        measureResults.Add(measure.ID, element);
                    }

                    element.VI = measure.VI;
                    element.NABLA = measure.NABLAI;
                    element.GI = measure.GI;
                    element.WI = measure.WI;
                    element.ZI = measure.ZI;
                }
            }

            foreach (SurveyCalculationPoint point in pointResults.Values)
            {
                point.Save();
            }

            foreach (SurveyMeasureBaseElement element in measureResults.Values)
            {
                element.Save();
            }

            double maxWi = calculation.Parameters.MaxWi;
            project.NumberOfObservationsPlan = planimetry == null ? 0 : (int)planimetry.MeasureCount;
            project.NumberOfObservationsAlt = altimetry == null ? 0 : (int)altimetry.MeasureCountForAlt;
            project.CompensationResultPlanimetry = planimetry == null ? null : Verdicts(new SurveyCompensationResultPlanimetry(), planimetry, maxWi, measureResults, pointResults, true);
            project.CompensationResultAltimetry = altimetry == null ? null : Verdicts(new SurveyCompensationResultAltimetry(), altimetry, maxWi, measureResults, pointResults, false);
        }

        /// <summary>
        /// The verdicts of an adjustment: the global test passes at 5 % significance; normalized
        /// residuals must stay within the parameters' maximum; an observation without redundancy
        /// (local reliability 0) is uncontrolled; a coordinate with an infinite reliability is not
        /// controlled. No tolerance is given for the precision of coordinates. Each adjustment is
        /// judged by its own observations and points only.
        /// </summary>
        private static T Verdicts<T>(T indicators, ResCompensation result, double maxWi, Dictionary<long, SurveyMeasureBaseElement> measures,
                                       Dictionary<long, SurveyCalculationPoint> points, bool horizontal) where T : SurveyCompensationIndicators
        {
            List<SurveyMeasureBaseElement> elements = result.ResultMeasures.Where(m => measures.ContainsKey(m.ID)).Select(m => measures[m.ID]).Where(m => m.WI != double.MinValue).ToList();
            double chi2 = horizontal ? result.Chi2Test : result.Chi2TestForAlt;
            indicators.Chi2Test = double.IsNaN(chi2) ? SurveyCompensationResult.NoMeasurementsFound
                : chi2 >= 0.05 ? SurveyCompensationResult.SpecifiedCriterionNotMissed : SurveyCompensationResult.SpecifiedCriterionMissed;
            List<SurveyMeasureBaseElement> bad = elements.Where(m => System.Math.Abs(m.WI) > maxWi).OrderByDescending(m => System.Math.Abs(m.WI)).ToList();
            indicators.NormalizedResidual = elements.Count == 0 ? SurveyCompensationResult.NoMeasurementsFound
                : bad.Count > 0 ? SurveyCompensationResult.SpecifiedCriterionMissed : SurveyCompensationResult.SpecifiedCriterionNotMissed;
            foreach (SurveyMeasureBaseElement element in bad)
            {
                indicators.NormalizedResidualMaxList.Add(element);
            }

            List<SurveyMeasureBaseElement> uncontrolled = elements.Where(m => m.ZI == 0.0).ToList();
            indicators.LocalReliability = elements.Count == 0 ? SurveyCompensationResult.NoMeasurementsFound
                : uncontrolled.Count > 0 ? SurveyCompensationResult.SpecifiedCriterionMissed : SurveyCompensationResult.SpecifiedCriterionNotMissed;
            foreach (SurveyMeasureBaseElement element in uncontrolled)
            {
                indicators.LocalReliabilityMaxList.Add(element);
            }

            List<SurveyCalculationPoint> calculated = result.ResultCoordinates.Where(c => points.ContainsKey(c.Coordinate.ID)).Select(c => points[c.Coordinate.ID]).ToList();
            indicators.CoordPrecision = calculated.Count == 0 ? SurveyCompensationResult.NoMeasurementsFound : SurveyCompensationResult.SpecifiedCriterionNotMissed;
            indicators.CoordReliabilityNoTolerance = true;
            bool infinite = calculated.Any(p => horizontal ? double.IsInfinity(p.NA) || double.IsNaN(p.NA) : double.IsInfinity(p.NH) || double.IsNaN(p.NH));
            indicators.CoordReliabilityInfinite = infinite;
            indicators.CoordReliability = calculated.Count == 0 ? SurveyCompensationResult.NoMeasurementsFound
                : infinite ? SurveyCompensationResult.SpecifiedCriterionMissed : SurveyCompensationResult.SpecifiedCriterionNotMissed;
            return indicators;
        }

        private void Approximate(ProProject calculation)
        {
            if (project.CalculatePlanimetry)
            {
                calculation.Approximate(Determinations.PlanimetryWithoutDistanceReduction);
            }

            if (project.CalculateHeights)
            {
                calculation.Approximate(Determinations.AltimetryWithoutDistanceReduction);
            }
        }

        /// <summary>Runs a step; its messages go to the project, and faulty data is reported as survey data that does not allow it.</summary>
        private void Run(ProProject calculation, Action step)
        {
            try
            {
                step();
            }
            catch (PointCalculateDataException e)
            {
                throw new SurveyDataException(e.Message, e);
            }
            finally
            {
                project.Messages.Clear();
                foreach (CalculationMessage message in calculation.Messages)
                {
                    // Both kinds of level list notice, warning and error in this order.
                    project.Messages.Add(new SurveyMessage((SurveyMessage.SurveyMessageLevel)message.Level, message.Text));
                }
            }
        }

        /// <summary>The project's tachymeter sessions as point calculation: field points, set-ups and their observations.</summary>
        private ProProject Build()
        {
            fieldPoints.Clear();
            ProProject calculation = new ProProject { ID = project.FID, Parameters = new Parameters { ReductionSystemID = project.ReductionSystemID } };
            UnitDefinition documentLength = UnitDefinitions.UnitDef(connection.GetUnit(MeasuringUnitType.Length));
            foreach (SurveySession session in SurveyDataObject.Select<SurveySession>(connection, s => s.ProjectFID == project.FID
                && (s.Type == SurveySessionType.Tachymeter || s.Type == SurveySessionType.TachymeterNextGen)))
            {
                SurveyInstrument instrument = session.Instrument;
                UnitDefinition length = UnitDefinitions.UnitDef(instrument.DistanceUnit);
                UnitDefinition angle = UnitDefinitions.UnitDef(instrument.AngleUnit);
                UnitDefinition radian = UnitDefinitions.UnitDef(MeasuringUnit.Radian);
                DatSession datSession = new DatSession { ID = session.FID, Type = DatTypeSession.Terrestrial };
                calculation.AddSession(datSession);
                DatCoordinate station = Coordinate(calculation, session.FieldPointFID);
                foreach (SurveyMeasure measure in SurveyDataObject.Select<SurveyMeasure>(connection, m => m.SessionFID == session.FID))
                {
                    DatCoordinate target = Coordinate(calculation, measure.FieldPointFID);
                    Func<MeasurePoint> from = () => Point(station, session.InstrumentHeight, session.CenteringError, instrument.StdHeight, documentLength, length);
                    Func<MeasurePoint> to = () => Point(target, measure.TargetHeight, session.CenteringError, instrument.StdHeight, documentLength, length);
                    Action<SurveyMeasureElement, DatTypeMeasure, double, double, UnitDefinition, UnitDefinition> add = (element, type, value, std, unit, stdUnit) =>
                        datSession.AddMeasure(new DatMeasure
                        {
                            ID = element.FID,
                            Type = type,
                            GroupID = measure.FID,
                            FromPoint = from(),
                            ToPoint = to(),
                            Observation = new ObservationValue(new DoubleUnitData(Known(value), unit), new DoubleUnitData(std, stdUnit)),
                        });

                    // SurveyTachymeterMeasure makes its elements in this order: distance, horizontal
                    // angle, vertical angle, height difference.
                    List<SurveyMeasureElement> elements = SurveyDataObject.Select<SurveyMeasureElement>(connection, e => e.MeasureFID == measure.FID);
                    SurveyMeasureElement distance = elements[0], direction = elements[1], vertical = elements[2], heightDifference = elements[3];
                    if (distance.Active && (Kind(distance) == SlopeDistance || Kind(distance) == HorizontalDistance))
                    {
                        double std = instrument.ParamA + instrument.ParamC * 1e-6 * distance.ObservationMeas;
                        add(distance, Kind(distance) == SlopeDistance ? DatTypeMeasure.Slope_Distance : DatTypeMeasure.Horizontal_Distance, distance.ObservationMeas, std, length, length);
                    }

                    if (direction.Active)
                    {
                        add(direction, DatTypeMeasure.Direction_Angle, direction.ObservationMeas, instrument.StdHzAngle, angle, angle);
                    }

                    if (vertical.Active && (Kind(vertical) == ZenithAngle || Kind(vertical) == NadirAngle || Kind(vertical) == ElevationAngle))
                    {
                        // The calculation takes vertical angles as elevation angles.
                        double value = Conversion.FromUnitToUnit(Known(vertical.ObservationMeas), instrument.AngleUnit, MeasuringUnit.Radian);
                        double elevation = Kind(vertical) == ZenithAngle ? System.Math.PI / 2 - value : Kind(vertical) == NadirAngle ? value - System.Math.PI / 2 : value;
                        add(vertical, DatTypeMeasure.Vertical_Angle, elevation, instrument.StdVAngle, radian, angle);
                    }

                    if (heightDifference.Active)
                    {
                        add(heightDifference, DatTypeMeasure.Height_Difference, heightDifference.ObservationMeas, instrument.StdHeightDifference, length, length);
                    }
                }
            }

            return calculation;
        }

        private static long Kind(SurveyMeasureElement element)
        {
            return element.Type == null ? 0 : Convert.ToInt64(element.Type);
        }

        /// <summary>The calculation's point of a field point, that is of its main point: a fix point with its given coordinates, any other point unknown.</summary>
        private DatCoordinate Coordinate(ProProject calculation, long fid)
        {
            fid = new SurveyFieldPoint(connection, fid).MainPoint.FID;
            if (calculation.ContainsCoordinate(fid))
            {
                return calculation.GetCoordinate(fid);
            }

            SurveyFieldPoint point = new SurveyFieldPoint(connection, fid);
            fieldPoints.Add(fid, point);
            bool isFixed = point.PlaniType == PointCalcType.FixPoint, isAltimetryFixed = point.AltiType == PointCalcType.FixPoint;
            DatCoordinate coordinate = new DatCoordinate(fid, isFixed ? Known(point.E) : double.NaN, isFixed ? Known(point.N) : double.NaN, isAltimetryFixed ? Known(point.H) : double.NaN)
            {
                Name = point.Identifier,
                IsFixed = isFixed,
                IsAltimetryFixed = isAltimetryFixed,
            };
            calculation.AddCoordinate(coordinate);
            return coordinate;
        }

        /// <summary>An instrument or target set up above a point: its height and centring.</summary>
        private static MeasurePoint Point(DatCoordinate coordinate, double height, double centeringError, double stdHeight, UnitDefinition documentLength, UnitDefinition instrumentLength)
        {
            MeasurePoint point = new MeasurePoint { Coordinate = coordinate, StdHeight = new DoubleUnitData(stdHeight, instrumentLength) };
            if (height != double.MinValue)
            {
                point.Height = new DoubleUnitData(height, documentLength);
            }

            if (centeringError != double.MinValue)
            {
                point.EccentricityError = new DoubleUnitData(centeringError, documentLength);
            }

            return point;
        }

        /// <summary>A value of the survey records, where double.MinValue stands for none.</summary>
        private static double Known(double value)
        {
            return value == double.MinValue ? double.NaN : value;
        }

        /// <summary>Writes the calculated position and height of each point that is not fixed onto its field point.</summary>
        private void WriteBack(ProProject calculation, Func<DatCoordinate, double> easting, Func<DatCoordinate, double> northing, Func<DatCoordinate, double> height)
        {
            foreach (SurveyFieldPoint point in fieldPoints.Values)
            {
                DatCoordinate coordinate = calculation.GetCoordinate(point.FID);
                if (!coordinate.IsFixed && !double.IsNaN(easting(coordinate)) && !double.IsNaN(northing(coordinate)))
                {
                    point.E = easting(coordinate);
                    point.N = northing(coordinate);
                }

                if (!coordinate.IsAltimetryFixed && !double.IsNaN(height(coordinate)))
                {
                    point.H = height(coordinate);
                }

                point.Save();
            }
        }
    }
}
