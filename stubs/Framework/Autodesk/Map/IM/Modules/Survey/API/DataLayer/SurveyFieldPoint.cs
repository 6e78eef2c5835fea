// Stand-in for the survey module's field point record: a measured point as named in the field.
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyFieldPoint : SurveyDataObject
    {
        private SurveyFieldPoint(TBConnection connection) : base(connection)
        {
        }

        public SurveyFieldPoint(TBConnection connection, long fid) : base(connection, fid)
        {
        }

        /// <summary>The stored field point a map feature shows (the feature's FID is the point's).</summary>
        public SurveyFieldPoint(TBConnection connection, Feature feature) : base(connection, feature.FID)
        {
        }

        public static SurveyFieldPoint Create(TBConnection connection)
        {
            return new SurveyFieldPoint(connection);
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

        public SurveyPointType Type
        {
            get { return Get("Type", (SurveyPointType)0); }
            set { Set("Type", value); }
        }

        public PointCalcType PlaniType
        {
            get { return Get("PlaniType", (PointCalcType)0); }
            set { Set("PlaniType", value); }
        }

        public PointCalcType AltiType
        {
            get { return Get("AltiType", (PointCalcType)0); }
            set { Set("AltiType", value); }
        }

        /// <summary>Easting: given for a fix point, calculated for a new point; double.MinValue when unknown.</summary>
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

        /// <summary>The main point this point was found identical to; long.MinValue for a main point.</summary>
        public long MainPointFID
        {
            get { return Get("MainPointFID", long.MinValue); }
            set { Set("MainPointFID", value); }
        }

        public bool IsMainPoint
        {
            get { return MainPointFID == long.MinValue; }
        }

        /// <summary>The main point of the point: itself for a main point.</summary>
        public SurveyFieldPoint MainPoint
        {
            get { return IsMainPoint ? this : new SurveyFieldPoint(Connection, MainPointFID); }
        }

        /// <summary>True when the point has a position, so it can be a planimetric reference (fix) point.</summary>
        public bool IsPlaniReferenceCompatible
        {
            get { return E != double.MinValue && N != double.MinValue; }
        }

        /// <summary>True when the point has a height, so it can be a height reference (fix) point.</summary>
        public bool IsAltiReferenceCompatible
        {
            get { return H != double.MinValue; }
        }

        /// <summary>The point as a feature with its position; null while it has none.</summary>
        public Feature Feature
        {
            get { return IsPlaniReferenceCompatible ? new Feature(null, FID, new Graphic.Point(E, N, H == double.MinValue ? 0.0 : H)) : null; }
        }

        public override string Error
        {
            get { return string.IsNullOrEmpty(Identifier) ? "The field point has no identifier." : null; }
        }
    }
}
