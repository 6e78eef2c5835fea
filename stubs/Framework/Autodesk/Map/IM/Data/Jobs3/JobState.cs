// Stand-in for the framework's job state: a final state allows no edits; a job is deleted in no state kept here. The stand-in knows two states, open and final.
namespace Autodesk.Map.IM.Data.Jobs3
{
    public class JobState
    {
        /// <summary>The state of a job that is worked on.</summary>
        public static readonly JobState Open = new JobState(false);

        /// <summary>The state of a finished job.</summary>
        public static readonly JobState Final = new JobState(true);

        public JobState(bool finalState)
        {
            FinalState = finalState;
        }

        public bool FinalState { get; }

        public bool DeleteState => false;

        public bool FeaturesEditable => !FinalState;

        /// <summary>1 for a final state, 0 for an open one.</summary>
        public long ID => FinalState ? 1 : 0;

        public string Name => FinalState ? "Final" : "Open";
    }
}
