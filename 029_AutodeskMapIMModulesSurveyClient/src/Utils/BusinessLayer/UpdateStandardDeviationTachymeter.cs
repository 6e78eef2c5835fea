/*
 * Holds, for one tachymeter, the a priori accuracies found in a project's observation groups and
 * the new accuracies a user enters. AddObservationGroup keeps one group per type. The APrioriSD
 * properties read a group's standard deviation and convert it from the instrument unit to the
 * document unit. The New properties hold entered document-unit values and validate each
 * assignment. The Converted properties turn those values back into instrument units, or null when
 * nothing was entered. double.MinValue marks an absent value, both for a missing group and for a
 * value not entered.
 */
using System;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Tools.DataValidation;

namespace Autodesk.Map.IM.Modules.Survey.Client.Utils.BusinessLayer
{
    /// <summary>
    /// Edit item for one tachymeter instrument: new distance parameters, angle, height difference
    /// and centring accuracies. Values are entered in the document units and converted to the
    /// instrument units only when written.
    /// </summary>
    public class UpdateStandardDeviationTachymeter : UpdateStandardDeviationInstrumentItem, IUpdateStandardDeviationItem
    {
        /// <summary>
        /// The last group of each type passed to AddObservationGroup. Each is null until one
        /// arrives, which makes the matching a priori value double.MinValue.
        /// </summary>
        private SurveyObservationGroup surDistanceGroup;
        private SurveyObservationGroup surHorizontalAngleGroup;
        private SurveyObservationGroup surVerticalAngleGroup;
        private SurveyObservationGroup surHeightDifferenceGroup;
        private SurveyObservationGroup surCenteringGroup;

        /// <summary>
        /// double.MinValue means not entered; all seven fields start there, so IsUpdateValuesSet is
        /// false until one is assigned.
        /// </summary>
        private double newDistanceA = double.MinValue;
        private double newDistanceB = double.MinValue;
        private double newDistanceC = double.MinValue;
        private double newHorizontalAngle = double.MinValue;
        private double newVerticalAngle = double.MinValue;
        private double newHeightDifference = double.MinValue;
        private double newCenteringError = double.MinValue;

        internal UpdateStandardDeviationTachymeter(SurveyInstrument surInstrument, TBConnection connection)
            : base(surInstrument, connection)
        {
        }

        public bool IsUpdateValuesSet
        {
            get
            {
                // True as soon as any one of the seven values differs from double.MinValue;
                // assigning double.MinValue back counts as clearing it.
                return newDistanceA != double.MinValue ||
                       newDistanceB != double.MinValue ||
                       newDistanceC != double.MinValue ||
                       newHorizontalAngle != double.MinValue ||
                       newVerticalAngle != double.MinValue ||
                       newHeightDifference != double.MinValue ||
                       newCenteringError != double.MinValue;
            }
        }

        /// <summary>
        /// The setter stores the value and then calls ValidateProperty with this property's own
        /// name, so renaming the property means changing that string too. The attribute names the
        /// instrument field ParamA.
        /// </summary>
        [UnderlyingLayerValidationRule(typeof(SurveyInstrument), "ParamA")]
        public double NewStandardDeviationDistanceParamA
        {
            get { return newDistanceA; }
            set
            {
                newDistanceA = value;
                ValidateProperty("NewStandardDeviationDistanceParamA");
            }
        }

        public double APrioriSDDistanceParamA
        {
            get { return ToDocument(surDistanceGroup == null ? double.MinValue : surDistanceGroup.StandardDeviation1, true); }
        }

        internal double? ConvertedNewStandardDeviationDistanceParamA
        {
            // Null while not entered; otherwise the document-unit value in the instrument distance
            // unit, e.g. 2 entered in millimetres gives 0.002 for a metre instrument.
            get { return ToInstrument(newDistanceA, true); }
        }

        [UnderlyingLayerValidationRule(typeof(SurveyInstrument), "ParamB")]
        public double NewStandardDeviationDistanceParamB
        {
            get { return newDistanceB; }
            set
            {
                newDistanceB = value;
                ValidateProperty("NewStandardDeviationDistanceParamB");
            }
        }

        public double APrioriSDDistanceParamB
        {
            // Second standard deviation of the same distance group; the third feeds parameter C.
            get { return ToDocument(surDistanceGroup == null ? double.MinValue : surDistanceGroup.StandardDeviation2, true); }
        }

        internal double? ConvertedNewStandardDeviationDistanceParamB
        {
            get { return ToInstrument(newDistanceB, true); }
        }

        [UnderlyingLayerValidationRule(typeof(SurveyInstrument), "ParamC")]
        public double NewStandardDeviationDistanceParamC
        {
            get { return newDistanceC; }
            set
            {
                newDistanceC = value;
                ValidateProperty("NewStandardDeviationDistanceParamC");
            }
        }

        public double APrioriSDDistanceParamC
        {
            get { return ToDocument(surDistanceGroup == null ? double.MinValue : surDistanceGroup.StandardDeviation3, true); }
        }

        internal double? ConvertedNewStandardDeviationDistanceParamC
        {
            get { return ToInstrument(newDistanceC, true); }
        }

        [UnderlyingLayerValidationRule(typeof(SurveyInstrument), "StdHzAngle")]
        public double NewStandardDeviationHorizontalAngle
        {
            get { return newHorizontalAngle; }
            set
            {
                newHorizontalAngle = value;
                ValidateProperty("NewStandardDeviationHorizontalAngle");
            }
        }

        public double APrioriSDHorizontalAngle
        {
            // Angles convert between the instrument's and the document's angle units, which is why
            // the flag passed is false.
            get { return ToDocument(surHorizontalAngleGroup == null ? double.MinValue : surHorizontalAngleGroup.StandardDeviation, false); }
        }

        internal double? ConvertedNewStandardDeviationHorizontalAngle
        {
            get { return ToInstrument(newHorizontalAngle, false); }
        }

        [UnderlyingLayerValidationRule(typeof(SurveyInstrument), "StdVAngle")]
        public double NewStandardDeviationVerticalAngle
        {
            get { return newVerticalAngle; }
            set
            {
                newVerticalAngle = value;
                ValidateProperty("NewStandardDeviationVerticalAngle");
            }
        }

        public double APrioriSDVerticalAngle
        {
            get { return ToDocument(surVerticalAngleGroup == null ? double.MinValue : surVerticalAngleGroup.StandardDeviation, false); }
        }

        internal double? ConvertedNewStandardDeviationVerticalAngle
        {
            get { return ToInstrument(newVerticalAngle, false); }
        }

        [UnderlyingLayerValidationRule(typeof(SurveyInstrument), "StdHeightDifference")]
        public double NewStandardDeviationHeightDifference
        {
            get { return newHeightDifference; }
            set
            {
                newHeightDifference = value;
                ValidateProperty("NewStandardDeviationHeightDifference");
            }
        }

        public double APrioriSDHeightDifference
        {
            // The height difference accuracy is treated as a length and converted with the
            // distance units.
            get { return ToDocument(surHeightDifferenceGroup == null ? double.MinValue : surHeightDifferenceGroup.StandardDeviation, true); }
        }

        internal double? ConvertedNewStandardDeviationHeightDifference
        {
            get { return ToInstrument(newHeightDifference, true); }
        }

        [UnderlyingLayerValidationRule(typeof(SurveyInstrument), "CenteringError")]
        public double NewStandardDeviationCenteringError
        {
            get { return newCenteringError; }
            set
            {
                newCenteringError = value;
                ValidateProperty("NewStandardDeviationCenteringError");
            }
        }

        public double APrioriSDCenteringError
        {
            // The centring accuracy is likewise converted as a length.
            get { return ToDocument(surCenteringGroup == null ? double.MinValue : surCenteringGroup.StandardDeviation, true); }
        }

        internal double? ConvertedNewStandardDeviationCenteringError
        {
            get { return ToInstrument(newCenteringError, true); }
        }

        /// <summary>
        /// Explicit interface implementation, so it can be called only through
        /// IUpdateStandardDeviationItem.
        /// </summary>
        void IUpdateStandardDeviationItem.AddObservationGroup(SurveyObservationGroup observationGroup)
        {
            if (observationGroup == null)
            {
                throw new ArgumentNullException("observationGroup");
            }

            // Each group type feeds one accuracy; a later group of the same type replaces an
            // earlier one, other types are ignored.
            switch (observationGroup.Type)
            {
                case SurveyObservationGroup.SurveyObservationGroupType.Distance:
                    surDistanceGroup = observationGroup;
                    break;
                case SurveyObservationGroup.SurveyObservationGroupType.HorizontalAngle:
                    surHorizontalAngleGroup = observationGroup;
                    break;
                case SurveyObservationGroup.SurveyObservationGroupType.VerticalAngle:
                    surVerticalAngleGroup = observationGroup;
                    break;
                case SurveyObservationGroup.SurveyObservationGroupType.TrigonometricalHeightDifference:
                    surHeightDifferenceGroup = observationGroup;
                    break;
                case SurveyObservationGroup.SurveyObservationGroupType.Centering:
                    surCenteringGroup = observationGroup;
                    break;
            }
        }
    }
}
