/*
 * Pushes the standard deviations a user entered onto the measures of each survey session. For
 * every session, a lookup key is chosen from its type and the matching edit item is fetched from
 * the UpdateStandardDeviations list by that key. If the item carries any new value, its concrete
 * type decides which SurveyStandardDeviation update runs. Values are passed in their converted
 * form, where a field left unset arrives as null.
 */
using System;
using Autodesk.Map.IM.Modules.Survey.API;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;
using Autodesk.Map.IM.Modules.Survey.API.Logic;

namespace Autodesk.Map.IM.Modules.Survey.Client.Utils.BusinessLayer
{
    internal sealed class UpdateStandardDeviationLogic
    {
        /// <summary>
        /// Updates the measures standard deviation
        /// </summary>
        internal static void UpdateMeasureStandardDeviation(SurveySessions surSessions,
                                                            UpdateStandardDeviations updateStandardDeviationValues)
        {
            // Both arguments are checked before any session is touched, so a null never leaves the
            // sessions half updated.
            if (surSessions == null)
            {
                throw new ArgumentNullException("surSessions");
            }
            if (updateStandardDeviationValues == null)
            {
                throw new ArgumentNullException("updateStandardDeviationValues");
            }

            foreach (SurveySession surSession in surSessions)
            {
                long? surInstrumentId = null;
                // Station and change-point sessions are keyed by their instrument FID. Every other
                // type except transformation leaves the key null, so the session is skipped.
                switch (surSession.Type)
                {
                    case SurveySessionType.PositionTachymeterStation:
                    case SurveySessionType.PositionGnssStation:
                    case SurveySessionType.ChangePointPositionTachymeterStation:
                        surInstrumentId = surSession.InstrumentFID;
                        break;
                    case SurveySessionType.PositionTransformation:
                        // -1 is the key the coordinate item gets in UpdateStandardDeviations,
                        // where observation groups without an instrument are collected, so
                        // transformation sessions pick up that item.
                        surInstrumentId = -1;
                        break;
                }

                if (surInstrumentId != null)
                {
                    // The long indexer returns null for an unknown key, such as an instrument with
                    // no active observation group, and the next check absorbs that.
                    IUpdateStandardDeviationItem item = updateStandardDeviationValues[(long) surInstrumentId];
                    // Sessions whose item has no entered value are left unchanged.
                    if (item != null && item.IsUpdateValuesSet)
                    {
                        if (item is UpdateStandardDeviationTachymeter)
                        {
                            var tac = item as UpdateStandardDeviationTachymeter;
                            SurveyStandardDeviation.UpdateTachymeterMeasures(surSession,
                                                                             tac.ConvertedNewStandardDeviationDistanceParamA,
                                                                             tac.ConvertedNewStandardDeviationDistanceParamB,
                                                                             tac.ConvertedNewStandardDeviationDistanceParamC,
                                                                             tac.ConvertedNewStandardDeviationHorizontalAngle,
                                                                             tac.ConvertedNewStandardDeviationVerticalAngle,
                                                                             tac.ConvertedNewStandardDeviationHeightDifference,
                                                                             tac.ConvertedNewStandardDeviationCenteringError);
                        }
                        else if (item is UpdateStandardDeviationTransformation)
                        {
                            var trans = item as UpdateStandardDeviationTransformation;
                            SurveyStandardDeviation.UpdateTransformationMeasures(surSession,
                                                                                 trans.
                                                                                     ConvertedNewStandardDeviationPosition,
                                                                                 trans.
                                                                                     ConvertedNewStandardDeviationHeight);
                        }
                        else if (item is UpdateStandardDeviationCoordinate)
                        {
                            var trans = item as UpdateStandardDeviationCoordinate;
                            // The -1 item is an UpdateStandardDeviationCoordinate, so this is the
                            // branch transformation sessions reach.
                            SurveyStandardDeviation.UpdateMoveableMeasures(surSession,
                                                                           trans.
                                                                               ConvertedNewStandardDeviationPosition,
                                                                           trans.
                                                                               ConvertedNewStandardDeviationHeight);
                        }

                        // Checked on its own rather than as part of the chain above. Its converted
                        // A, B and C are in the instrument's distance unit. For example, with a
                        // document unit of millimetres and an instrument unit of metres, an
                        // entered A of 2 reaches the update as 0.002, while an untouched parameter
                        // stays null.
                        if (item is UpdateStandardDeviationControlDistance)
                        {
                            var dist = item as UpdateStandardDeviationControlDistance;
                            SurveyStandardDeviation.UpdateControlDistanceMeasures(surSession,
                                                                                  dist.
                                                                                      ConvertedNewStandardDeviationDistanceParamA,
                                                                                  dist.
                                                                                      ConvertedNewStandardDeviationDistanceParamB,
                                                                                  dist.
                                                                                      ConvertedNewStandardDeviationDistanceParamC);
                        }
                    }
                }
            }
        }
    }
}
