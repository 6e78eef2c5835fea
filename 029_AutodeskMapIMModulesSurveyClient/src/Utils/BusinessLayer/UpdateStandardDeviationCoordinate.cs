using System;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Tools.DataValidation;

namespace Autodesk.Map.IM.Modules.Survey.Client.Utils.BusinessLayer
{
    /// <summary>
    /// Item for observation groups without an instrument. It is stored under the fixed ID -1, so
    /// one item collects all such groups of a calculation project.
    /// </summary>
    public class UpdateStandardDeviationCoordinate : LayerBase, IUpdateStandardDeviationItem
    {
        /// <summary>
        /// Holds the observation group of the position
        /// </summary>
        private SurveyObservationGroup surPositionGroup;

        /// <summary>
        /// Holds the observation group of the height
        /// </summary>
        private SurveyObservationGroup surHeightGroup;

        private double newStandardDeviationPosition = double.MinValue;
        private double newStandardDeviationHeight = double.MinValue;

        /// <summary>
        /// Creates a new instance of this class
        /// </summary>
        internal UpdateStandardDeviationCoordinate()
            : base(WeakSingleton<SurveyApplication>.Instance.DataObject.TBConnection)
        {
        }

        /// <summary>
        /// Gets the instument FID
        /// </summary>
        public long ID
        {
            // Must match the -1 key used by UpdateStandardDeviations.LoadList and
            // UpdateMeasureStandardDeviation for transformation sessions.
            get { return -1; }
        }

        /// <summary>
        /// Gets the name of the instrument, it will return always null
        /// </summary>
        public string InstrumentName
        {
            get { return null; }
        }

        /// <summary>
        /// Indicates if any of the update values is set
        /// </summary>
        public bool IsUpdateValuesSet
        {
            get
            {
                // double.MinValue marks a value as not entered; one entered value is enough to
                // make the item take part in the update.
                if (newStandardDeviationPosition != double.MinValue ||
                    newStandardDeviationHeight != double.MinValue)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets the a priori standard deviation of the position (mm)
        /// </summary>
        public double APrioriSDPosition
        {
            get
            {
                if (surPositionGroup == null)
                {
                    return double.MinValue;
                }

                return surPositionGroup.StandardDeviation;
            }
        }

        /// <summary>
        /// Gets the a posteriori SoComp of the position (y/x) (ppm)
        /// </summary>
        public double APosterioriSoCompPosition
        {
            get
            {
                if (surPositionGroup == null)
                {
                    return double.MinValue;
                }

                return surPositionGroup.SoComp;
            }
        }

        /// <summary>
        /// Gets the a priori standard deviation of the height (mm)
        /// </summary>
        public double APrioriSDHeight
        {
            get
            {
                if (surHeightGroup == null)
                {
                    return double.MinValue;
                }

                return surHeightGroup.StandardDeviation;
            }
        }

        /// <summary>
        /// Gets the a posteriori SoComp of the hight (y/x) (ppm)
        /// </summary>
        public double APosterioriSoCompHeight
        {
            get
            {
                if (surHeightGroup == null)
                {
                    return double.MinValue;
                }

                return surHeightGroup.SoComp;
            }
        }

        /// <summary>
        /// Gets or sets the new standard deviation of the position in mm
        /// </summary>
        [RangeDoubleValidationRule(0, 1000, ErrorMessage = "The new value can't be negative and it must be small.")]
        public double NewStandardDeviationPosition
        {
            get { return newStandardDeviationPosition; }
            set
            {
                newStandardDeviationPosition = value;
                ValidateProperty("NewStandardDeviationPosition");
            }
        }

        /// <summary>
        /// Gets or sets the new standard deviation of the height in mm
        /// </summary>
        [RangeDoubleValidationRule(0, 1000, ErrorMessage = "The new value can't be negative and it must be small.")]
        public double NewStandardDeviationHeight
        {
            get { return newStandardDeviationHeight; }
            set
            {
                newStandardDeviationHeight = value;
                ValidateProperty("NewStandardDeviationHeight");
            }
        }

        /// <summary>
        /// Gets the number of position observations
        /// </summary>
        public int ObservationsCountPosition
        {
            get
            {
                if (surPositionGroup == null)
                {
                    return int.MinValue;
                }

                return surPositionGroup.ObservationsCount;
            }
        }

        /// <summary>
        /// Gets the number of height observations
        /// </summary>
        public int ObservationsCountHeight
        {
            get
            {
                if (surHeightGroup == null)
                {
                    return int.MinValue;
                }

                return surHeightGroup.ObservationsCount;
            }
        }

        /// <summary>
        /// Gets the converted standard deviation of the position in mm, it will return null if nothing is set
        /// </summary>
        internal double? ConvertedNewStandardDeviationPosition
        {
            get
            {
                // No unit conversion here; the value is handed on in the unit it was entered in.
                // Null means "not set".
                if (newStandardDeviationPosition == double.MinValue)
                {
                    return null;
                }

                return newStandardDeviationPosition;
            }
        }

        /// <summary>
        /// Gets the converted standard deviation of the height in mm, it will return null if nothing is set
        /// </summary>
        internal double? ConvertedNewStandardDeviationHeight
        {
            get
            {
                if (newStandardDeviationHeight == double.MinValue)
                {
                    return null;
                }

                return newStandardDeviationHeight;
            }
        }

        /// <summary>
        /// Adds the observation group
        /// </summary>
        /// <param name="observationGroup">The observation group that shall be added</param>
        void IUpdateStandardDeviationItem.AddObservationGroup(SurveyObservationGroup observationGroup)
        {
            if (observationGroup == null)
            {
                throw new ArgumentNullException("observationGroup");
            }

            // Levelling and trigonometrical height difference groups are height groups, so both
            // are stored as the height group; other types are ignored and a later group replaces
            // an earlier one.
            if (observationGroup.Type == SurveyObservationGroup.SurveyObservationGroupType.Levelling)
            {
                surHeightGroup = observationGroup;
            }
            else if (observationGroup.Type ==
                     SurveyObservationGroup.SurveyObservationGroupType.TrigonometricalHeightDifference)
            {
                surHeightGroup = observationGroup;
            }
        }
    }
}
