/*
 * This builder makes small survey networks for the point-calculation tests. Points, sessions and
 * measures are added to one ProProject, and each observation is derived from the true coordinates.
 * Measure ids and group ids are counters kept by each builder. Pointing puts a direction and an
 * optional distance under one new group id, and Measure also lets a test pass its own group id.
 * Every measure point wraps the same coordinate object, so clearing a coordinate after the
 * measures are built leaves the measures in place. TerrestrialNetwork builds the shared test
 * network this way and then clears its new points.
 */
using System;
using Autodesk.Map.IM.Data.UnitSupport;
using Autodesk.Map.IM.Modules.Survey.PointCalculation;

namespace Tests.PointCalculation
{
    /// <summary>Builds small survey networks with observations computed from true coordinates.</summary>
    internal sealed class NetworkBuilder
    {
        /// <summary>
        /// These unit definitions are shared by every observation and by the tests that call
        /// Measure directly.
        /// </summary>
        internal static readonly UnitDefinition Meter = UnitDefinitions.UnitDef(MeasuringUnit.Meter);
        internal static readonly UnitDefinition Radian = UnitDefinitions.UnitDef(MeasuringUnit.Radian);

        /// <summary>
        /// Measure ids advance on every Measure call. Group ids advance only in Pointing.
        /// </summary>
        private long nextMeasureId = 1;
        private long nextGroupId = 1;

        internal NetworkBuilder()
        {
            // Project 7 starts with this reduction system. One test swaps it for an unknown id to
            // get NoReductionSystemException.
            Project = new ProProject { ID = 7, Parameters = new Parameters { ReductionSystemID = "<SpecificReduction>CH1903LV95" } };
        }

        internal ProProject Project { get; }

        internal DatCoordinate Point(long id, double east, double north, double height, bool isFixed)
        {
            // A single flag fixes the point both in position and in height.
            var point = new DatCoordinate(id, east, north, height) { IsFixed = isFixed, IsAltimetryFixed = isFixed };
            Project.AddCoordinate(point);
            return point;
        }

        internal DatSession Session(long id, DatTypeSession type)
        {
            var session = new DatSession { ID = id, Type = type };
            Project.AddSession(session);
            return session;
        }

        /// <summary>
        /// The value and its standard deviation share one unit. A null target gives a measure with
        /// no ToPoint.
        /// </summary>
        internal DatMeasure Measure(DatSession session, DatTypeMeasure type, DatCoordinate from, DatCoordinate to, double value, double std, UnitDefinition unit, long groupId)
        {
            var measure = new DatMeasure
            {
                ID = nextMeasureId++,
                Type = type,
                GroupID = groupId,
                // Instrument and target are 1.6 m (± 1 mm) above their points, centred within 1 mm.
                FromPoint = Above(from),
                ToPoint = to == null ? null : Above(to),
                Observation = new ObservationValue(new DoubleUnitData(value, unit), new DoubleUnitData(std, unit)),
            };
            session.AddMeasure(measure);
            return measure;
        }

        /// <summary>
        /// A new MeasurePoint is made for each call, but every one holds the same DatCoordinate
        /// object.
        /// </summary>
        private static MeasurePoint Above(DatCoordinate point)
        {
            return new MeasurePoint
            {
                Coordinate = point,
                Height = new DoubleUnitData(1.6, Meter),
                StdHeight = new DoubleUnitData(0.001, Meter),
                EccentricityError = new DoubleUnitData(0.001, Meter),
            };
        }

        /// <summary>Adds a pointing from the station: a direction (bearing − orientation) and, if asked, the distance.</summary>
        internal void Pointing(DatSession session, DatCoordinate station, DatCoordinate target, double orientation, bool withDistance, double distanceError = 0)
        {
            // Both measures of this pointing share this group id.
            long group = nextGroupId++;
            double direction = Bearing(station, target) - orientation;
            // This wraps the direction into [0, 2π). For example, a bearing of 0.1 minus an
            // orientation of 0.4 gives −0.3; Floor(−0.3 / 6.2832) is −1, so the direction becomes
            // −0.3 + 6.2832 = 5.9832.
            direction -= Math.Floor(direction / (2 * Math.PI)) * 2 * Math.PI;
            // The direction gets a standard deviation of 5e-6 rad. The distance below gets 3 mm,
            // and distanceError adds a deliberate offset so the observations do not fit perfectly.
            Measure(session, DatTypeMeasure.Direction_Angle, station, target, direction, 5e-6, Radian, group);
            if (withDistance)
            {
                Measure(session, DatTypeMeasure.Horizontal_Distance, station, target, Distance(station, target) + distanceError, 0.003, Meter, group);
            }
        }

        internal static double Bearing(DatCoordinate from, DatCoordinate to)
        {
            // Passing the east difference first measures the angle from north towards east. For
            // example, A→B with dE = 200 and dN = 0 gives π/2, and negative results are moved into
            // [0, 2π).
            double bearing = Math.Atan2(to.Easting - from.Easting, to.Northing - from.Northing);
            return bearing < 0 ? bearing + 2 * Math.PI : bearing;
        }

        internal static double Distance(DatCoordinate from, DatCoordinate to)
        {
            // Only east and north count, so heights, even NaN ones, do not affect it. For example,
            // A→P1 gives √(100² + 80²) ≈ 128.06.
            return Math.Sqrt(Math.Pow(to.Easting - from.Easting, 2) + Math.Pow(to.Northing - from.Northing, 2));
        }

        /// <summary>
        /// Two stations on fixed points A and B see the fixed point C and two new points P1 and
        /// P2 (directions and distances); the new points' given coordinates are their true ones,
        /// and they are not fixed.
        /// </summary>
        internal static NetworkBuilder TerrestrialNetwork(out DatCoordinate p1, out DatCoordinate p2)
        {
            var network = new NetworkBuilder();
            DatCoordinate a = network.Point(1, 2600000, 1200000, 500, true);
            DatCoordinate b = network.Point(2, 2600200, 1200000, 500, true);
            DatCoordinate c = network.Point(3, 2600000, 1200200, 500, true);
            p1 = network.Point(11, 2600100, 1200080, double.NaN, false);
            p2 = network.Point(12, 2600150, 1200150, double.NaN, false);
            DatSession atA = network.Session(101, DatTypeSession.Terrestrial);
            network.Pointing(atA, a, b, 0.4, false);
            network.Pointing(atA, a, c, 0.4, false);
            // A→P1 is observed 2 mm too long and B→P2 1 mm too short. With four directions and two
            // distances per station, the network holds 12 measures.
            network.Pointing(atA, a, p1, 0.4, true, 0.002);
            network.Pointing(atA, a, p2, 0.4, true);
            DatSession atB = network.Session(102, DatTypeSession.Terrestrial);
            network.Pointing(atB, b, a, 2.0, false);
            network.Pointing(atB, b, c, 2.0, false);
            network.Pointing(atB, b, p1, 2.0, true);
            network.Pointing(atB, b, p2, 2.0, true, -0.001);
            // The true positions stay only in the test's hands; the calculation starts from nothing.
            p1.Easting = p1.Northing = double.NaN;
            p2.Easting = p2.Northing = double.NaN;
            return network;
        }
    }
}
