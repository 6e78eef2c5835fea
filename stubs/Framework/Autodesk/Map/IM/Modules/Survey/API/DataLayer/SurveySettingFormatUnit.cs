// Stand-in for the survey module's display format of a unit: the number format values in that unit are shown with.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.UnitSupport;

namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveySettingFormatUnit : SurveyDataObject
    {
        private SurveySettingFormatUnit(TBConnection connection) : base(connection)
        {
        }

        public SurveySettingFormatUnit(TBConnection connection, long fid) : base(connection, fid)
        {
        }

        public static SurveySettingFormatUnit Create(TBConnection connection, MeasuringUnit unit)
        {
            var format = new SurveySettingFormatUnit(connection);
            format.Unit = unit;
            format.Set("UnitType", UnitDefinitions.UnitDef(unit).UnitType);
            return format;
        }

        public MeasuringUnit Unit
        {
            get { return Get("Unit", MeasuringUnit.Undefined); }
            set { Set("Unit", value); }
        }

        /// <summary>The decimal places values in the unit are shown with.</summary>
        public int DecimalFormat
        {
            get { return Get("DecimalFormat", 2); }
            set { Set("DecimalFormat", value); }
        }

        public MeasuringUnitType UnitType
        {
            get { return Get("UnitType", (MeasuringUnitType)0); }
        }
    }
}
