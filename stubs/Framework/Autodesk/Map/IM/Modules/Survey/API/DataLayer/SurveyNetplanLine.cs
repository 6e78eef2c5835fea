// Stand-in for the survey module's net plan line: the line of a measurement from its station to its target, drawn in the net plan.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Graphic;

namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyNetplanLine : SurveyDataObject
    {
        private SurveyNetplanLine(TBConnection connection) : base(connection)
        {
        }

        public SurveyNetplanLine(TBConnection connection, long fid) : base(connection, fid)
        {
        }

        /// <summary>The line of the measurement between the two positions.</summary>
        public static SurveyNetplanLine Create(TBConnection connection, SurveyMeasure measure, double fromE, double fromN, double toE, double toN)
        {
            var line = new SurveyNetplanLine(connection);
            line.MeasureFID = measure.FID;
            line.FromE = fromE;
            line.FromN = fromN;
            line.ToE = toE;
            line.ToN = toN;
            return line;
        }

        public long MeasureFID
        {
            get { return Get("MeasureFID", long.MinValue); }
            set { Set("MeasureFID", value); }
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

        /// <summary>The line as a feature (FID of the line record).</summary>
        public FeatureList Features
        {
            get
            {
                var line = new LineString(new[] { new LinePoint(FromE, FromN, 0.0), new LinePoint(ToE, ToN, 0.0) });
                var features = new FeatureList();
                features.Add(new Feature(null, FID, line));
                return features;
            }
        }
    }
}
