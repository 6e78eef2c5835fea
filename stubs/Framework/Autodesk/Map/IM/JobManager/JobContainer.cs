// Stand-in for the framework's entry of a job in a job list: the job under one of its states (null: listed apart), equal to another entry of the same job and state.
using Autodesk.Map.IM.Data.Jobs3;

namespace Autodesk.Map.IM.JobManager
{
    public class JobContainer
    {
        public JobContainer(Job job, JobState jobState)
        {
            Job = job;
            JobState = jobState;
        }

        public Job Job { get; }

        public JobState JobState { get; }

        public string Name => Job.Name;

        public override bool Equals(object obj)
        {
            var other = obj as JobContainer;
            return other != null && other.Job.ID == Job.ID && Equals(other.JobState, JobState);
        }

        public override int GetHashCode() => Job.ID.GetHashCode() ^ (JobState == null ? 0 : JobState.GetHashCode());

        public override string ToString() => Name;
    }
}
