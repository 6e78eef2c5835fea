// Stand-in for the survey module's instrument record: kind, units and accuracies of a survey instrument.
using System;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.UnitSupport;

namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyInstrument : SurveyDataObject
    {
        private SurveyInstrument(TBConnection connection) : base(connection)
        {
        }

        public SurveyInstrument(TBConnection connection, long fid) : base(connection, fid)
        {
        }

        /// <summary>A new instrument of the kind, measuring in the document's length and angle units.</summary>
        public static SurveyInstrument Create(TBConnection connection, SurveyInstrumentType type)
        {
            SurveyInstrument instrument = new SurveyInstrument(connection);
            instrument.Type = type;
            instrument.DistanceUnit = connection.GetUnit(MeasuringUnitType.Length);
            instrument.AngleUnit = connection.GetUnit(MeasuringUnitType.Angle);
            return instrument;
        }

        public SurveyInstrumentType Type
        {
            get { return Get("Type", (SurveyInstrumentType)0); }
            set { Set("Type", value); }
        }

        public MeasuringUnit DistanceUnit
        {
            get { return Get("DistanceUnit", (MeasuringUnit)0); }
            set { Set("DistanceUnit", value); }
        }

        public MeasuringUnit AngleUnit
        {
            get { return Get("AngleUnit", (MeasuringUnit)0); }
            set { Set("AngleUnit", value); }
        }

        public double CenteringError
        {
            get { return Get("CenteringError", 0.0); }
            set { Set("CenteringError", value); }
        }

        public double StdPosition
        {
            get { return Get("StdPosition", 0.0); }
            set { Set("StdPosition", value); }
        }

        public double StdHeight
        {
            get { return Get("StdHeight", 0.0); }
            set { Set("StdHeight", value); }
        }

        public override string Error
        {
            get
            {
                if (!Enum.IsDefined(typeof(SurveyInstrumentType), Type))
                {
                    return "The instrument type is not set.";
                }

                return DistanceUnit == 0 ? "The distance unit of the instrument is not set." : null;
            }
        }
    }
}
