/*
 * Holds, for one GNSS instrument, the a priori position and height accuracies from its GNSS
 * observation groups and the new ones the user enters. AddObservationGroup keeps the last position
 * group and the last height group. The APrioriSD properties convert those groups' standard
 * deviations from the instrument length unit to the document length unit. The Converted properties
 * turn entered values back, returning null for values left at double.MinValue.
 */
using System;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Tools.DataValidation;

namespace Autodesk.Map.IM.Modules.Survey.Client.Utils.BusinessLayer
{
    /// <summary>
    /// Edit item for one GNSS instrument: new position and height accuracies of its transformation
    /// measures, entered in the document length unit.
    /// </summary>
    public class UpdateStandardDeviationTransformation : UpdateStandardDeviationInstrumentItem, IUpdateStandardDeviationItem
    {
        /// <summary>
        /// Both are null until a matching GNSS group is added, and the a priori value is
        /// double.MinValue meanwhile.
        /// </summary>
        private SurveyObservationGroup surPositionGroup;
        private SurveyObservationGroup surHeightGroup;

        /// <summary>
        /// double.MinValue marks a value not entered; IsUpdateValuesSet becomes true once either
        /// value differs from it.
        /// </summary>
        private double newPosition = double.MinValue;
        private double newHeight = double.MinValue;

        internal UpdateStandardDeviationTransformation(SurveyInstrument surInstrument, TBConnection connection)
            : base(surInstrument, connection)
        {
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
            // Both accuracies are lengths, so both convert with the distance units.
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

            // Groups of any other type are ignored, and a later group of the same type replaces
            // the earlier one.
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
