// Stand-in for the survey module's GNSS observations of one GPS session.
using System.Linq;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.API.Util;

namespace Autodesk.Map.IM.Modules.Survey.API.BusinessLayer
{
    public class SurveyGPSMeasures : TypedListListBase<SurveyGPSMeasure>
    {
        private readonly TBConnection connection;

        private readonly SurveySession session;

        public SurveyGPSMeasures(TBConnection connection, SurveySession session)
            : base(SurveyDataObject.Select<SurveyGPSMeasure>(connection, m => m.SessionFID == session.FID))
        {
            this.connection = connection;
            this.session = session;
        }

        /// <summary>The instrument of the session; null when it has none.</summary>
        public SurveyInstrument Instrument
        {
            get { return SurveyDataObject.Exists<SurveyInstrument>(connection, session.InstrumentFID) ? session.Instrument : null; }
        }

        /// <summary>Takes the observations of detail points into the calculation.</summary>
        public void SetDetailPointActive()
        {
            SetActive(true);
        }

        /// <summary>Leaves the observations of detail points out of the calculation.</summary>
        public void SetDetailPointInactive()
        {
            SetActive(false);
        }

        private void SetActive(bool active)
        {
            foreach (SurveyGPSMeasure measure in this.Where(m => m.FieldPoint.Type != SurveyPointType.TpOrigin))
            {
                measure.Active = active;
            }
        }
    }
}
