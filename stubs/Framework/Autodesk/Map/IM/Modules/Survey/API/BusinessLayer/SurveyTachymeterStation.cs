// Stand-in for the survey module's tachymeter station: a tachymeter session of a calculation project with the point it stands on and its polar measurements.
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;

namespace Autodesk.Map.IM.Modules.Survey.API.BusinessLayer
{
    public class SurveyTachymeterStation : SurveySession
    {
        private SurveyTachymeterMeasures tachymeterMeasures;

        private SurveyTachymeterStation(TBConnection connection) : base(connection)
        {
            Type = SurveySessionType.TachymeterStation;
        }

        public SurveyTachymeterStation(TBConnection connection, long fid) : base(connection, fid)
        {
        }

        /// <summary>A new station of the calculation project; it is stored by Save.</summary>
        public static SurveyTachymeterStation Create(TBConnection connection, long projectFid)
        {
            var station = new SurveyTachymeterStation(connection);
            station.ProjectFID = projectFid;
            station.Ordering = SurveyCalculationProject.NextSessionSeq(connection, projectFid);
            return station;
        }

        public long SessionFID
        {
            get { return FID; }
        }

        /// <summary>The identifier of the station point; setting it names the point the station stands on (made when the station has none).</summary>
        public string Identifier
        {
            get
            {
                string identifier = Get<string>("StationIdentifier", null);
                if (identifier != null)
                {
                    return identifier;
                }

                SurveyFieldPoint point = FieldPoint;
                return point == null ? null : point.Identifier;
            }

            set { Set("StationIdentifier", value); }
        }

        /// <summary>The station's measurements, loaded on first use and then kept.</summary>
        public SurveyTachymeterMeasures TachymeterMeasures
        {
            get { return tachymeterMeasures ?? (tachymeterMeasures = new SurveyTachymeterMeasures(Connection, this)); }
        }

        /// <summary>Stores the station with its point's identifier.</summary>
        public override void Save()
        {
            string identifier = Get<string>("StationIdentifier", null);
            if (identifier != null)
            {
                SurveyFieldPoint point = FieldPoint;
                if (point == null)
                {
                    point = SurveyFieldPoint.Create(Connection);
                    FieldPointFID = point.FID;
                }

                point.Identifier = identifier;
                point.Save();
            }

            base.Save();
        }

        public override string ToString()
        {
            return Identifier;
        }
    }
}
