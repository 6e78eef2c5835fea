using System;
using System.Diagnostics.CodeAnalysis;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.UnitSupport;
using Autodesk.Map.IM.Exception;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Tools.DataValidation;

namespace Autodesk.Map.IM.Modules.Survey.Client.Utils.BusinessLayer
{
    /// <summary>
    /// Edit item for one control-distance instrument. Values entered by the user are kept in the
    /// document length unit and are converted to the instrument distance unit only when written.
    /// </summary>
    public class UpdateStandardDeviationControlDistance : LayerBase, IUpdateStandardDeviationItem
    {
        /// <summary>
        /// Contains the instrument
        /// </summary>
        private readonly SurveyInstrument surInstrument;

        /// <summary>
        /// Holds the drawing unit if length
        /// </summary>
        private readonly MeasuringUnit docLengthUnit;

        /// <summary>
        /// Holds the observation group of the distance
        /// </summary>
        private SurveyObservationGroup surDistanceGroup;

        /// <summary>
        /// double.MinValue means "not entered"; every getter below tests for it and
        /// IsUpdateValuesSet relies on it.
        /// </summary>
        private double newStandardDeviationDistanceA = double.MinValue;
        private double newStandardDeviationDistanceB = double.MinValue;
        private double newStandardDeviationDistanceC = double.MinValue;

        /// <summary>
        /// Creates a new instance of this class
        /// </summary>
        /// <param name="surInstrument">The SurveyInstrument which this class will represent</param>
        /// <param name="connection">Database connection used for any database related stuff</param>
        [SuppressMessage("Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        [BlameCallerForException(typeof(ArgumentNullException))]
        internal UpdateStandardDeviationControlDistance(SurveyInstrument surInstrument, TBConnection connection)
            : base(connection)
        {
            if (surInstrument == null)
            {
                throw new ArgumentNullException("surInstrument");
            }

            this.surInstrument = surInstrument;
            // Read once at construction; a later change of the document unit is not picked up by
            // this instance.
            docLengthUnit = connection.GetUnit(MeasuringUnitType.Length);
        }

        /// <summary>
        /// Gets the instrument FID
        /// </summary>
        public long ID
        {
            get { return surInstrument.FID; }
        }

        /// <summary>
        /// Gets the name of the instrument
        /// </summary>
        public string InstrumentName
        {
            get { return surInstrument.Name; }
        }

        /// <summary>
        /// Indicates if any of the update values is set
        /// </summary>
        public bool IsUpdateValuesSet
        {
            get
            {
                // True as soon as one of the three parameters has been entered; only then does
                // UpdateMeasureStandardDeviation write anything for this instrument.
                if (newStandardDeviationDistanceA != double.MinValue ||
                    newStandardDeviationDistanceB != double.MinValue ||
                    newStandardDeviationDistanceC != double.MinValue)
                {
                    return true;
                }

                return false;
            }
        }

        /// <summary>
        /// Gets the a priori standard deviation of the distance (A/B + C)
        /// </summary>
        public double APrioriSDDistance
        {
            get
            {
                // double.MinValue is returned while no control distance group has been added,
                // matching the "not set" marker of the new values.
                if (surDistanceGroup == null)
                {
                    return double.MinValue;
                }

                return surDistanceGroup.StandardDeviation;
            }
        }

        /// <summary>
        /// Gets the a posteriori SoComp of the distance (y/x + ppm)
        /// </summary>
        public double APosterioriSoCompDistance
        {
            get
            {
                if (surDistanceGroup == null)
                {
                    return double.MinValue;
                }

                return surDistanceGroup.SoComp;
            }
        }

        /// <summary>
        /// Gets the a priori distance parameter a in document unit
        /// </summary>
        public double APrioriDistanceParamA
        {
            get
            {
                // Stored values are in the instrument distance unit; they are converted to the
                // document unit only when the two units differ.
                if (surInstrument == null ||
                    surDistanceGroup == null || surDistanceGroup.StandardDeviation1 == double.MinValue)
                {
                    return double.MinValue;
                }

                if (surInstrument.DistanceUnit != docLengthUnit)
                {
                    return Conversion.FromUnitToUnit(surDistanceGroup.StandardDeviation1, surInstrument.DistanceUnit,
                                                     docLengthUnit);
                }

                return surDistanceGroup.StandardDeviation1;
            }
        }

        /// <summary>
        /// Gets the a priori distance parameter b in document unit
        /// </summary>
        public double APrioriDistanceParamB
        {
            get
            {
                if (surInstrument == null ||
                    surDistanceGroup == null || surDistanceGroup.StandardDeviation2 == double.MinValue)
                {
                    return double.MinValue;
                }

                if (surInstrument.DistanceUnit != docLengthUnit)
                {
                    return Conversion.FromUnitToUnit(surDistanceGroup.StandardDeviation2, surInstrument.DistanceUnit,
                                                     docLengthUnit);
                }

                return surDistanceGroup.StandardDeviation2;
            }
        }

        /// <summary>
        /// Gets the a priori distance parameter c in document unit
        /// </summary>
        public double APrioriDistanceParamC
        {
            get
            {
                if (surInstrument == null ||
                    surDistanceGroup == null || surDistanceGroup.StandardDeviation3 == double.MinValue)
                {
                    return double.MinValue;
                }

                if (surInstrument.DistanceUnit != docLengthUnit)
                {
                    return Conversion.FromUnitToUnit(surDistanceGroup.StandardDeviation3, surInstrument.DistanceUnit,
                                                     docLengthUnit);
                }

                return surDistanceGroup.StandardDeviation3;
            }
        }

        /// <summary>
        /// Gets or sets the a priori standard deviation of the distance in document unit
        /// </summary>
        [UnderlyingLayerValidationRule(typeof(SurveyInstrument), "ParamA")]
        public double NewStandardDeviationDistanceParamA
        {
            get { return newStandardDeviationDistanceA; }
            set
            {
                newStandardDeviationDistanceA = value;
                // Validation runs after the value is stored, so an invalid value is kept and
                // reported rather than rejected.
                ValidateProperty("NewStandardDeviationDistanceParamA");
            }
        }

        /// <summary>
        /// Gets or sets the a priori standard deviation of the distance in document unit
        /// </summary>
        [UnderlyingLayerValidationRule(typeof(SurveyInstrument), "ParamB")]
        public double NewStandardDeviationDistanceParamB
        {
            get { return newStandardDeviationDistanceB; }
            set
            {
                newStandardDeviationDistanceB = value;
                ValidateProperty("NewStandardDeviationDistanceParamB");
            }
        }

        /// <summary>
        /// Gets or sets the new standard deviation of the distance in ppm
        /// </summary>
        [UnderlyingLayerValidationRule(typeof(SurveyInstrument), "ParamC")]
        public double NewStandardDeviationDistanceParamC
        {
            get { return newStandardDeviationDistanceC; }
            set
            {
                newStandardDeviationDistanceC = value;
                ValidateProperty("NewStandardDeviationDistanceParamC");
            }
        }

        /// <summary>
        /// Gets the number of distance observations
        /// </summary>
        public int ObservationsCountDistance
        {
            get
            {
                if (surDistanceGroup == null)
                {
                    return int.MinValue;
                }

                return surDistanceGroup.ObservationsCount;
            }
        }

        /// <summary>
        /// Gets the converted standard deviation of the distance parameter A in natural unit, it will return null if nothing is set
        /// </summary>
        internal double? ConvertedNewStandardDeviationDistanceParamA
        {
            get
            {
                // Converts in the opposite direction of the a priori getters: from document unit
                // back to the instrument unit. Null means "leave this parameter unchanged".
                if (surInstrument == null || newStandardDeviationDistanceA == double.MinValue)
                {
                    return null;
                }

                // user interface is in document unit
                if (surInstrument.DistanceUnit != docLengthUnit)
                {
                    return Conversion.FromUnitToUnit(newStandardDeviationDistanceA, docLengthUnit,
                                                     surInstrument.DistanceUnit);
                }

                return newStandardDeviationDistanceA;
            }
        }

        /// <summary>
        /// Gets the converted standard deviation of the distance parameter B in natural unit, it will return null if nothing is set
        /// </summary>
        internal double? ConvertedNewStandardDeviationDistanceParamB
        {
            get
            {
                if (surInstrument == null || newStandardDeviationDistanceB == double.MinValue)
                {
                    return null;
                }

                // user interface is in document unit
                if (surInstrument.DistanceUnit != docLengthUnit)
                {
                    return Conversion.FromUnitToUnit(newStandardDeviationDistanceB, docLengthUnit,
                                                     surInstrument.DistanceUnit);
                }

                return newStandardDeviationDistanceB;
            }
        }

        /// <summary>
        /// Gets the converted standard deviation of the distance parameter C in natural unit, it will return null if nothing is set
        /// </summary>
        internal double? ConvertedNewStandardDeviationDistanceParamC
        {
            get
            {
                if (surInstrument == null || newStandardDeviationDistanceC == double.MinValue)
                {
                    return null;
                }

                // user interface is in document unit
                if (surInstrument.DistanceUnit != docLengthUnit)
                {
                    return Conversion.FromUnitToUnit(newStandardDeviationDistanceC, docLengthUnit,
                                                     surInstrument.DistanceUnit);
                }

                return newStandardDeviationDistanceC;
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

            // Groups of any other type are ignored silently; when several distance groups are
            // added, the last one wins.
            if (observationGroup.Type == SurveyObservationGroup.SurveyObservationGroupType.ControlSurveyDistance)
            {
                this.surDistanceGroup = observationGroup;
            }
        }
    }
}
