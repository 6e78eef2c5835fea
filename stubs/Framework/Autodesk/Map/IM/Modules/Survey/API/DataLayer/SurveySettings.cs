// Stand-in for the survey module's global settings of a document: display units and formats, the texts of yes and no, and which point searches run.
using System.Linq;
using System.Runtime.CompilerServices;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.UnitSupport;

namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveySettings : SurveyDataObject
    {
        private static readonly ConditionalWeakTable<TBConnection, SurveySettings> Settings = new ConditionalWeakTable<TBConnection, SurveySettings>();

        private SurveySettingFormatUnits settingFormatUnits;

        private SurveySettings(TBConnection connection) : base(connection)
        {
            TrueValue = 1;
            FalseValue = 0;
            UseFindExistingPoints = true;
        }

        public SurveySettings(TBConnection connection, long fid) : base(connection, fid)
        {
        }

        /// <summary>The settings of the document: the stored row, or defaults when none is stored.</summary>
        public static SurveySettings GetSettings(TBConnection connection)
        {
            lock (Settings)
            {
                return Settings.GetValue(connection, c => Select<SurveySettings>(c, null).FirstOrDefault() ?? new SurveySettings(c));
            }
        }

        /// <summary>The number that stands for yes in the survey tables.</summary>
        public int TrueValue
        {
            get { return Get("TrueValue", 1); }
            set { Set("TrueValue", value); }
        }

        /// <summary>The number that stands for no in the survey tables.</summary>
        public int FalseValue
        {
            get { return Get("FalseValue", 0); }
            set { Set("FalseValue", value); }
        }

        /// <summary>Whether the wizard searches existing points after connecting points.</summary>
        public bool UseFindExistingPoints
        {
            get { return Get("UseFindExistingPoints", true); }
            set { Set("UseFindExistingPoints", value); }
        }

        public SurveySettingFormatUnits SettingFormatUnits
        {
            get { return settingFormatUnits ?? (settingFormatUnits = new SurveySettingFormatUnits(Connection)); }
        }

        /// <summary>The unit values of the kind are shown in: the document's unit (parts of lengths in millimetre, i.e. the document unit too).</summary>
        public MeasuringUnit GetDisplayUnit(MeasuringUnitType unitType, SurveyUnitCategory category)
        {
            return Get("DisplayUnit" + unitType + category, Connection.GetUnit(unitType));
        }

        /// <summary>The number format values in the unit are shown with: its stored decimal places, else two.</summary>
        public string GetDisplayFormat(MeasuringUnit unit)
        {
            SurveySettingFormatUnit format = SettingFormatUnits.FirstOrDefault(f => f.Unit == unit);
            return "N" + (format == null ? 2 : format.DecimalFormat);
        }

        /// <summary>The number format of the display unit of the kind and category.</summary>
        public string GetDisplayFormat(MeasuringUnitType unitType, SurveyUnitCategory category)
        {
            return GetDisplayFormat(GetDisplayUnit(unitType, category));
        }
    }
}
