// Stand-in for the framework's job settings of a document: the job states the job bar hides, kept in memory per document, and the job last selected, kept in memory by document name for the session.
using System.Collections.Generic;
using Autodesk.Map.IM.Data.Jobs3;
using Autodesk.Map.IM.Forms;

namespace Autodesk.Map.IM.JobManager
{
    public static class JobSettings
    {
        private static readonly Dictionary<Document, HashSet<long>> hiddenStates = new Dictionary<Document, HashSet<long>>();
        private static readonly Dictionary<string, long> lastSelectedJobIds = new Dictionary<string, long>();

        /// <summary>Whether the job bar lists the jobs in the state; so it does until the user hides them.</summary>
        public static bool GetJobStateActiveInJobBar(Document document, JobState jobState)
        {
            HashSet<long> hidden;
            return !hiddenStates.TryGetValue(document, out hidden) || !hidden.Contains(jobState.ID);
        }

        public static void SetJobStateActiveInJobBar(Document document, JobState jobState, bool active)
        {
            HashSet<long> hidden;
            if (!hiddenStates.TryGetValue(document, out hidden))
                hiddenStates.Add(document, hidden = new HashSet<long>());
            if (active)
                hidden.Remove(jobState.ID);
            else
                hidden.Add(jobState.ID);
        }

        public static void SetLastSelectedJobId(Document document, long jobId)
        {
            lastSelectedJobIds[document.Name] = jobId;
        }

        /// <summary>The id of the job last selected for the document (one of that name), or -1 when none was.</summary>
        public static long GetLastSelectedJobId(Document document)
        {
            long jobId;
            return lastSelectedJobIds.TryGetValue(document.Name, out jobId) ? jobId : -1;
        }
    }
}
