// Stand-in for the framework's job state: a final state allows no edits; a job is deleted in no state kept here.
namespace Autodesk.Map.IM.Data.Jobs3
{
    public class JobState
    {
        public JobState(bool finalState)
        {
            FinalState = finalState;
        }

        public bool FinalState { get; }

        public bool DeleteState => false;

        public bool FeaturesEditable => !FinalState;
    }
}
