using System;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.UnitSupport;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;

namespace Autodesk.Map.IM.Modules.Survey.Client.Utils.BusinessLayer
{
    /// <summary>
    /// Base of the edit items of one instrument: its id and name, and the conversion of accuracies
    /// between the instrument's units (stored) and the document's units (shown and entered).
    /// </summary>
    public abstract class UpdateStandardDeviationInstrumentItem : LayerBase
    {
        private readonly SurveyInstrument surInstrument;

        private readonly MeasuringUnit docLengthUnit;

        private readonly MeasuringUnit docAngleUnit;

        internal UpdateStandardDeviationInstrumentItem(SurveyInstrument surInstrument, TBConnection connection)
            : base(connection)
        {
            if (surInstrument == null)
            {
                throw new ArgumentNullException("surInstrument");
            }

            this.surInstrument = surInstrument;
            docLengthUnit = connection.GetUnit(MeasuringUnitType.Length);
            docAngleUnit = connection.GetUnit(MeasuringUnitType.Angle);
        }

        public long ID
        {
            get { return surInstrument.FID; }
        }

        public string InstrumentName
        {
            get { return surInstrument.Name; }
        }

        /// <summary>A stored a priori value (instrument unit) in the document unit; double.MinValue stays "not set".</summary>
        protected double ToDocument(double value, bool length)
        {
            MeasuringUnit instrumentUnit = length ? surInstrument.DistanceUnit : surInstrument.AngleUnit;
            MeasuringUnit documentUnit = length ? docLengthUnit : docAngleUnit;
            if (value == double.MinValue || instrumentUnit == documentUnit)
            {
                return value;
            }

            return Conversion.FromUnitToUnit(value, instrumentUnit, documentUnit);
        }

        /// <summary>An entered value (document unit) in the instrument unit; null when it was not entered.</summary>
        protected double? ToInstrument(double value, bool length)
        {
            MeasuringUnit instrumentUnit = length ? surInstrument.DistanceUnit : surInstrument.AngleUnit;
            MeasuringUnit documentUnit = length ? docLengthUnit : docAngleUnit;
            if (value == double.MinValue)
            {
                return null;
            }

            if (instrumentUnit != documentUnit)
            {
                return Conversion.FromUnitToUnit(value, documentUnit, instrumentUnit);
            }

            return value;
        }
    }
}
