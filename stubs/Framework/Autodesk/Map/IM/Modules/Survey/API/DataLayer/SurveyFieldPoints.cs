// Stand-in for the survey module's field points of one calculation project: the points its sessions stand on or measure to.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Modules.Survey.API.BusinessLayer;

namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyFieldPoints : SurveyDataObjectList<SurveyFieldPoint>
    {
        public SurveyFieldPoints(TBConnection connection, SurveyCalculationProject project)
            : base(connection)
        {
            HashSet<long> fids = ProjectFieldPointFids(connection, project.FID);
            Load(p => fids.Contains(p.FID));
        }

        /// <summary>True when the list holds the field point with this FID.</summary>
        public bool Contains(long fid)
        {
            return this.Any(p => p.FID == fid);
        }

        /// <summary>The FIDs of the project's field points of one calculation kind (fix, new or moveable; planimetry or heights).</summary>
        public static HashSet<long> FidDictionary(TBConnection connection, SurveyCalculationProject project, SurveyFieldPointsTypeList type)
        {
            HashSet<long> fids = ProjectFieldPointFids(connection, project.FID);
            bool planimetry = type <= SurveyFieldPointsTypeList.PlanimetryMovePoint;
            PointCalcType kind;
            switch (type)
            {
                case SurveyFieldPointsTypeList.PlanimetryFixpoint:
                case SurveyFieldPointsTypeList.AltimetryFixpoint:
                    kind = PointCalcType.FixPoint;
                    break;
                case SurveyFieldPointsTypeList.PlanimetryNewPoint:
                case SurveyFieldPointsTypeList.AltimetryNewPoint:
                    kind = PointCalcType.NewPoint;
                    break;
                default:
                    kind = PointCalcType.MovePoint;
                    break;
            }

            return new HashSet<long>(SurveyDataObject.Select<SurveyFieldPoint>(connection, p => fids.Contains(p.FID) && (planimetry ? p.PlaniType : p.AltiType) == kind).Select(p => p.FID));
        }

        private static HashSet<long> ProjectFieldPointFids(TBConnection connection, long projectFid)
        {
            var fids = new HashSet<long>();
            foreach (SurveySession session in SurveyDataObject.Select<SurveySession>(connection, s => s.ProjectFID == projectFid))
            {
                if (session.FieldPointFID != long.MinValue)
                {
                    fids.Add(session.FieldPointFID);
                }

                foreach (SurveyMeasure measure in SurveyDataObject.Select<SurveyMeasure>(connection, m => m.SessionFID == session.FID))
                {
                    fids.Add(measure.FieldPointFID);
                }
            }

            return fids;
        }
    }
}
