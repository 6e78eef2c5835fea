/*
 * Turns one survey observation into a calculated adjustment model, choosing the model class from
 * the observation's measure type and from whether the factory serves the horizontal (planimetric)
 * or vertical (altimetric) pass. The constructor stores a long-to-int dictionary, the sessions and
 * the pass flag, and every model built receives these same three references. GetModel returns null
 * for any type its current pass does not handle, and otherwise calls Calculate before returning.
 */
using System;
using System.Collections.Generic;

namespace Autodesk.Map.IM.Modules.Survey.PointCalculation
{
    class SurveyModelFactory
    {
        /// <summary>
        /// Passed unchanged to each model's constructor; the factory itself never reads or alters
        /// it.
        /// </summary>
        Dictionary<long, int> compUnknowCoordPos;
        /// <summary>
        /// Fixed for the factory's lifetime: it selects which switch in GetModel runs and is
        /// forwarded to every model, so one factory yields models of one pass only.
        /// </summary>
        bool isHorizontal;
        DatSessions sessions;

        internal SurveyModelFactory(Dictionary<long, int> compUnknowCoordPos, DatSessions sessions, bool isHorizontal)
        {
            this.compUnknowCoordPos = compUnknowCoordPos;
            this.sessions = sessions;
            this.isHorizontal = isHorizontal;
        }

        /// <summary>
        /// Null is a normal result: for example, a SlopeDist observation given to a vertical
        /// factory matches no case, and a horizontal Bearing whose IsPlanimetryObservation is false
        /// is also skipped, so callers must check before using the model.
        /// </summary>
        internal SurveyModel GetModel(DatMeasure observation)
        {
            SurveyModel model = null;
            if (isHorizontal)
            {
                // Every horizontal case builds its model only when IsPlanimetryObservation is
                // true.
                switch (observation.Type)
                {
                    case DatTypeMeasure.DirectAngle:
                        if (observation.IsPlanimetryObservation)
                            model = new ModelDirectAngleSurvey(observation, compUnknowCoordPos, sessions, isHorizontal);
                        break;
                    case DatTypeMeasure.SlopeDist:
                        if (observation.IsPlanimetryObservation)
                            model = new ModelSlopeDistanceSurvey(observation, compUnknowCoordPos, sessions, isHorizontal);
                        break;
                    case DatTypeMeasure.Bearing:
                        if (observation.IsPlanimetryObservation)
                            model = new ModelBearingSurvey(observation, compUnknowCoordPos, sessions, isHorizontal);
                        break;
                    case DatTypeMeasure.HorizontalDist:
                        if (observation.IsPlanimetryObservation)
                            model = new ModelHorizontalDistanceSurvey(observation, compUnknowCoordPos, sessions, isHorizontal);
                        break;
                    case DatTypeMeasure.EastingTransform:
                        if (observation.IsPlanimetryObservation)
                            model = new ModelEastingCoordTransformationSurvey(observation, compUnknowCoordPos, sessions, isHorizontal);
                        break;
                    case DatTypeMeasure.NorthingTransform:
                        if (observation.IsPlanimetryObservation)
                            model = new ModelNorthingCoordTransformationSurvey(observation, compUnknowCoordPos, sessions, isHorizontal);
                        break;
                    case DatTypeMeasure.Easting:
                        if (observation.IsPlanimetryObservation)
                            model = new ModelEastingCoordSurvey(observation, compUnknowCoordPos, sessions, isHorizontal);
                        break;
                    case DatTypeMeasure.Northing:
                        if (observation.IsPlanimetryObservation)
                            model = new ModelNorthingSurvey(observation, compUnknowCoordPos, sessions, isHorizontal);
                        break;
                    case DatTypeMeasure.HorizontalDistWithTargetHeight:
                        if (observation.IsPlanimetryObservation)
                            model = new ModelHorizontalDistanceWithTargetHeightSurvey(observation, compUnknowCoordPos, sessions, isHorizontal);
                        break;
                    // Vertical-only types such as HeightDiff fall here in the horizontal pass and
                    // yield null.
                    default:
                        break;
                }
            }
            else
            {
                // In the vertical pass, VerticalAngle, HeightDiff and Height require
                // IsAltimetryObservation.
                switch (observation.Type)
                {
                    case DatTypeMeasure.VerticalAngle:
                        if (observation.IsAltimetryObservation)
                            model = new ModelVerticalAngleSurvey(observation, compUnknowCoordPos, sessions, isHorizontal);
                        break;
                    // HeightAboveSea is the only case in either pass that builds its model without
                    // checking an observation flag, so such observations always get a model here.
                    case DatTypeMeasure.HeightAboveSea:
                        model = new ModelHeightAboveSeaTransformationSurvey(observation, compUnknowCoordPos, sessions, isHorizontal);
                        break;
                    case DatTypeMeasure.HeightDiff:
                        if (observation.IsAltimetryObservation)
                            model = new ModelHeightDiffSurvey(observation, compUnknowCoordPos, sessions, isHorizontal);
                        break;
                    case DatTypeMeasure.Height:
                        if (observation.IsAltimetryObservation)
                            model = new ModelHeightAboveSeaSurvey(observation, compUnknowCoordPos, sessions, isHorizontal);
                        break;
                    default:
                        break;
                }
            }

            // Calculate runs only on a created model, so a non-null result is already computed; a
            // null model is returned as is.
            if (model != null)
                model.Calculate();
            return model;
        }
    }
}
