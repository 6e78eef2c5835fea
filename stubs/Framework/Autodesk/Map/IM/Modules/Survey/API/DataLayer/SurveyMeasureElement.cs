// Stand-in for the survey module's measurement element record: one observed value (distance, angle, height difference) of a measurement.
using System;
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyMeasureElement : SurveyDataObject
    {
        private SurveyMeasureElement(TBConnection connection) : base(connection)
        {
        }

        public SurveyMeasureElement(TBConnection connection, long fid) : base(connection, fid)
        {
        }

        public static SurveyMeasureElement Create(TBConnection connection)
        {
            return new SurveyMeasureElement(connection);
        }

        public long MeasureFID
        {
            get { return Get("MeasureFID", long.MinValue); }
            set { Set("MeasureFID", value); }
        }

        /// <summary>The kind of value (distance or vertical angle type), as the importing code names it.</summary>
        public Enum Type
        {
            get { return Get<Enum>("Type", null); }
            set { Set("Type", value); }
        }

        public double ObservationMeas
        {
            get { return Get("ObservationMeas", double.MinValue); }
            set { Set("ObservationMeas", value); }
        }

        public bool Active
        {
            get { return Get("Active", false); }
            set { Set("Active", value); }
        }

        /// <summary>The a priori standard deviation (for a distance: its constant part A); double.MinValue while not set.</summary>
        public double StandardDeviation1
        {
            get { return Get("StandardDeviation1", double.MinValue); }
            set { Set("StandardDeviation1", value); }
        }

        /// <summary>For a distance: the second constant part (B) of its standard deviation.</summary>
        public double StandardDeviation2
        {
            get { return Get("StandardDeviation2", double.MinValue); }
            set { Set("StandardDeviation2", value); }
        }

        /// <summary>For a distance: the part of its standard deviation that grows with the distance (C, ppm).</summary>
        public double StandardDeviation3
        {
            get { return Get("StandardDeviation3", double.MinValue); }
            set { Set("StandardDeviation3", value); }
        }

        public override string Error
        {
            get { return Active && ObservationMeas == double.MinValue ? "An active element has no observed value." : null; }
        }
    }
}
