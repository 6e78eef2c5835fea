// Stand-in for the framework's jobs of a connection: the rows of TB_JOB, each job one object for the connection's life.
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace Autodesk.Map.IM.Data.Jobs3
{
    public class Jobs : IEnumerable<Job>
    {
        internal const string JobTable = "TB_JOB";

        private readonly TBConnection connection;
        private readonly Dictionary<long, Job> known = new Dictionary<long, Job>();

        internal Jobs(TBConnection connection)
        {
            this.connection = connection;
        }

        /// <summary>The job the user works in; none until one is chosen.</summary>
        public Job Selected { get; set; }

        public void SetSelectedJob(Job job)
        {
            Selected = job;
        }

        public bool Contains(long id) => this[id] != null;

        /// <summary>The job of the given id, or null.</summary>
        public Job this[long id] => Read().FirstOrDefault(j => j.ID == id);

        public IList<Job> GetJobsNotInFinalState() => Read().Where(j => !j.IsInFinalState).ToList();

        public IEnumerator<Job> GetEnumerator() => Read().GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();

        private List<Job> Read()
        {
            var jobs = new List<Job>();
            if (!connection.SupportsJobs)
                return jobs;
            foreach (Dictionary<string, object> row in connection.QueryRows("SELECT * FROM " + JobTable + " ORDER BY ID"))
            {
                long id = System.Convert.ToInt64(row["ID"], CultureInfo.InvariantCulture);
                Job job;
                if (!known.TryGetValue(id, out job))
                    known.Add(id, job = new Job(connection, row));
                jobs.Add(job);
            }
            return jobs;
        }
    }
}
