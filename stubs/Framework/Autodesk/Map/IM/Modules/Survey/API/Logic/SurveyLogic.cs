// Stand-in for the survey module's logic on field points and measurements: classifying field points as fix, moveable or new points and switching measurements to detail points on and off.
using System.Collections.Generic;
using System.Linq;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Modules.Survey.API.BusinessLayer;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.API.Exceptions;

namespace Autodesk.Map.IM.Modules.Survey.API.Logic
{
    public static class SurveyLogic
    {
        /// <summary>
        /// Makes the points fix points of the list's kind (planimetry or heights): they need
        /// coordinates of that kind. Points taken from the moveable list lose their moveable measures.
        /// </summary>
        public static void SetFieldPointAsFixPoints(bool save, IList<SurveyFieldPoint> fieldPoints, SurveyFieldPointsTypeList from, SurveyCalculationProject project, TBConnection connection)
        {
            bool planimetry = IsPlanimetry(from);
            List<SurveyFieldPoint> unset = fieldPoints.Where(p => planimetry ? !p.IsPlaniReferenceCompatible : !p.IsAltiReferenceCompatible).ToList();
            if (unset.Count > 0)
            {
                throw new FieldPointNotFixCompatibleException(unset);
            }

            SetType(save, fieldPoints, from, project, connection, PointCalcType.FixPoint);
        }

        /// <summary>Makes the points moveable points: each gets a moveable measure of its coordinates in the project's moveable point session.</summary>
        public static void SetFieldPointAsMoveablePoints(bool save, IList<SurveyFieldPoint> fieldPoints, SurveyFieldPointsTypeList from, SurveyCalculationProject project, TBConnection connection, Documents documents)
        {
            bool planimetry = IsPlanimetry(from);
            List<SurveyFieldPoint> unset = fieldPoints.Where(p => planimetry ? !p.IsPlaniReferenceCompatible : !p.IsAltiReferenceCompatible).ToList();
            if (unset.Count > 0)
            {
                throw new FieldPointNotMoveableCompatibleException(unset);
            }

            SetType(save, fieldPoints, from, project, connection, PointCalcType.MovePoint);
            foreach (SurveyFieldPoint point in fieldPoints)
            {
                SurveyMoveableFixpointMeasure measure = SurveyMoveableFixpointMeasure.Create(connection, project.MoveablePointsSession, point, planimetry, !planimetry);
                if (save)
                {
                    measure.Save();
                }
            }
        }

        /// <summary>Makes the points new points, calculated by the adjustment.</summary>
        public static void SetFieldPointAsNewPoints(bool save, IList<SurveyFieldPoint> fieldPoints, SurveyFieldPointsTypeList from, SurveyCalculationProject project, TBConnection connection)
        {
            SetType(save, fieldPoints, from, project, connection, PointCalcType.NewPoint);
        }

        /// <summary>Takes every measurement to a detail point of the project into the calculation.</summary>
        public static void SetActiveAllDetailPointMeasurements(long projectFid, TBConnection connection)
        {
            SetDetailPointMeasurementsActive(connection, ProjectMeasures(projectFid, connection), true);
        }

        /// <summary>Leaves every measurement to a detail point of the project out of the calculation.</summary>
        public static void SetInActiveAllDetailPointMeasurements(long projectFid, TBConnection connection)
        {
            SetDetailPointMeasurementsActive(connection, ProjectMeasures(projectFid, connection), false);
        }

        /// <summary>Sets the elements of the measurements to detail points (points no station stands on) active or inactive, and stores them.</summary>
        internal static void SetDetailPointMeasurementsActive(TBConnection connection, IEnumerable<SurveyMeasure> measures, bool active)
        {
            HashSet<long> stations = new HashSet<long>(SurveyDataObject.Select<SurveySession>(connection, null).Select(s => s.FieldPointFID));
            foreach (SurveyMeasure measure in measures.Where(m => !stations.Contains(m.FieldPointFID)))
            {
                foreach (SurveyMeasureElement element in SurveyDataObject.Select<SurveyMeasureElement>(connection, e => e.MeasureFID == measure.FID))
                {
                    element.Active = active;
                    element.Save();
                }
            }
        }

        private static IEnumerable<SurveyMeasure> ProjectMeasures(long projectFid, TBConnection connection)
        {
            HashSet<long> sessions = new HashSet<long>(SurveyDataObject.Select<SurveySession>(connection, s => s.ProjectFID == projectFid).Select(s => s.FID));
            return SurveyDataObject.Select<SurveyMeasure>(connection, m => sessions.Contains(m.SessionFID));
        }

        private static bool IsPlanimetry(SurveyFieldPointsTypeList list)
        {
            return list <= SurveyFieldPointsTypeList.PlanimetryMovePoint;
        }

        /// <summary>Gives the points the kind in the list's dimension; points leaving the moveable list lose their moveable measures of it.</summary>
        private static void SetType(bool save, IList<SurveyFieldPoint> fieldPoints, SurveyFieldPointsTypeList from, SurveyCalculationProject project, TBConnection connection, PointCalcType type)
        {
            bool planimetry = IsPlanimetry(from);
            bool fromMoveable = from == SurveyFieldPointsTypeList.PlanimetryMovePoint || from == SurveyFieldPointsTypeList.AltimetryMovePoint;
            foreach (SurveyFieldPoint point in fieldPoints)
            {
                if (planimetry)
                {
                    point.PlaniType = type;
                }
                else
                {
                    point.AltiType = type;
                }

                if (fromMoveable)
                {
                    foreach (SurveyMoveableFixpointMeasure measure in SurveyDataObject.Select<SurveyMoveableFixpointMeasure>(connection,
                        m => m.FieldPointFID == point.FID && (planimetry ? m.Planimetry : m.Altimetry)))
                    {
                        measure.Delete();
                    }
                }

                if (save)
                {
                    point.Save();
                }
            }

            project.ResetFieldPointCache();
        }
    }
}
