// Stand-in for the survey module's calculated point: the adjusted coordinates of a main field point of a calculation project, with their precision and reliability.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyCalculationPoint : SurveyDataObject
    {
        private SurveyCalculationPoint(TBConnection connection) : base(connection)
        {
        }

        public SurveyCalculationPoint(TBConnection connection, long fid) : base(connection, fid)
        {
        }

        /// <summary>The calculated point of a main field point of the project, with its calculated coordinates.</summary>
        public static SurveyCalculationPoint Create(TBConnection connection, SurveyCalculationProject project, SurveyFieldPoint mainPoint)
        {
            var point = new SurveyCalculationPoint(connection);
            point.ProjectFID = project.FID;
            point.MainPointFID = mainPoint.FID;
            point.Identifier = mainPoint.Identifier;
            point.FieldCode = mainPoint.FieldCode;
            point.E = mainPoint.E;
            point.N = mainPoint.N;
            point.H = mainPoint.H;
            return point;
        }

        /// <summary>The stored calculated point shown as a map feature (the feature's FID is the point's).</summary>
        public SurveyCalculationPoint(TBConnection connection, Feature feature) : base(connection, feature.FID)
        {
        }

        public long ProjectFID
        {
            get { return Get("ProjectFID", long.MinValue); }
            set { Set("ProjectFID", value); }
        }

        public long MainPointFID
        {
            get { return Get("MainPointFID", long.MinValue); }
            set { Set("MainPointFID", value); }
        }

        public string Identifier
        {
            get { return Get<string>("Identifier", null); }
            set { Set("Identifier", value); }
        }

        public string FieldCode
        {
            get { return Get<string>("FieldCode", null); }
            set { Set("FieldCode", value); }
        }

        public double E
        {
            get { return Get("E", double.MinValue); }
            set { Set("E", value); }
        }

        public double N
        {
            get { return Get("N", double.MinValue); }
            set { Set("N", value); }
        }

        public double H
        {
            get { return Get("H", double.MinValue); }
            set { Set("H", value); }
        }

        /// <summary>Major semi-axis of the error ellipse.</summary>
        public double EMA
        {
            get { return Get("EMA", double.MinValue); }
            set { Set("EMA", value); }
        }

        /// <summary>Minor semi-axis of the error ellipse.</summary>
        public double EMB
        {
            get { return Get("EMB", double.MinValue); }
            set { Set("EMB", value); }
        }

        /// <summary>Standard deviation of the height.</summary>
        public double EMH
        {
            get { return Get("EMH", double.MinValue); }
            set { Set("EMH", value); }
        }

        /// <summary>Bearing of the major axis of the error ellipse.</summary>
        public double EMBEARING
        {
            get { return Get("EMBEARING", double.MinValue); }
            set { Set("EMBEARING", value); }
        }

        /// <summary>Major side of the reliability rectangle.</summary>
        public double NA
        {
            get { return Get("NA", double.MinValue); }
            set { Set("NA", value); }
        }

        public double NB
        {
            get { return Get("NB", double.MinValue); }
            set { Set("NB", value); }
        }

        public double NH
        {
            get { return Get("NH", double.MinValue); }
            set { Set("NH", value); }
        }

        public double NBEARING
        {
            get { return Get("NBEARING", double.MinValue); }
            set { Set("NBEARING", value); }
        }

        public SurveyControlDistanceResultType ControlDistanceResultType
        {
            get { return Get("ControlDistanceResultType", SurveyControlDistanceResultType.NotCheckable); }
            set { Set("ControlDistanceResultType", value); }
        }

        /// <summary>The main field point the point was calculated for; null when it has none.</summary>
        public SurveyFieldPoint MainPoint
        {
            get { return Exists<SurveyFieldPoint>(Connection, MainPointFID) ? new SurveyFieldPoint(Connection, MainPointFID) : null; }
        }
    }
}
