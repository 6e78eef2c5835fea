// Stand-in for the framework's job: a row of TB_JOB (ID, NAME, FINAL_STATE 0/1, optional USE_STATE), with its perimeters in TB_JOB_PERIMETER (ID, JOB_ID, TYPE, GEOM as WKT text).
using System;
using System.Collections.Generic;
using System.Globalization;
using Autodesk.Map.IM.Graphic;

namespace Autodesk.Map.IM.Data.Jobs3
{
    public class Job
    {
        internal const string PerimeterTable = "TB_JOB_PERIMETER";

        private readonly TBConnection connection;

        internal Job(TBConnection connection, IDictionary<string, object> row)
        {
            this.connection = connection;
            ID = Convert.ToInt64(row["ID"], CultureInfo.InvariantCulture);
            Name = Convert.ToString(row["NAME"], CultureInfo.InvariantCulture);
            object final;
            IsInFinalState = row.TryGetValue("FINAL_STATE", out final) && final != null && Convert.ToInt64(final, CultureInfo.InvariantCulture) != 0;
            JobState state = IsInFinalState ? JobState.Final : JobState.Open;
            object useState;
            UseState = row.TryGetValue("USE_STATE", out useState) && useState != null ? state : null;
            JobTopics = new List<JobTopic> { new JobTopic(state) { Job = this } };
        }

        /// <summary>The state the job is used in when its USE_STATE is set (its open or final state), else null.</summary>
        public JobState UseState { get; }

        /// <summary>SQLite keeps no per-user rights: every user may select any job.</summary>
        public bool CanBeSelectedByCurrentUser => true;

        /// <summary>SQLite keeps no job owners: every job counts as made by the current user.</summary>
        public bool CreatedByCurrentUser => true;

        /// <summary>The job's one topic, in the state its FINAL_STATE gives.</summary>
        public IList<JobTopic> JobTopics { get; }

        public long ID { get; }

        public string Name { get; }

        public bool IsInFinalState { get; }

        /// <summary>The job's perimeter of the given kind, or null when it has none.</summary>
        public JobPerimeter GetJobPerimeter(PerimeterType type)
        {
            if (!new DBTable(connection, PerimeterTable).Exists())
                return null;
            List<Dictionary<string, object>> rows = connection.QueryRows("SELECT ID, GEOM FROM " + PerimeterTable + " WHERE JOB_ID = @P1 AND TYPE = @P2 ORDER BY ID", ID, type.ToString());
            if (rows.Count == 0)
                return null;
            object geometry = rows[0]["GEOM"];
            return new JobPerimeter(Convert.ToInt64(rows[0]["ID"], CultureInfo.InvariantCulture),
                geometry == null ? null : Geometry.FromWkt(Convert.ToString(geometry, CultureInfo.InvariantCulture)));
        }

        public override string ToString() => Name;
    }
}
