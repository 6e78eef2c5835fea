// Stand-in for the framework's event data of a job topic whose state changed: the topic, its connection, and whether a job event told of it too.
using System;

namespace Autodesk.Map.IM.Events
{
    public class JobTopicStateEventArgs : EventArgs
    {
        public JobTopicStateEventArgs(Data.TBConnection connection, Data.Jobs3.JobTopic jobTopic, bool topicsJobEventFired)
        {
            Connection = connection;
            JobTopic = jobTopic;
            TopicsJobEventFired = topicsJobEventFired;
        }

        public Data.TBConnection Connection { get; }

        public Data.Jobs3.JobTopic JobTopic { get; }

        public bool TopicsJobEventFired { get; }
    }
}
