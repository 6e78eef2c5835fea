// Stand-in for the survey module's polar measurements of one station.
using System.Linq;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.API.Logic;
using Autodesk.Map.IM.Modules.Survey.API.Util;

namespace Autodesk.Map.IM.Modules.Survey.API.BusinessLayer
{
    public class SurveyTachymeterMeasures : TypedListListBase<SurveyTachymeterMeasure>
    {
        private readonly TBConnection connection;

        private readonly SurveySession session;

        public SurveyTachymeterMeasures(TBConnection connection, SurveySession session)
            : base(SurveyDataObject.Select<SurveyMeasure>(connection, m => m.SessionFID == session.FID).Select(m => SurveyTachymeterMeasure.Load(connection, m)))
        {
            this.connection = connection;
            this.session = session;
        }

        /// <summary>The instrument the station measured with; null when it has none.</summary>
        public SurveyInstrument Instrument
        {
            get { return SurveyDataObject.Exists<SurveyInstrument>(connection, session.InstrumentFID) ? session.Instrument : null; }
        }

        /// <summary>Takes the measurements to detail points into the calculation.</summary>
        public void SetDetailPointActive()
        {
            SurveyLogic.SetDetailPointMeasurementsActive(connection, this.Select(m => m.Measure), true);
        }

        /// <summary>Leaves the measurements to detail points out of the calculation.</summary>
        public void SetDetailPointInactive()
        {
            SurveyLogic.SetDetailPointMeasurementsActive(connection, this.Select(m => m.Measure), false);
        }
    }
}
