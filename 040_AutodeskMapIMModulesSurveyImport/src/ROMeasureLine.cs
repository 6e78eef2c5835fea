/*
 * Abstract base that holds the identifier, field code and point type shared by point lines;
 * subclasses fill the first two while parsing, while the default Insert does nothing and the
 * default Parse reports success.
 */
using Autodesk.Map.IM.Modules.Survey.ImportAPI;

namespace Autodesk.Map.IM.Modules.Survey.Import.RO
{
    /// <summary>
    /// Measurement class , but not contains the start of the connecting line
    /// </summary>
    abstract class ROMeasureLine : ROLine
    {
        #region fields

        private string identifier;
        private string fieldCode;
        private PointType pointType;

        #endregion


        #region properties

        protected string Identifier
        {
            get { return identifier; }
            set { identifier = value; }
        }

        protected string FieldCode
        {
            get { return fieldCode; }
            set { fieldCode = value; }
        }

        protected PointType PointType
        {
            get { return pointType; }
            set { pointType = value; }
        }

        #endregion

        protected ROMeasureLine(string rawline, int lineNumber, ROFile file, PointType ptType) : base(rawline, lineNumber, file)
        {
            PointType = ptType;
        }
        
        public override void Insert()
		{
		}

		/// <summary>
		/// Subclasses validate their parsed values here; ROMeasurementLine calls it at the start of
		/// Insert.
		/// </summary>
		protected abstract bool Check();

        #region overrides

        public override bool Parse()
        {
            return true;
        }

        #endregion
    }
}
