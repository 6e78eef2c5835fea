// Stand-in for the survey module's polar measurement: field point, measurement and its distance, angle and height difference elements, saved together.
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Tools.DataValidation;

namespace Autodesk.Map.IM.Modules.Survey.API.BusinessLayer
{
    public class SurveyTachymeterMeasure : ValidationBaseNotify
    {
        private SurveyTachymeterMeasure(TBConnection connection, SurveySession session)
        {
            FieldPoint = SurveyFieldPoint.Create(connection);
            Measure = SurveyMeasure.Create(connection);
            Measure.SessionFID = session.FID;
            Measure.FieldPointFID = FieldPoint.FID;
            DistanceElement = NewElement(connection);
            HzAngleElement = NewElement(connection);
            VAngleElement = NewElement(connection);
            HeightDifferenceElement = NewElement(connection);
        }

        private SurveyTachymeterMeasure(TBConnection connection, SurveyMeasure measure)
        {
            Measure = measure;
            FieldPoint = new SurveyFieldPoint(connection, measure.FieldPointFID);
            // Create makes the elements in this order: distance, horizontal angle, vertical angle,
            // height difference.
            var elements = SurveyDataObject.Select<SurveyMeasureElement>(connection, e => e.MeasureFID == measure.FID);
            DistanceElement = elements[0];
            HzAngleElement = elements[1];
            VAngleElement = elements[2];
            HeightDifferenceElement = elements[3];
        }

        public static SurveyTachymeterMeasure Create(TBConnection connection, SurveySession session)
        {
            return new SurveyTachymeterMeasure(connection, session);
        }

        /// <summary>The stored measurement with its field point and elements.</summary>
        public static SurveyTachymeterMeasure Load(TBConnection connection, SurveyMeasure measure)
        {
            return new SurveyTachymeterMeasure(connection, measure);
        }

        /// <summary>The FID of the measurement.</summary>
        public long FID
        {
            get { return Measure.FID; }
        }

        public SurveyFieldPoint FieldPoint { get; private set; }

        public SurveyMeasure Measure { get; private set; }

        public SurveyMeasureElement DistanceElement { get; private set; }

        public SurveyMeasureElement HzAngleElement { get; private set; }

        public SurveyMeasureElement VAngleElement { get; private set; }

        public SurveyMeasureElement HeightDifferenceElement { get; private set; }

        public override string Error
        {
            get
            {
                return FieldPoint.Error ?? Measure.Error ?? DistanceElement.Error ?? HzAngleElement.Error
                    ?? VAngleElement.Error ?? HeightDifferenceElement.Error;
            }
        }

        /// <summary>
        /// Reductions of the observations (atmosphere, instrument constants) belong to the survey
        /// calculation, which is not rebuilt here: the observed values stay as measured.
        /// </summary>
        public void Correct()
        {
        }

        /// <summary>
        /// A priori accuracies come from the survey calculation, which is not rebuilt here: the
        /// elements keep no standard deviation.
        /// </summary>
        public void CalculateDistanceStandardDeviation()
        {
        }

        public void Save()
        {
            FieldPoint.Save();
            Measure.Save();
            DistanceElement.Save();
            HzAngleElement.Save();
            VAngleElement.Save();
            HeightDifferenceElement.Save();
        }

        private SurveyMeasureElement NewElement(TBConnection connection)
        {
            SurveyMeasureElement element = SurveyMeasureElement.Create(connection);
            element.MeasureFID = Measure.FID;
            return element;
        }
    }
}
