// Stand-in for the survey module's update of the a priori standard deviations of a session's measurements.
using System.Linq;
using Autodesk.Map.IM.Modules.Survey.API.BusinessLayer;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;

namespace Autodesk.Map.IM.Modules.Survey.API.Logic
{
    public static class SurveyStandardDeviation
    {
        /// <summary>
        /// Gives the polar measurements of the session the new accuracies: the distance parameters
        /// (constant parts A and B, part C in ppm) to their distance elements, the angle and height
        /// difference accuracies to those elements, the centring error to the session. A null value
        /// is left as it is.
        /// </summary>
        public static void UpdateTachymeterMeasures(SurveySession session, double? distanceParamA, double? distanceParamB, double? distanceParamC,
                                                    double? horizontalAngle, double? verticalAngle, double? heightDifference, double? centeringError)
        {
            foreach (SurveyMeasure measure in SurveyDataObject.Select<SurveyMeasure>(session.Connection, m => m.SessionFID == session.FID))
            {
                // SurveyTachymeterMeasure makes its elements in this order: distance, horizontal
                // angle, vertical angle, height difference.
                var elements = SurveyDataObject.Select<SurveyMeasureElement>(session.Connection, e => e.MeasureFID == measure.FID);
                if (elements.Count < 4)
                {
                    continue;
                }

                Update(elements[0], distanceParamA, distanceParamB, distanceParamC);
                Update(elements[1], horizontalAngle, null, null);
                Update(elements[2], verticalAngle, null, null);
                Update(elements[3], heightDifference, null, null);
            }

            if (centeringError.HasValue)
            {
                session.CenteringError = centeringError.Value;
                session.Save();
            }
        }

        /// <summary>Gives the GNSS observations of the session the new position and height accuracies.</summary>
        public static void UpdateTransformationMeasures(SurveySession session, double? position, double? height)
        {
            foreach (SurveyGPSMeasure measure in SurveyDataObject.Select<SurveyGPSMeasure>(session.Connection, m => m.SessionFID == session.FID))
            {
                if (position.HasValue)
                {
                    measure.EastStandardDeviation = position.Value;
                    measure.NorthStandardDeviation = position.Value;
                }

                if (height.HasValue)
                {
                    measure.HeightStandardDeviation = height.Value;
                }

                measure.Save();
            }
        }

        /// <summary>Gives the moveable fix point measures of the session the new position and height accuracies.</summary>
        public static void UpdateMoveableMeasures(SurveySession session, double? position, double? height)
        {
            foreach (SurveyMoveableFixpointMeasure measure in SurveyDataObject.Select<SurveyMoveableFixpointMeasure>(session.Connection, m => m.SessionFID == session.FID))
            {
                if (position.HasValue && measure.Planimetry)
                {
                    measure.StdE = position.Value;
                    measure.StdN = position.Value;
                }

                if (height.HasValue && measure.Altimetry)
                {
                    measure.StdH = height.Value;
                }

                measure.Save();
            }
        }

        /// <summary>Gives the control distances of the session's calculation project the new distance parameters.</summary>
        public static void UpdateControlDistanceMeasures(SurveySession session, double? distanceParamA, double? distanceParamB, double? distanceParamC)
        {
            foreach (SurveyControlDistanceMeasure measure in SurveyDataObject.Select<SurveyControlDistanceMeasure>(session.Connection, d => d.ProjectFID == session.ProjectFID))
            {
                if (distanceParamA.HasValue)
                {
                    measure.StandardDeviation1 = distanceParamA.Value;
                }

                if (distanceParamB.HasValue)
                {
                    measure.StandardDeviation2 = distanceParamB.Value;
                }

                if (distanceParamC.HasValue)
                {
                    measure.StandardDeviation3 = distanceParamC.Value;
                }

                measure.Save();
            }
        }

        private static void Update(SurveyMeasureElement element, double? first, double? second, double? third)
        {
            if (!first.HasValue && !second.HasValue && !third.HasValue)
            {
                return;
            }

            if (first.HasValue)
            {
                element.StandardDeviation1 = first.Value;
            }

            if (second.HasValue)
            {
                element.StandardDeviation2 = second.Value;
            }

            if (third.HasValue)
            {
                element.StandardDeviation3 = third.Value;
            }

            element.Save();
        }
    }
}
