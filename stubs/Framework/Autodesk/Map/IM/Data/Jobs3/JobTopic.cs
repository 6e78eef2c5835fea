// Stand-in for the framework's topic of a job: the job's state for it.
namespace Autodesk.Map.IM.Data.Jobs3
{
    public class JobTopic
    {
        public JobTopic(JobState currentJobState)
        {
            CurrentJobState = currentJobState;
        }

        public JobState CurrentJobState { get; }

        /// <summary>The job the topic belongs to.</summary>
        public Job Job { get; internal set; }
    }
}
