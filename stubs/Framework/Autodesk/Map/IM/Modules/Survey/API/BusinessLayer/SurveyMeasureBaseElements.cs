// Stand-in for the survey module's adjusted observations: those of a calculation project, or a selection made by the caller.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;

namespace Autodesk.Map.IM.Modules.Survey.API.BusinessLayer
{
    public class SurveyMeasureBaseElements : SurveyDataObjectList<SurveyMeasureBaseElement>
    {
        /// <summary>An empty list the caller fills.</summary>
        public SurveyMeasureBaseElements(TBConnection connection)
            : base(connection)
        {
        }

        /// <summary>The adjusted observations of the project's sessions.</summary>
        public SurveyMeasureBaseElements(TBConnection connection, SurveyCalculationProject project)
            : base(connection)
        {
            HashSet<long> sessions = new HashSet<long>(SurveyDataObject.Select<SurveySession>(connection, s => s.ProjectFID == project.FID).Select(s => s.FID));
            HashSet<long> measures = new HashSet<long>(SurveyDataObject.Select<SurveyMeasure>(connection, m => sessions.Contains(m.SessionFID)).Select(m => m.FID));
            Load(e => measures.Contains(e.MeasureFID));
        }
    }
}
