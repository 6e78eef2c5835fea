// Stand-in for the framework's event data of a job: the job.
using System;

namespace Autodesk.Map.IM.Events
{
    public class JobEventArgs : EventArgs
    {
        public JobEventArgs(Data.Jobs3.Job job)
        {
            Job = job;
        }

        public Data.Jobs3.Job Job { get; }
    }
}
