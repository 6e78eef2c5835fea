// Stand-in for the survey module's control distance as the measurement dialog edits it: the distance with the field points and coordinates of its ends.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;

namespace Autodesk.Map.IM.Modules.Survey.API.BusinessLayer
{
    public class SurveyControlDistanceMeasure : SurveyControlDistance
    {
        private SurveyControlDistanceMeasure(TBConnection connection) : base(connection)
        {
        }

        public SurveyControlDistanceMeasure(TBConnection connection, long fid) : base(connection, fid)
        {
        }

        /// <summary>A new control distance of the calculation project.</summary>
        public static SurveyControlDistanceMeasure Create(TBConnection connection, long projectFid)
        {
            var measure = new SurveyControlDistanceMeasure(connection);
            measure.ProjectFID = projectFid;
            return measure;
        }

        public long FromFieldPointFID
        {
            get { return Get("FromFieldPointFID", long.MinValue); }
            set { Set("FromFieldPointFID", value); }
        }

        public long ToFieldPointFID
        {
            get { return Get("ToFieldPointFID", long.MinValue); }
            set { Set("ToFieldPointFID", value); }
        }

        public double FromE
        {
            get { return Get("FromE", double.MinValue); }
            set { Set("FromE", value); }
        }

        public double FromN
        {
            get { return Get("FromN", double.MinValue); }
            set { Set("FromN", value); }
        }

        public double ToE
        {
            get { return Get("ToE", double.MinValue); }
            set { Set("ToE", value); }
        }

        public double ToN
        {
            get { return Get("ToN", double.MinValue); }
            set { Set("ToN", value); }
        }

        /// <summary>Whether the distance takes part in the check.</summary>
        public bool Active
        {
            get { return Get("Active", true); }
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
    }
}
