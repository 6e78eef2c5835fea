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

        private Job selected;

        /// <summary>The job the user works in; none until one is chosen. A new selection is told through the connection's JobSelected event.</summary>
        public Job Selected
        {
            get { return selected; }
            set
            {
                if (ReferenceEquals(selected, value))
                    return;
                selected = value;
                connection.OnJobSelected(value);
            }
        }

        public void SetSelectedJob(Job job)
        {
            Selected = job;
        }

        /// <summary>Selects the job; <paramref name="message"/> tells why a selection is refused (the stand-in refuses none).</summary>
        /// <exception cref="Exception.DbException.NoSuchJobFoundException">The job is no longer in the database.</exception>
        public bool SetSelectedJob(Job job, out string message)
        {
            if (!Contains(job.ID))
                throw new Exception.DbException.NoSuchJobFoundException("No job " + job.ID + " in the database.");
            message = string.Empty;
            Selected = job;
            return true;
        }

        /// <summary>Reads the jobs anew from the database; the selection is kept when its job still exists.</summary>
        public void Reset()
        {
            known.Clear();
            Selected = selected == null ? null : this[selected.ID];
        }

        /// <summary>Raised when the state of a job's topic changed.</summary>
        public event System.EventHandler<Events.JobTopicStateEventArgs> JobTopicStateChanged;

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
