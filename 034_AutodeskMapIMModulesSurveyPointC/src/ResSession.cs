/*
 * Holds the adjustment result for one session and writes it as one row. The constructor copies the
 * session's ID and sets every parameter and standard deviation to NaN. The adjustment fills the
 * ones the session uses through internal setters, and Save inserts all twenty values, plus the ID,
 * into the table that the session's project names.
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
    /// Result of the adjustment for one session: its orientation, or its transformation
    /// parameters, each with its standard deviation (lengths in meters, angles in radians). A
    /// value the session does not use stays NaN.
    /// </summary>
    public class ResSession
    {
        internal ResSession(DatSession session)
        {
            // Null throws at once, and the reference is required because Save reads the table name
            // through Session.Project.
            Session = session ?? throw new ArgumentNullException("session");
            ID = session.ID;
            // Each value is paired with its Std standard deviation, and every pair starts as NaN.
            // A pair the adjustment leaves unset reaches Save's parameters as NaN, so a reader of
            // the row has to treat NaN as not computed.
            Orientation = double.NaN;
            StdOrientation = double.NaN;
            DeltaE = double.NaN;
            StdDeltaE = double.NaN;
            DeltaN = double.NaN;
            StdDeltaN = double.NaN;
            Rot1 = double.NaN;
            StdRot1 = double.NaN;
            Rot2 = double.NaN;
            StdRot2 = double.NaN;
            ScaleE = double.NaN;
            StdScaleE = double.NaN;
            ScaleN = double.NaN;
            StdScaleN = double.NaN;
            RotE = double.NaN;
            StdRotE = double.NaN;
            RotN = double.NaN;
            StdRotN = double.NaN;
            DeltaH = double.NaN;
            StdDeltaH = double.NaN;
        }

        /// <summary>
        /// Copied from the session at construction. Save writes this value, which the internal
        /// setter can make differ from Session.ID.
        /// </summary>
        public long ID { get; internal set; }

        public DatSession Session { get; private set; }

        public double Orientation { get; internal set; }

        public double StdOrientation { get; internal set; }

        public double DeltaE { get; internal set; }

        public double StdDeltaE { get; internal set; }

        public double DeltaN { get; internal set; }

        public double StdDeltaN { get; internal set; }

        public double Rot1 { get; internal set; }

        public double StdRot1 { get; internal set; }

        public double Rot2 { get; internal set; }

        public double StdRot2 { get; internal set; }

        public double ScaleE { get; internal set; }

        public double StdScaleE { get; internal set; }

        public double ScaleN { get; internal set; }

        public double StdScaleN { get; internal set; }

        public double RotE { get; internal set; }

        public double StdRotE { get; internal set; }

        public double RotN { get; internal set; }

        public double StdRotN { get; internal set; }

        public double DeltaH { get; internal set; }

        public double StdDeltaH { get; internal set; }

        /// <summary>Writes the result into the session result table.</summary>
        public void Save(TBConnection connection)
        {
            // Only IMException is converted to PersistenceException; other exceptions pass up
            // unchanged.
            try
            {
                using (IDbCommand cmd = connection.CreateCommand())
                {
                    // Only the table name is concatenated into the SQL. The 21 column values each
                    // go through the named parameter with the same spelling in the VALUES list.
                    cmd.CommandText = "INSERT INTO " + Session.Project.Parameters.ResSession +
                        " (id, orientation, std_orientation, delta_e, std_delta_e, delta_n, std_delta_n, rot_1, std_rot_1, rot_2, std_rot_2, scale_e, std_scale_e, scale_n, std_scale_n, rot_e, std_rot_e, rot_n, std_rot_n, delta_h, std_delta_h)" +
                        " VALUES (@id, @orientation, @std_orientation, @delta_e, @std_delta_e, @delta_n, @std_delta_n, @rot_1, @std_rot_1, @rot_2, @std_rot_2, @scale_e, @std_scale_e, @scale_n, @std_scale_n, @rot_e, @std_rot_e, @rot_n, @std_rot_n, @delta_h, @std_delta_h)";
                    // Each value is added under the @name used in VALUES, in column order, with
                    // the ID first.
                    CommandParameters.Add(cmd, "@id", ID);
                    CommandParameters.Add(cmd, "@orientation", Orientation);
                    CommandParameters.Add(cmd, "@std_orientation", StdOrientation);
                    CommandParameters.Add(cmd, "@delta_e", DeltaE);
                    CommandParameters.Add(cmd, "@std_delta_e", StdDeltaE);
                    CommandParameters.Add(cmd, "@delta_n", DeltaN);
                    CommandParameters.Add(cmd, "@std_delta_n", StdDeltaN);
                    CommandParameters.Add(cmd, "@rot_1", Rot1);
                    CommandParameters.Add(cmd, "@std_rot_1", StdRot1);
                    CommandParameters.Add(cmd, "@rot_2", Rot2);
                    CommandParameters.Add(cmd, "@std_rot_2", StdRot2);
                    CommandParameters.Add(cmd, "@scale_e", ScaleE);
                    CommandParameters.Add(cmd, "@std_scale_e", StdScaleE);
                    CommandParameters.Add(cmd, "@scale_n", ScaleN);
                    CommandParameters.Add(cmd, "@std_scale_n", StdScaleN);
                    CommandParameters.Add(cmd, "@rot_e", RotE);
                    CommandParameters.Add(cmd, "@std_rot_e", StdRotE);
                    CommandParameters.Add(cmd, "@rot_n", RotN);
                    CommandParameters.Add(cmd, "@std_rot_n", StdRotN);
                    CommandParameters.Add(cmd, "@delta_h", DeltaH);
                    CommandParameters.Add(cmd, "@std_delta_h", StdDeltaH);
                    // Inserts one row per call, so a second Save of the same result inserts a
                    // second row.
                    cmd.ExecuteNonQuery();
                }
            }
            catch (IMException e)
            {
                // Rethrown as PersistenceException with the same message and the IMException as
                // the inner exception.
                throw new PersistenceException(e.Message, e);
            }
        }
    }
}
