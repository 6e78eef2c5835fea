/*
 * Parses a fixed-column RO line that gives a measured distance between two points, each named by
 * an identifier and a field code, and passes it to the plug-in's control distance insert. ROFile
 * keeps such lines outside sessions and calls Parse, then Insert, on each one after every session
 * has been imported. Insert runs Check first, which stops the import on a missing identifier but
 * only skips the line when the distance is missing.
 */
using Autodesk.Map.IM.Modules.Survey.Import.RO.Exceptions;
using Autodesk.Map.IM.Modules.Survey.Import.RO.Properties;
using Autodesk.Map.IM.Modules.Survey.ImportAPI;
using JetBrains.Annotations;

namespace Autodesk.Map.IM.Modules.Survey.Import.RO
{
    internal class ROControlDistanceLine : ROMeasureLine
    {
        /// <summary>
        /// Parse stores null here when the column is empty, because Check tests for null and not
        /// for an empty string.
        /// </summary>
        private string fromIdentifier = null;

        private string fromFieldCode = null;

        /// <summary>
        /// Stays Constant.NullDouble until Parse reads a value, and Check treats that value as no
        /// distance.
        /// </summary>
        private double distance = Constant.NullDouble;

        internal ROControlDistanceLine([NotNull] string rawline, int lineNumber, ROFile file, PointType ptType)
            : base(rawline, lineNumber, file, ptType)
        {
        }

        protected string FromIdentifier
        {
            get { return fromIdentifier; }
            set { fromIdentifier = value; }
        }

        protected string FromFieldCode
        {
            get { return fromFieldCode; }
            set { fromFieldCode = value; }
        }

        /// <summary>
        /// The end point reuses the base class Identifier and FieldCode, so only the start point
        /// needs fields of its own.
        /// </summary>
        protected string ToIdentifier
        {
            get { return Identifier; }
            set { Identifier = value; }
        }

        protected string ToFieldCode
        {
            get { return FieldCode; }
            set { FieldCode = value; }
        }

        internal double Distance
        {
            get { return distance; }
        }

        public override void Insert()
        {
            if (!Check())
                return;

            try
            {
                File.Plugin.InsertControlDistance(FromIdentifier, FromFieldCode, ToIdentifier, ToFieldCode, Distance);
            }
            catch (ImportMeasurementException ex)
            {
                // Both plug-in exceptions are wrapped with the line number, so the user sees which
                // line held the rejected value.
                throw new ROFormatException(string.Format(Resources.ExceptionROFormatUnsupportedDataValue, LineNumber), ex);
            }
            catch (ImportInvalidDataException ex)
            {
                throw new ROFormatException(string.Format(Resources.ExceptionROFormatUnsupportedDataValue, LineNumber), ex);
            }
        }

        public override bool Parse()
        {
            // Columns read: from-identifier at 5 and to-identifier at 15, nine characters each;
            // from and to field codes at 55 and 61, five characters each; distance at 43, eleven
            // characters.
            FromIdentifier = ROTools.FetchStringCodeData(Line, ROConstants.controlDistanceFromIdentifierStartPos, ROConstants.identifierLength);
            if (string.IsNullOrEmpty(FromIdentifier))
                FromIdentifier = null;

            ToIdentifier = ROTools.FetchStringCodeData(Line, ROConstants.controlDistanceToIdentifierStartPos, ROConstants.identifierLength);
            if (string.IsNullOrEmpty(ToIdentifier))
                ToIdentifier = null;

            // Field codes may stay null, because Check does not test them and Insert passes them
            // on as they are.
            FromFieldCode = ROTools.FetchStringCodeData(Line, ROConstants.controlDistanceFromFieldCodeStartPos, ROConstants.measurementFieldCodeLength);
            if (string.IsNullOrEmpty(FromFieldCode))
                FromFieldCode = null;

            ToFieldCode = ROTools.FetchStringCodeData(Line, ROConstants.controlDistanceToFieldCodeStartPos, ROConstants.measurementFieldCodeLength);
            if (string.IsNullOrEmpty(ToFieldCode))
                ToFieldCode = null;

            // A distance that cannot be read comes back as Constant.NullDouble, so Check later
            // skips this line.
            distance = ROTools.FetchDoubleCodeData(Line, ROConstants.controlDistanceDistanceMeasuredStartPos, ROConstants.controlDistanceDistanceMeasuredLength, Resources.MessageControlDistance, LineNumber);

            return true;
        }

        protected override bool Check()
        {
            // A missing start or end identifier throws and aborts the import, while a missing
            // distance only sends a message and returns false so that Insert skips this line
            // alone.
            if (FromIdentifier == null)
            {
                throw new ROFormatException(Resources.ExceptionROFormatIdentifierNullForMeasurement0, LineNumber);
            }

            if (ToIdentifier == null)
            {
                throw new ROFormatException(Resources.ExceptionROFormatIdentifierNullForMeasurement0, LineNumber);
            }

            if (Distance == Constant.NullDouble)
            {
                OnInsertMessage(Resources.MessageDistanceValueNull0, LineNumber.ToString());
                return false;
            }

            return true;
        }
    }
}
