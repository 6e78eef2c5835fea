// Stand-in for the survey module's adjusted observation: one element of a measurement with its adjustment results (residual, local reliability, gross error).
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.UnitSupport;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;

namespace Autodesk.Map.IM.Modules.Survey.API.BusinessLayer
{
    public class SurveyMeasureBaseElement : SurveyDataObject
    {
        private SurveyMeasureBaseElement(TBConnection connection) : base(connection)
        {
        }

        public SurveyMeasureBaseElement(TBConnection connection, long fid) : base(connection, fid)
        {
        }

        /// <summary>The result record of a measure element.</summary>
        public static SurveyMeasureBaseElement Create(TBConnection connection, SurveyMeasureElement element)
        {
            var result = new SurveyMeasureBaseElement(connection);
            result.FidMeasureElement = element.FID;
            result.MeasureFID = element.MeasureFID;
            return result;
        }

        /// <summary>The FID of the measure element.</summary>
        public long FidMeasureElement
        {
            get { return Get("FidMeasureElement", long.MinValue); }
            set { Set("FidMeasureElement", value); }
        }

        public long MeasureFID
        {
            get { return Get("MeasureFID", long.MinValue); }
            set { Set("MeasureFID", value); }
        }

        /// <summary>The residual of the observation.</summary>
        public double VI
        {
            get { return Get("VI", double.MinValue); }
            set { Set("VI", value); }
        }

        /// <summary>The smallest gross error the test would find.</summary>
        public double NABLA
        {
            get { return Get("NABLA", double.MinValue); }
            set { Set("NABLA", value); }
        }

        /// <summary>The local reliability (redundancy share).</summary>
        /// <summary>The normalized residual (w-test value) of the observation.</summary>
        public double WI
        {
            get { return Get("WI", double.MinValue); }
            set { Set("WI", value); }
        }

        /// <summary>The redundancy share of the observation (0: uncontrolled).</summary>
        public double ZI
        {
            get { return Get("ZI", double.MinValue); }
            set { Set("ZI", value); }
        }

        public double GI
        {
            get { return Get("GI", double.MinValue); }
            set { Set("GI", value); }
        }

        /// <summary>The unit kind of the observation: angles for directions and vertical angles, lengths for the others.</summary>
        public MeasuringUnitType MeasuringUnitType
        {
            get
            {
                SurveyMeasureElement element = new SurveyMeasureElement(Connection, FidMeasureElement);
                object type = element.Type;
                if (type != null && Enum.IsDefined(typeof(SurveyMeasureElementType), Convert.ToInt64(type)))
                {
                    var kind = (SurveyMeasureElementType)Convert.ToInt64(type);
                    if (kind == SurveyMeasureElementType.HorizontalAngle || kind == SurveyMeasureElementType.Zenith ||
                        kind == SurveyMeasureElementType.Inclination || kind == SurveyMeasureElementType.Slope)
                    {
                        return MeasuringUnitType.Angle;
                    }
                }

                return MeasuringUnitType.Length;
            }
        }

        public SurveyMeasure Measure
        {
            get { return new SurveyMeasure(Connection, MeasureFID); }
        }

        public SurveySession Session
        {
            get { return Measure.Session; }
        }

        public SurveySessionType SessionType
        {
            get { return Session.Type; }
        }
    }
}
