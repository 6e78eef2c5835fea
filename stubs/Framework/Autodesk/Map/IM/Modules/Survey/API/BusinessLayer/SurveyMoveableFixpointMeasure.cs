// Stand-in for the survey module's moveable fix point measure: the given position or height of a field point that the adjustment may move within its standard deviation.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;

namespace Autodesk.Map.IM.Modules.Survey.API.BusinessLayer
{
    public class SurveyMoveableFixpointMeasure : SurveyDataObject
    {
        private SurveyMoveableFixpointMeasure(TBConnection connection) : base(connection)
        {
        }

        public SurveyMoveableFixpointMeasure(TBConnection connection, long fid) : base(connection, fid)
        {
        }

        /// <summary>A new measure of the field point's position and/or height in the session.</summary>
        public static SurveyMoveableFixpointMeasure Create(TBConnection connection, SurveySession session, SurveyFieldPoint fieldPoint, bool planimetry, bool altimetry)
        {
            var measure = new SurveyMoveableFixpointMeasure(connection);
            measure.SessionFID = session.FID;
            measure.FieldPointFID = fieldPoint.FID;
            measure.Planimetry = planimetry;
            measure.Altimetry = altimetry;
            measure.E = fieldPoint.E;
            measure.N = fieldPoint.N;
            measure.H = fieldPoint.H;
            return measure;
        }

        public long SessionFID
        {
            get { return Get("SessionFID", long.MinValue); }
            set { Set("SessionFID", value); }
        }

        public long FieldPointFID
        {
            get { return Get("FieldPointFID", long.MinValue); }
            set { Set("FieldPointFID", value); }
        }

        public bool Planimetry
        {
            get { return Get("Planimetry", false); }
            set { Set("Planimetry", value); }
        }

        public bool Altimetry
        {
            get { return Get("Altimetry", false); }
            set { Set("Altimetry", value); }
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

        public double StdE
        {
            get { return Get("StdE", double.MinValue); }
            set { Set("StdE", value); }
        }

        public double StdN
        {
            get { return Get("StdN", double.MinValue); }
            set { Set("StdN", value); }
        }

        public double StdH
        {
            get { return Get("StdH", double.MinValue); }
            set { Set("StdH", value); }
        }

        /// <summary>The document the given coordinates were taken from.</summary>
        public string DocumentName
        {
            get { return Get<string>("DocumentName", null); }
            set { Set("DocumentName", value); }
        }

        /// <summary>The feature class the given coordinates were taken from.</summary>
        public string FeatureClassName
        {
            get { return Get<string>("FeatureClassName", null); }
            set { Set("FeatureClassName", value); }
        }

        /// <summary>The main point of the measured field point.</summary>
        public SurveyFieldPoint MainPoint
        {
            get { return new SurveyFieldPoint(Connection, FieldPointFID).MainPoint; }
        }

        public string Identifier
        {
            get { return new SurveyFieldPoint(Connection, FieldPointFID).Identifier; }
        }
    }
}
