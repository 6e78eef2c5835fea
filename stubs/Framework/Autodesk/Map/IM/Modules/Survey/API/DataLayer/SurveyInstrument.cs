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

        /// <summary>A new instrument whose kind is chosen later.</summary>
        public static SurveyInstrument Create(TBConnection connection)
        {
            return Create(connection, SurveyInstrumentType.NotSet);
        }

        /// <summary>The tape that control distances are measured with when no other is stored.</summary>
        public static SurveyInstrument CreateDefaultTape(TBConnection connection)
        {
            SurveyInstrument tape = Create(connection, SurveyInstrumentType.Tape);
            tape.Name = "Tape";
            return tape;
        }

        public string Name
        {
            get { return Get<string>("Name", null); }
            set { Set("Name", value); }
        }

        public string Commentary
        {
            get { return Get<string>("Commentary", null); }
            set { Set("Commentary", value); }
        }

        /// <summary>True when a stored session uses the instrument.</summary>
        public bool IsUsed
        {
            get { return Select<SurveySession>(Connection, s => s.InstrumentFID == FID).Count > 0; }
        }

        public override string ToString()
        {
            return Name;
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

        /// <summary>A priori accuracy of a horizontal direction, in the instrument's angle unit.</summary>
        public double StdHzAngle
        {
            get { return Get("StdHzAngle", 0.0); }
            set { Set("StdHzAngle", value); }
        }

        /// <summary>A priori accuracy of a vertical angle, in the instrument's angle unit.</summary>
        public double StdVAngle
        {
            get { return Get("StdVAngle", 0.0); }
            set { Set("StdVAngle", value); }
        }

        /// <summary>A priori accuracy of a height difference, in the instrument's distance unit.</summary>
        public double StdHeightDifference
        {
            get { return Get("StdHeightDifference", 0.0); }
            set { Set("StdHeightDifference", value); }
        }

        /// <summary>Constant part of a distance's a priori accuracy, in the instrument's distance unit.</summary>
        public double ParamA
        {
            get { return Get("ParamA", 0.0); }
            set { Set("ParamA", value); }
        }

        /// <summary>Second constant part of a distance's a priori accuracy, in the instrument's distance unit.</summary>
        public double ParamB
        {
            get { return Get("ParamB", 0.0); }
            set { Set("ParamB", value); }
        }

        /// <summary>Part of a distance's a priori accuracy that grows with the distance, in ppm.</summary>
        public double ParamC
        {
            get { return Get("ParamC", 0.0); }
            set { Set("ParamC", value); }
        }

        public override string Error
        {
            get
            {
                if (!Enum.IsDefined(typeof(SurveyInstrumentType), Type) || Type == SurveyInstrumentType.NotSet || Type == SurveyInstrumentType.All)
                {
                    return "The instrument type is not set.";
                }

                return DistanceUnit == 0 ? "The distance unit of the instrument is not set." : null;
            }
        }
    }
}
