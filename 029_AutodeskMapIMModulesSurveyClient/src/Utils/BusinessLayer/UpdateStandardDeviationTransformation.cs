using System;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.UnitSupport;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Tools.DataValidation;

namespace Autodesk.Map.IM.Modules.Survey.Client.Utils.BusinessLayer
{
    /// <summary>
    /// Edit item for one GNSS instrument: new position and height accuracies of its transformation
    /// measures, entered in the document length unit.
    /// </summary>
    public class UpdateStandardDeviationTransformation : LayerBase, IUpdateStandardDeviationItem
    {
        private readonly SurveyInstrument surInstrument;

        private readonly MeasuringUnit docLengthUnit;

        private readonly MeasuringUnit docAngleUnit;

        private SurveyObservationGroup surPositionGroup;
        private SurveyObservationGroup surHeightGroup;

        private double newPosition = double.MinValue;
        private double newHeight = double.MinValue;

        internal UpdateStandardDeviationTransformation(SurveyInstrument surInstrument, TBConnection connection)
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
        private double ToDocument(double value, bool length)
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
        private double? ToInstrument(double value, bool length)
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

        public bool IsUpdateValuesSet
        {
            get { return newPosition != double.MinValue || newHeight != double.MinValue; }
        }

        [UnderlyingLayerValidationRule(typeof(SurveyInstrument), "StdPosition")]
        public double NewStandardDeviationPosition
        {
            get { return newPosition; }
            set
            {
                newPosition = value;
                ValidateProperty("NewStandardDeviationPosition");
            }
        }

        public double APrioriSDPosition
        {
            get { return ToDocument(surPositionGroup == null ? double.MinValue : surPositionGroup.StandardDeviation, true); }
        }

        internal double? ConvertedNewStandardDeviationPosition
        {
            get { return ToInstrument(newPosition, true); }
        }

        [UnderlyingLayerValidationRule(typeof(SurveyInstrument), "StdHeight")]
        public double NewStandardDeviationHeight
        {
            get { return newHeight; }
            set
            {
                newHeight = value;
                ValidateProperty("NewStandardDeviationHeight");
            }
        }

        public double APrioriSDHeight
        {
            get { return ToDocument(surHeightGroup == null ? double.MinValue : surHeightGroup.StandardDeviation, true); }
        }

        internal double? ConvertedNewStandardDeviationHeight
        {
            get { return ToInstrument(newHeight, true); }
        }

        void IUpdateStandardDeviationItem.AddObservationGroup(SurveyObservationGroup observationGroup)
        {
            if (observationGroup == null)
            {
                throw new ArgumentNullException("observationGroup");
            }

            if (observationGroup.Type == SurveyObservationGroup.SurveyObservationGroupType.GnssPosition)
            {
                surPositionGroup = observationGroup;
            }
            else if (observationGroup.Type == SurveyObservationGroup.SurveyObservationGroupType.GnssHeight)
            {
                surHeightGroup = observationGroup;
            }
        }
    }
}
