using Autodesk.Map.IM.Modules.Survey.API.DataLayer;

namespace Autodesk.Map.IM.Modules.Survey.Client.Utils.BusinessLayer
{
    /// <summary>
    /// The new standard deviations of one instrument (or of all coordinate measures, ID -1) that
    /// the update standard deviation dialog collects from the observation groups of a project.
    /// </summary>
    internal interface IUpdateStandardDeviationItem
    {
        /// <summary>The instrument FID, or -1 for the coordinate (transformation) item.</summary>
        long ID { get; }

        string InstrumentName { get; }

        /// <summary>True once at least one new value has been entered.</summary>
        bool IsUpdateValuesSet { get; }

        void AddObservationGroup(SurveyObservationGroup observationGroup);
    }
}
