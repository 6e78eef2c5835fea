// Stand-in for the framework's event data of a job whose state changed: the job.
using System;

namespace Autodesk.Map.IM.Events
{
    public class JobStateEventArgs : EventArgs
    {
        public JobStateEventArgs(Data.Jobs3.Job job)
        {
            Job = job;
        }

        public Data.Jobs3.Job Job { get; }
    }
}
