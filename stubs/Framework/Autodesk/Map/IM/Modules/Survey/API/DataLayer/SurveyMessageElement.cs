// Stand-in for the survey module's element a calculation message refers to: a field point, measure element, control distance, reference frame or session, by kind and FID.
namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer
{
    public class SurveyMessageElement
    {
        public SurveyMessageElement(SurveyMessageElementType type, long id)
        {
            Type = type;
            ID = id;
        }

        public SurveyMessageElementType Type { get; }

        /// <summary>The FID of the element; long.MinValue when it has none.</summary>
        public long ID { get; }

        public enum SurveyMessageElementType
        {
            NA = 0,
            FieldPointElement = 1,
            MeasureElement = 2,
            ControlDistanceElement = 3,
            InsufficientRefFrameElement = 4,
            ReferenceFrameElement = 5,
            Session = 6
        }
    }
}
