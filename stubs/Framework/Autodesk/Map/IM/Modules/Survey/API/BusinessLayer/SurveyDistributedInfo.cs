// Stand-in for the survey module's record of a distributed point: where a calculated point was written, with which coordinates.
using System;
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;

namespace Autodesk.Map.IM.Modules.Survey.API.BusinessLayer
{
    public class SurveyDistributedInfo : SurveyDataObject
    {
        private SurveyDistributedInfo(TBConnection connection) : base(connection)
        {
        }

        public SurveyDistributedInfo(TBConnection connection, long fid) : base(connection, fid)
        {
        }

        public static SurveyDistributedInfo Create(TBConnection connection)
        {
            return new SurveyDistributedInfo(connection);
        }

        public long CalculationProjectFID
        {
            get { return Get("CalculationProjectFID", long.MinValue); }
            set { Set("CalculationProjectFID", value); }
        }

        /// <summary>The main point the distributed point belongs to (the field point itself).</summary>
        public long MainPointFID
        {
            get { return FieldPointFID; }
        }

        /// <summary>The calculated point of the distributed point (the field point's calculated point).</summary>
        public long CalculationPointFID
        {
            get
            {
                long fid = FieldPointFID;
                SurveyCalculationPoint point = Select<SurveyCalculationPoint>(Connection, p => p.MainPointFID == fid).FirstOrDefault();
                return point == null ? long.MinValue : point.FID;
            }
        }

        public long FieldPointFID
        {
            get { return Get("FieldPointFID", long.MinValue); }
            set { Set("FieldPointFID", value); }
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

        public string DocumentName
        {
            get { return Get<string>("DocumentName", null); }
            set { Set("DocumentName", value); }
        }

        public string FeatureClassName
        {
            get { return Get<string>("FeatureClassName", null); }
            set { Set("FeatureClassName", value); }
        }

        public long JobID
        {
            get { return Get("JobID", long.MinValue); }
            set { Set("JobID", value); }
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

        public DateTime DistributionDate
        {
            get { return Get("DistributionDate", DateTime.MinValue); }
            set { Set("DistributionDate", value); }
        }
    }
}
