/*
 * Keeps a project's points keyed by their ID, links each added point to the project and writes all
 * of them to the project's input coordinate table. Save inserts one row per point, holding the
 * given coordinates and the three flags as 0 or 1. It turns an IMException into a
 * PersistenceException.
 */
namespace Autodesk.Map.IM.Modules.Survey.PointCalculation
{
    using System;
    using System.Collections.Generic;
    using System.Data;
    using Autodesk.Map.IM.Data;
    using Autodesk.Map.IM.Exception;
    using Autodesk.Map.IM.Modules.Survey.PointCalculation.Exceptions;
    using Autodesk.Map.IM.Modules.Survey.PointCalculation.Util;

    /// <summary>The points of a project, by ID.</summary>
    internal class DatCoordinates : DictionaryCollectionBase<long, DatCoordinate>
    {
        /// <summary>
        /// The owning project: it supplies the table name and the project ID for Save and is set as
        /// the project of each added point.
        /// </summary>
        private readonly ProProject project;

        internal DatCoordinates(ProProject parentProject)
        {
            project = parentProject ?? throw new ArgumentNullException("parentProject");
        }

        internal DatCoordinate this[long key]
        {
            get { return base[key]; }
        }

        internal ICollection<DatCoordinate> Values
        {
            get { return base.Values; }
        }

        /// <summary>Adds a point; a point without ID (-1) is refused.</summary>
        internal void Add(DatCoordinate coordinate)
        {
            if (coordinate == null)
            {
                throw new ArgumentNullException("coordinate");
            }
            // -1 is the ID a new DatCoordinate starts with, so a point that was never given an ID
            // is refused.
            if (coordinate.ID == -1)
            {
                throw new DatCoordinateObjectException();
            }
            Add(coordinate.ID, coordinate);
            // Set only after Add returns, so a point whose Add throws is not linked to the
            // project.
            coordinate.Project = project;
        }

        internal bool Contains(long id)
        {
            return ContainsKey(id);
        }

        internal void Remove(long id)
        {
            base.Remove(id);
        }

        /// <summary>Writes every point into the input coordinate table.</summary>
        internal void Save(TBConnection connection)
        {
            try
            {
                foreach (DatCoordinate coordinate in Values)
                {
                    // One command per point, disposed after its insert.
                    using (IDbCommand cmd = connection.CreateCommand())
                    {
                        // Only the table name is put into the text; every value travels as a
                        // parameter.
                        cmd.CommandText = "INSERT INTO " + project.Parameters.DatCoordinate +
                            " (id, easting, northing, height, is_fixed, is_alt_fixed, is_base, id_project)" +
                            " VALUES (@id, @easting, @northing, @height, @is_fixed, @is_alt_fixed, @is_base, @id_project)";
                        CommandParameters.Add(cmd, "@id", coordinate.ID);
                        // The given coordinates are written, not the approximate or compensated
                        // ones.
                        CommandParameters.Add(cmd, "@easting", coordinate.Easting);
                        CommandParameters.Add(cmd, "@northing", coordinate.Northing);
                        CommandParameters.Add(cmd, "@height", coordinate.Height);
                        CommandParameters.Add(cmd, "@is_fixed", coordinate.IsFixed ? 1 : 0);
                        CommandParameters.Add(cmd, "@is_alt_fixed", coordinate.IsAltimetryFixed ? 1 : 0);
                        CommandParameters.Add(cmd, "@is_base", coordinate.IsBasePoint ? 1 : 0);
                        CommandParameters.Add(cmd, "@id_project", project.ID);
                        cmd.ExecuteNonQuery();
                    }
                }
            }
            catch (IMException e)
            {
                // Rows inserted before the failure are not removed here.
                throw new PersistenceException(e.Message, e);
            }
        }
    }
}
