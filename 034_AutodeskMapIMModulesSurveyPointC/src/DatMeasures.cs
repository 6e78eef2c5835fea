/*
 * Holds the measures of one session keyed by measure ID, and links each added measure back to that
 * session. Callers fill it through Add, read it by group and kind through MeasuresGroup, check it
 * with Validate and write it with Save, and all three walk Values. Validate reports faults as
 * error messages on the session's project instead of throwing. Save turns an IMException from the
 * database layer into a PersistenceException.
 */
namespace Autodesk.Map.IM.Modules.Survey.PointCalculation
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using System.Globalization;
    using Autodesk.Map.IM.Data;
    using Autodesk.Map.IM.Exception;
    using Autodesk.Map.IM.Modules.Survey.PointCalculation.Exceptions;
    using Autodesk.Map.IM.Modules.Survey.PointCalculation.Properties;
    using Autodesk.Map.IM.Modules.Survey.PointCalculation.Util;

    /// <summary>The measures of one session, by ID.</summary>
    internal class DatMeasures : DictionaryCollectionBase<long, DatMeasure>
    {
        /// <summary>
        /// Owning session. Add sets it on every measure, PostError tags messages with its ID, and
        /// Save writes its ID as id_session and reads the table name from its project.
        /// </summary>
        private readonly DatSession session;

        internal DatMeasures(DatSession parentSession)
        {
            session = parentSession ?? throw new ArgumentNullException("parentSession");
        }

        internal ICollection<DatMeasure> Values
        {
            get { return base.Values; }
        }

        /// <summary>Adds a measure to the session; a measure without ID (-1) is refused.</summary>
        internal void Add(DatMeasure measure)
        {
            if (measure == null)
            {
                throw new ArgumentNullException("measure");
            }
            // The check comes before the ID is used as a key, so a measure without ID never enters
            // the dictionary.
            if (measure.ID == -1)
            {
                throw new DatMeasureObjectException();
            }
            Add(measure.ID, measure);
            // The session link is set only after the base Add returns, so a measure the dictionary
            // refuses keeps its former session.
            measure.Session = session;
        }

        internal void Remove(long id)
        {
            base.Remove(id);
        }

        /// <summary>Gets the measures of one pointing that are of the given kind.</summary>
        internal ICollection<DatMeasure> MeasuresGroup(long groupID, DatTypeMeasure type)
        {
            List<DatMeasure> group = new List<DatMeasure>();
            // A full scan on each call. The result is a new list in the order Values yields, and
            // it is empty when nothing matches.
            foreach (DatMeasure measure in Values)
            {
                if (measure.GroupID == groupID && measure.Type == type)
                {
                    group.Add(measure);
                }
            }
            return group;
        }

        /// <summary>
        /// Checks that every measure has a kind, a point and (where it aims at one) a target that
        /// belong to the project, and an observed value with its standard deviation. Each fault
        /// is posted to the project as an error message.
        /// </summary>
        internal bool Validate()
        {
            bool valid = true;
            ProProject project = session.Project;
            foreach (DatMeasure measure in Values)
            {
                // Only the first failing check of a measure is reported, in the order kind, point,
                // target, value, deviation. For example, a measure with no kind and no from-point
                // gets one message, and it names "Type".
                string property = null;
                if (measure.Type == DatTypeMeasure.NOTHING)
                {
                    property = "Type";
                }
                else if (measure.FromPoint == null || measure.FromPoint.Coordinate == null)
                {
                    property = "FromPoint";
                }
                else if (measure.HasTarget && (measure.ToPoint == measure.FromPoint || measure.ToPoint.Coordinate == null))
                {
                    property = "ToPoint";
                }
                else if (double.IsNaN(measure.Observation.Value.data) || measure.Observation.Value.unit == null)
                {
                    property = "Observation.Value";
                }
                else if (double.IsNaN(measure.Observation.StdValue.data) || measure.Observation.StdValue.unit == null)
                {
                    property = "Observation.StdValue";
                }
                if (property != null)
                {
                    PostError(String.Format(CultureInfo.CurrentCulture, Resources.Ex_DatMeasure_object_is_not_valid__0__1_, measure.ID, property), measure.ID, ElementType.Measure);
                    valid = false;
                    // A measure with a faulty property skips the coordinate check, which would
                    // otherwise dereference the missing point or coordinate.
                    continue;
                }
                // Both ends are checked separately, so one measure can post two messages, one for
                // each coordinate the project does not hold.
                foreach (DatCoordinate coordinate in new[] { measure.FromPoint.Coordinate, measure.ToPoint.Coordinate })
                {
                    // With no project the check is skipped. Otherwise the project must hold the
                    // coordinate's ID and return this coordinate for it, so a different coordinate
                    // object with the same ID also fails.
                    if (project != null && (!project.ContainsCoordinate(coordinate.ID) || project.GetCoordinate(coordinate.ID) != coordinate))
                    {
                        PostError(String.Format(CultureInfo.CurrentCulture, Resources.Ex_DatCoordinate_object_used_in_measure_is_not_added_to_project, coordinate.ID, measure.ID, project.ID), measure.ID, ElementType.Measure);
                        valid = false;
                    }
                }
            }
            return valid;
        }

        /// <summary>Writes every measure into the input measure table.</summary>
        internal void Save(TBConnection connection)
        {
            try
            {
                foreach (DatMeasure measure in Values)
                {
                    // One command per measure, disposed after its insert.
                    using (IDbCommand cmd = connection.CreateCommand())
                    {
                        // Only the table name is concatenated into the text; every value goes in
                        // as a parameter.
                        cmd.CommandText = "INSERT INTO " + session.Project.Parameters.DatMeasure +
                            " (id, id_session, id_type_measure, id_group, id_from_point, id_to_point, value, id_unit, std_value, id_std_unit, instrument_height, target_height)" +
                            " VALUES (@id, @id_session, @id_type_measure, @id_group, @id_from_point, @id_to_point, @value, @id_unit, @std_value, @id_std_unit, @instrument_height, @target_height)";
                        CommandParameters.Add(cmd, "@id", measure.ID);
                        CommandParameters.Add(cmd, "@id_session", session.ID);
                        CommandParameters.Add(cmd, "@id_type_measure", (int)measure.Type);
                        CommandParameters.Add(cmd, "@id_group", measure.GroupID);
                        // A missing point or coordinate is stored as a null ID, and a missing
                        // point's height as NaN.
                        CommandParameters.Add(cmd, "@id_from_point", measure.FromPoint == null || measure.FromPoint.Coordinate == null ? (object)null : measure.FromPoint.Coordinate.ID);
                        CommandParameters.Add(cmd, "@id_to_point", measure.ToPoint == null || measure.ToPoint.Coordinate == null ? (object)null : measure.ToPoint.Coordinate.ID);
                        CommandParameters.Add(cmd, "@value", measure.Observation.Value.data);
                        CommandParameters.Add(cmd, "@id_unit", UnitID(measure.Observation.Value));
                        CommandParameters.Add(cmd, "@std_value", measure.Observation.StdValue.data);
                        CommandParameters.Add(cmd, "@id_std_unit", UnitID(measure.Observation.StdValue));
                        // Heights pass through Tool.ToStandardValue before storage. The observed
                        // value and its deviation are stored as held, with their unit IDs beside
                        // them.
                        CommandParameters.Add(cmd, "@instrument_height", measure.FromPoint == null ? double.NaN : Tool.ToStandardValue(measure.FromPoint.Height));
                        CommandParameters.Add(cmd, "@target_height", measure.ToPoint == null ? double.NaN : Tool.ToStandardValue(measure.ToPoint.Height));
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (IMException e)
            {
                // Only IMException is wrapped, with the original kept as the inner exception;
                // other exceptions pass through unchanged.
                throw new PersistenceException(e.Message, e);
            }
        }

        private static object UnitID(DoubleUnitData value)
        {
            // An unset unit becomes a null unit ID instead of being converted.
            return value.unit == null ? (object)null : Tool.ConvertToUnitID(value.unit);
        }

        private void PostError(string text, long id, ElementType type)
        {
            // The message names both the element and its session before it goes to the session's
            // project.
            CalculationMessage message = new CalculationMessage(MessageLevel.Error, text);
            message.InsertElements(id, type);
            message.InsertElements(session.ID, ElementType.Session);
            session.Project.InsertMessage(message);
        }
    }
}
