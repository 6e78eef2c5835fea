/*
 * Ties an untyped object to its SurveyObjectType, plus a flag that marks points elements, so that
 * one entry carries both what it holds and how to treat it. All three values can still be changed
 * after construction.
 */
using Autodesk.Gis.Map.Survey.ImportExport;

namespace Autodesk.Gis.Map.Survey.UI.Utils
{
    class SurveyTreeElement
    {
        bool isPointsElement;
        /// <summary>
        /// The object is held untyped, so Type is what tells users of this class what kind of
        /// object it is.
        /// </summary>
        object baseObject;
        SurveyObjectType type;

        /// <summary>
        /// This constructor leaves isPointsElement at its default of false.
        /// </summary>
        public SurveyTreeElement(object baseObject, SurveyObjectType type)
        {
            this.baseObject = baseObject;
            this.type = type;
        }

        /// <summary>
        /// Use this constructor when the points flag must be set at creation; otherwise it matches
        /// the two-argument constructor.
        /// </summary>
        public SurveyTreeElement(object baseObject, SurveyObjectType type, bool isPointsElement)
        {
            this.baseObject = baseObject;
            this.type = type;
            this.isPointsElement = isPointsElement;
        }

        public bool IsPointsElement
        {
            get
            { return this.isPointsElement; }
            set
            { this.isPointsElement = value; }
        }


        public object BaseObject
        {
            get
            { return this.baseObject; }
            set
            { this.baseObject = value; }
        }

        public SurveyObjectType Type
        {
            get
            { return this.type; }
            set
            { this.type = value; }
        }
    }
}
