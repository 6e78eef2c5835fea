// Stand-in for the survey API's calculation of a calculation project: its tachymeter sessions go to the point calculation (part 034), the results back onto the project's records.
using System;
using System.Collections.Generic;
using System.Data;
using System.IO;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.UnitSupport;
using Autodesk.Map.IM.Forms;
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

        /// <summary>The field points of the last built calculation, by FID.</summary>
        private readonly Dictionary<long, SurveyFieldPoint> fieldPoints = new Dictionary<long, SurveyFieldPoint>();

        /// <param name="project">The calculation project, in its document's connection.</param>
        /// <param name="documents">The open documents: the point searches look through them; the calculation reads only the project's own.</param>
        public SurveyCalculation(SurveyCalculationProject project, DocumentCollection documents)
        {
            this.project = project;
            connection = project.Connection;
        }

        /// <summary>Approximate positions and heights of the project's new points, written onto their field points.</summary>
        public void CalculateApproximate()
        {
            ProProject calculation = Build();
            Run(calculation, () => Approximate(calculation));
            WriteBack(calculation, c => c.EastingApproximation, c => c.NorthingApproximation, c => c.HeightApproximation);
        }

        /// <summary>
        /// Adjusts the project's network from a fresh approximation, writes the adjusted coordinates
        /// onto the new points and saves the calculation with its results into the document.
        /// </summary>
        public void CalculateCompensation()
        {
            ProProject calculation = Build();
            Run(calculation, () =>
            {
                Approximate(calculation);
                if (project.CalculatePlanimetry)
                {
                    calculation.Compensate(true);
                }

                if (project.CalculateHeights)
                {
                    calculation.Compensate(false);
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

        /// <summary>The calculation's point of a field point: a fix point with its given coordinates, any other point unknown.</summary>
        private DatCoordinate Coordinate(ProProject calculation, long fid)
        {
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
