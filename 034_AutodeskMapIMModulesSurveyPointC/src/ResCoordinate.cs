/*
 * Holds the adjustment result for one point and writes it as one row. The constructor copies the
 * point's ID and sets every numeric result to NaN, and the adjustment fills values through the
 * internal setters. Save then inserts them, together with the linked measure IDs and the control
 * distance result, into the table that the point's project names.
 */
namespace Autodesk.Map.IM.Modules.Survey.PointCalculation
{
    using System;
    using System.Data;
    using Autodesk.Map.IM.Data;
    using Autodesk.Map.IM.Exception;
    using Autodesk.Map.IM.Modules.Survey.PointCalculation.Exceptions;
    using Autodesk.Map.IM.Modules.Survey.PointCalculation.Util;

    /// <summary>
    /// Result of the adjustment for one point: the adjusted coordinates, the error ellipse (EMA,
    /// EMB and its bearing) or height error (EMH), and the reliability (NA, NB, NH) with the
    /// measures that cause it. Lengths in meters, bearings in radians.
    /// </summary>
    public class ResCoordinate
    {
        internal ResCoordinate(DatCoordinate coordinate)
        {
            // Null throws at once, and the reference is required because Save reads the table name
            // through Coordinate.Project.
            Coordinate = coordinate ?? throw new ArgumentNullException("coordinate");
            ID = coordinate.ID;
            // NaN marks a value the adjustment never set, and Save hands whatever is held here,
            // NaN included, to its parameter.
            EastingCompensation = double.NaN;
            NorthingCompensation = double.NaN;
            HeightCompensation = double.NaN;
            EMA = double.NaN;
            EMB = double.NaN;
            EllipseBearing = double.NaN;
            EMH = double.NaN;
            NA = double.NaN;
            NB = double.NaN;
            ReliabilityBearing = double.NaN;
            NH = double.NaN;
        }

        /// <summary>
        /// Copied from the coordinate at construction. The internal setter lets it differ from
        /// Coordinate.ID later, and Save writes this value, not Coordinate.ID.
        /// </summary>
        public long ID { get; internal set; }

        public DatCoordinate Coordinate { get; private set; }

        public double EastingCompensation { get; internal set; }

        public double NorthingCompensation { get; internal set; }

        public double HeightCompensation { get; internal set; }

        public double EMA { get; internal set; }

        public double EMB { get; internal set; }

        public double EllipseBearing { get; internal set; }

        public double EMH { get; internal set; }

        public double NA { get; internal set; }

        public double NB { get; internal set; }

        public double ReliabilityBearing { get; internal set; }

        public double NH { get; internal set; }

        /// <summary>
        /// Null when no measure is linked, and Save then passes null for its id column instead of
        /// reading ID.
        /// </summary>
        public DatMeasure MeasureForNA { get; internal set; }

        public DatMeasure MeasureForNB { get; internal set; }

        public DatMeasure MeasureForNH { get; internal set; }

        /// <summary>
        /// The constructor does not set it, so it holds the enum's zero value until assigned, and
        /// Save writes it as its integer.
        /// </summary>
        public ControlDistanceResultType ControlDistanceResultType { get; internal set; }

        /// <summary>Writes the result into the coordinate result table.</summary>
        public void Save(TBConnection connection)
        {
            // Only IMException is caught and rewrapped; any other exception from the command
            // passes up unchanged.
            try
            {
                using (IDbCommand cmd = connection.CreateCommand())
                {
                    // Only the table name is concatenated into the SQL, while every value goes
                    // through the named parameter with the same spelling in the VALUES list.
                    cmd.CommandText = "INSERT INTO " + Coordinate.Project.Parameters.ResCoordinate +
                        " (id, easting, northing, height, ema, emb, ellipse_bearing, emh, na, nb, reliability_bearing, nh, id_measure_na, id_measure_nb, id_measure_nh, control_distance_result)" +
                        " VALUES (@id, @easting, @northing, @height, @ema, @emb, @ellipse_bearing, @emh, @na, @nb, @reliability_bearing, @nh, @id_measure_na, @id_measure_nb, @id_measure_nh, @control_distance_result)";
                    CommandParameters.Add(cmd, "@id", ID);
                    CommandParameters.Add(cmd, "@easting", EastingCompensation);
                    CommandParameters.Add(cmd, "@northing", NorthingCompensation);
                    CommandParameters.Add(cmd, "@height", HeightCompensation);
                    CommandParameters.Add(cmd, "@ema", EMA);
                    CommandParameters.Add(cmd, "@emb", EMB);
                    CommandParameters.Add(cmd, "@ellipse_bearing", EllipseBearing);
                    CommandParameters.Add(cmd, "@emh", EMH);
                    CommandParameters.Add(cmd, "@na", NA);
                    CommandParameters.Add(cmd, "@nb", NB);
                    CommandParameters.Add(cmd, "@reliability_bearing", ReliabilityBearing);
                    CommandParameters.Add(cmd, "@nh", NH);
                    // The (object) cast gives both branches of the conditional one type, so a
                    // missing measure reaches the parameter as null.
                    CommandParameters.Add(cmd, "@id_measure_na", MeasureForNA == null ? (object)null : MeasureForNA.ID);
                    CommandParameters.Add(cmd, "@id_measure_nb", MeasureForNB == null ? (object)null : MeasureForNB.ID);
                    CommandParameters.Add(cmd, "@id_measure_nh", MeasureForNH == null ? (object)null : MeasureForNH.ID);
                    CommandParameters.Add(cmd, "@control_distance_result", (int)ControlDistanceResultType);
                    // Inserts one row per call, so saving the same result twice inserts it twice.
                    cmd.ExecuteNonQuery();
                }
            }
            catch (IMException e)
            {
                // Keeps the message and passes the original exception on as the inner exception.
                throw new PersistenceException(e.Message, e);
            }
        }
    }
}
