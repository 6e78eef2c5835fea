/*
 * Collects a text log and per-kind counts of published and failed DWGs, maps, layers and feature
 * sources for one publish run. Callers bracket each item with a Start and End call. Errors and
 * warnings from AddError and AddWarning stay pending until OutputUnloggedMessages writes them into
 * the log, which runs inside every End call and in PublishCancelled, and flushed errors mark every
 * item open at that moment as failed. The count properties and Log also account for the item still
 * open, so they can be read mid-run. PublishCancelled closes everything, turns all published
 * counts into failed ones and sets a flag that makes any item opened later report as failed.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Net;
using System.Text;
using System.Runtime.InteropServices;
using System.Runtime.CompilerServices;
using Autodesk.Gis.Publish.Res;

namespace Autodesk.Gis.Publish
{
    public class PublishLog
    {
        /// <summary>
        /// Counts of items already closed by an End call; the public count properties add the
        /// still-open item on top of these.
        /// </summary>
        private int m_featureSourcesPublished;
        private int m_featureSourcesFailed;
        private int m_layersPublished;
        private int m_layersFailed;
        private int m_mapsPublished;
        private int m_mapsFailed;
        private int m_DWGsPublished;
        private int m_DWGsFailed;
        /// <summary>
        /// Totals of warnings and errors already flushed into m_log; messages still pending live in
        /// m_currentWarnings and m_currentErrors.
        /// </summary>
        private int m_warnings;
        private int m_errors;
        /// <summary>
        /// Set only by PublishCancelled; while true, every IsCurrent...Failed property returns true
        /// for any open item.
        /// </summary>
        private bool m_cancelled;

        /// <summary>
        /// Committed log text; the Log property returns a copy of it with the pending state
        /// appended, leaving this builder unchanged.
        /// </summary>
        private StringBuilder m_log;
        /// <summary>
        /// Name of the open feature source; null or empty means none is open, and every End method
        /// and IsCurrent property relies on that test.
        /// </summary>
        private string m_currentFeatureSource;
        /// <summary>
        /// Set by OutputUnloggedMessages when errors are flushed while this item is open, and reset
        /// by the matching End call.
        /// </summary>
        private bool m_currentFeatureSourceFailed;
        private string m_currentLayer;
        private bool m_currentLayerFailed;
        private string m_currentMap;
        private bool m_currentMapFailed;
        private string m_currentDWG = null;
        private bool m_currentDWGFailed = false;
        /// <summary>
        /// Messages not yet written into m_log; both lists are shared by all open items, so one
        /// error here affects every open item.
        /// </summary>
        private List<string> m_currentWarnings;
        private List<string> m_currentErrors;
        private List<string> m_WebLayouts;
        /// <summary>
        /// Read-only view over m_WebLayouts, returned by WebLayoutList so readers see additions and
        /// the Clear in PublishCancelled but cannot change the list.
        /// </summary>
        private ReadOnlyCollection<string> m_ReadonlyWebLayouts;

        public PublishLog()
        {
            m_featureSourcesPublished = 0;
            m_featureSourcesFailed = 0;
            m_layersPublished = 0;
            m_layersFailed = 0;
            m_mapsPublished = 0;
            m_mapsFailed = 0;
            m_DWGsPublished = 0;
            m_DWGsFailed = 0;
            m_warnings = 0;
            m_errors = 0;
            m_cancelled = false;

            m_log = new StringBuilder();
            m_currentFeatureSource = null;
            m_currentFeatureSourceFailed = false;
            m_currentLayer = null;
            m_currentLayerFailed = false;
            m_currentMap = null;
            m_currentMapFailed = false;
            m_currentDWG = null;
            m_currentDWGFailed = false;
            m_currentWarnings = new List<string>();
            m_currentErrors = new List<string>();
            m_WebLayouts = new List<string>();
            // The wrapper is built once over the live list, so it never needs rebuilding when
            // layouts are added or cleared.
            m_ReadonlyWebLayouts = new ReadOnlyCollection<string>(m_WebLayouts);
        }

        /// <summary> Begins publishing a DWG. </summary>
        public void StartDWG(string dwgName)
        {
            // Separates this item's block from earlier text with a blank line, but adds nothing
            // when the log is still empty.
            if (0 != m_log.Length)
            {
                m_log.Append("\n\n");
            }

            // Pending messages are not flushed here, so errors added before this call are charged
            // to this DWG as well when they are next flushed.
            m_log.Append(String.Format(global::Autodesk.Gis.Publish.Res.Resources.PublishLog_PublishingDWG, dwgName));
            m_currentDWG = dwgName;
        }

        /// <summary> Ends publishing the current DWG (if there is one). </summary>
        public void EndDWG()
        {
            // Does nothing when no DWG is open, which lets PublishCancelled and SendingData call
            // it unconditionally.
            if (!String.IsNullOrEmpty(m_currentDWG))
            {
                // The flush must come first because it sets m_currentDWGFailed when errors are
                // pending; for example one AddError followed by EndDWG counts the DWG as failed.
                OutputUnloggedMessages();

                if (m_currentDWGFailed)
                {
                    m_DWGsFailed++;
                }
                else
                {
                    m_DWGsPublished++;
                }
                // Resetting both fields closes the item, so the count properties stop adding it
                // provisionally.
                m_currentDWGFailed = false;
                m_currentDWG = null;
            }
        }

        /// <summary> Begins publishing a Map. </summary>
        public void StartMap(string mapResourceId)
        {
            if (0 != m_log.Length)
            {
                m_log.Append("\n\n");
            }

            m_log.Append(String.Format(Resources.PublishLog_PublishingMap, mapResourceId));
            m_currentMap = mapResourceId;
        }

        /// <summary> Ends publishing the current Map (if there is one). </summary>
        public void EndMap(string mapResourceId)
        {
            if (!String.IsNullOrEmpty(m_currentMap))
            {
                // A note is logged only when a non-empty id is passed and it differs ordinally
                // from the one given at start; null, as passed by PublishCancelled and
                // SendingData, skips the check.
                if ((!String.IsNullOrEmpty(mapResourceId)) && (!String.Equals(m_currentMap, mapResourceId, StringComparison.Ordinal)))
                {
                    m_log.Append(String.Format(Resources.PublishLog_ResourceIdChanged, m_currentMap, mapResourceId));
                }

                // Flushing before counting lets errors queued during this map mark it failed.
                OutputUnloggedMessages();

                if (m_currentMapFailed)
                {
                    m_mapsFailed++;
                }
                else
                {
                    m_mapsPublished++;
                }
                m_currentMapFailed = false;
                m_currentMap = null;
            }
        }

        /// <summary> Begins publishing a layer. </summary>
        public void StartLayer(string layerResourceId)
        {
            if (0 != m_log.Length)
            {
                m_log.Append("\n\n");
            }

            m_log.Append(String.Format(Resources.PublishLog_PublishLayer, layerResourceId));
            m_currentLayer = layerResourceId;
        }

        /// <summary> Ends publishing the current layer (if there is one). </summary>
        public void EndLayer(string layerResourceId, bool isSuccessful)
        {
            if (!String.IsNullOrEmpty(m_currentLayer))
            {
                // Same rename note as for maps: ordinal comparison, skipped when layerResourceId
                // is null or empty.
                if ((!String.IsNullOrEmpty(layerResourceId)) && (!String.Equals(m_currentLayer, layerResourceId, StringComparison.Ordinal)))
                {
                    m_log.Append(String.Format(Resources.PublishLog_ResourceIdChanged, m_currentLayer, layerResourceId));
                }

                OutputUnloggedMessages();

                // A layer counts as published only if no flushed error marked it and the caller
                // reports success; for example isSuccessful false with no errors still adds one to
                // m_layersFailed.
                if (!m_currentLayerFailed && isSuccessful)
                {
                    m_layersPublished++;
                }
                else
                {
                    m_layersFailed++;
                }
                m_currentLayerFailed = false;
                m_currentLayer = null;
            }
        }

        /// <summary> Begins publishing a featureSource. </summary>
        public void StartFeatureSource(string featureSourceResourceId)
        {
            if (0 != m_log.Length)
            {
                m_log.Append("\n\n");
            }

            m_log.Append(String.Format(Resources.PublishLog_PublishFeatureSource, featureSourceResourceId));
            m_currentFeatureSource = featureSourceResourceId;
        }

        /// <summary> Ends publishing the current feature source (if there is one). </summary>
        public void EndFeatureSource(string featureSourceResourceId, bool isSuccessful)
        {
            if (!String.IsNullOrEmpty(m_currentFeatureSource))
            {
                // Logs a rename note only for a non-empty id that differs ordinally from the one
                // given to StartFeatureSource.
                if ((!String.IsNullOrEmpty(featureSourceResourceId)) && (!String.Equals(m_currentFeatureSource, featureSourceResourceId, StringComparison.Ordinal)))
                {
                    m_log.Append(String.Format(Resources.PublishLog_ResourceIdChanged, m_currentFeatureSource, featureSourceResourceId));
                }
                OutputUnloggedMessages();

                // Either a flushed error or isSuccessful false moves this feature source into the
                // failed count.
                if (!m_currentFeatureSourceFailed && isSuccessful)
                {
                    m_featureSourcesPublished++;
                }
                else
                {
                    m_featureSourcesFailed++;
                }
                m_currentFeatureSourceFailed = false;
                m_currentFeatureSource = null;
            }
        }

        /// <summary>
        /// Layouts recorded here are dropped by PublishCancelled, so WebLayoutList lists them only
        /// for a run that was not cancelled.
        /// </summary>
        public void AppendSuccessWebLayout(string webLayoutId)
        {
            m_WebLayouts.Add(webLayoutId);
        }   //  AppendSuccessWebLayout()

        /// <summary>
        /// Only the exception's message is kept, queued as a pending error like the string
        /// overload.
        /// </summary>
        public void AddError(Exception error)
        {
            m_currentErrors.Add(error.Message);
        }

        /// <summary>
        /// Stays pending until the next flush, but IsCurrent...Failed already reports every open
        /// item as failed while it is queued.
        /// </summary>
        public void AddError(string errorMsg)
        {
            m_currentErrors.Add(errorMsg);
        }

        /// <summary>
        /// Warnings are counted and logged on flush but never mark an item as failed.
        /// </summary>
        public void AddWarning(string warningMsg)
        {
            m_currentWarnings.Add(warningMsg);
        }

        /// <summary>
        /// Writes straight into the committed log, bypassing the pending lists, and ends with
        /// Environment.NewLine rather than the "\n" used elsewhere.
        /// </summary>
        public void AppendLog(string log)
        {
            m_log.Append(log).Append(Environment.NewLine);
        }

        public void AppendEmptyLine()
        {
            m_log.Append("\n\n");
        }

        /// <summary>
        /// Same separator text that PublishCancelled and SendingData append.
        /// </summary>
        public void AppendSeparateLine()
        {
            m_log.Append("\n______________________________________________\n");
        }

        /// <summary> Call this method when user cancels the publish or an error occured. </summary>
        public void PublishCancelled(Exception e)
        {
            // A null exception falls back to the generic failure message through the string
            // overload.
            if (null == e)
            {
                PublishCancelled(Resources.ErrorMessage_FailedToPublish);
                return;
            }

            Type exceptionType = e.GetType();

            // Exact type comparison, so subclasses of these two exceptions fall through to the
            // branches below and get the generic message with stack trace.
            if (typeof(PublishException) == exceptionType || typeof(CancelPublishException) == exceptionType)    //  Exception should have a good message
            {
                PublishCancelled(e.Message);
            }
            else if (e is WebException)
            {
                string message = null;
                // Uses the helper's message when it supplies one; otherwise the exception's
                // message and stack trace go into the generic text.
                if (PublishExceptionUtil.TryGetMessageForWebException((WebException)e, out message))
                {
                    PublishCancelled(message);
                }
                else
                {
                    PublishCancelled(String.Format(Resources.ErrorMessage_FailedToPublishWithInnerReason, e.Message, e.StackTrace));
                }
            }
            else
            {
                PublishCancelled(String.Format(Resources.ErrorMessage_FailedToPublishWithInnerReason, e.Message, e.StackTrace));
            }
        }   //  PublishCancelled()

        /// <summary>
        /// Synchronized locks on this instance for the duration of this overload only; the other
        /// members take no lock.
        /// </summary>
        [MethodImpl(MethodImplOptions.Synchronized)]
        public void PublishCancelled(string errorMsg)
        {
            // Flushing first makes pending errors mark all open items failed before they are
            // closed below.
            OutputUnloggedMessages();

            // Ends all to align the statistics

            EndFeatureSource(null, true);
            // Null ids skip the rename note and true leaves failure to flushed errors; the counts
            // are moved to failed right after, so the success flag does not change the outcome.
            EndLayer(null, true);
            EndMap(null);
            EndDWG();

            // Every item counted so far is reclassified as failed; for example 3 published and 1
            // failed become 4 failed and 0 published.
            m_featureSourcesFailed = m_featureSourcesPublished + m_featureSourcesFailed;
            m_featureSourcesPublished = 0;

            m_layersFailed = m_layersPublished + m_layersFailed;
            m_layersPublished = 0;

            m_mapsFailed = m_mapsPublished + m_mapsFailed;
            m_mapsPublished = 0;

            m_DWGsFailed = m_DWGsPublished + m_DWGsFailed;
            m_DWGsPublished = 0;

            m_WebLayouts.Clear();

            // Cancellation itself is counted as one error in the summary, and m_cancelled makes
            // any item started afterwards report as failed.
            m_log.Append("\n______________________________________________\n").Append(Resources.PublishLog_PublishCancelled).Append("\n - ").Append(errorMsg);
            m_cancelled = true;
            m_errors++;
        }

        /// <summary>
        /// Closes every open item as successful unless flushed errors marked it, then appends the
        /// sending header; unlike PublishCancelled it keeps the counts as they are.
        /// </summary>
        public void SendingData()
        {
            EndFeatureSource(null, true);
            EndLayer(null, true);
            EndMap(null);
            EndDWG();

            m_log.Append("\n\n").Append(Resources.PublishLog_SendingData).Append("\n______________________________________________\n");
        }

        public int DWGsPublished
        {
            get
            {
                // An open DWG that has not failed is counted as published provisionally; for
                // example 2 closed as published plus a healthy open DWG gives 3.
                return string.IsNullOrEmpty(m_currentDWG) || IsCurrentDWGFailed ? m_DWGsPublished : (m_DWGsPublished + 1);
            }
        }

        public int DWGsFailed
        {
            get
            {
                // Mirror of DWGsPublished: the open DWG is added here only while
                // IsCurrentDWGFailed is true.
                return string.IsNullOrEmpty(m_currentDWG) || !IsCurrentDWGFailed ? m_DWGsFailed : (m_DWGsFailed + 1);
            }
        }

        public int MapsPublished
        {
            get
            {
                // Adds the open map to the published count only while it has not failed.
                return string.IsNullOrEmpty(m_currentMap) || IsCurrentMapFailed ? m_mapsPublished : (m_mapsPublished + 1);
            }
        }

        public int MapsFailed
        {
            get
            {
                // Adds the open map to the failed count only while it has failed.
                return string.IsNullOrEmpty(m_currentMap) || !IsCurrentMapFailed ? m_mapsFailed : (m_mapsFailed + 1);
            }
        }

        public int LayersPublished
        {
            get
            {
                // Adds the open layer to the published count only while it has not failed.
                return string.IsNullOrEmpty(m_currentLayer) || IsCurrentLayerFailed ? m_layersPublished : (m_layersPublished + 1);
            }
        }

        public int LayersFailed
        {
            get
            {
                // Adds the open layer to the failed count only while it has failed.
                return string.IsNullOrEmpty(m_currentLayer) || !IsCurrentLayerFailed ? m_layersFailed : (m_layersFailed + 1);
            }
        }

        public int FeatureSourcesPublished
        {
            get
            {
                // Adds the open feature source to the published count only while it has not
                // failed.
                return string.IsNullOrEmpty(m_currentFeatureSource) || IsCurrentFeatureSourceFailed ? m_featureSourcesPublished : (m_featureSourcesPublished + 1);
            }
        }

        public int FeatureSourcesFailed
        {
            get
            {
                // Adds the open feature source to the failed count only while it has failed.
                return string.IsNullOrEmpty(m_currentFeatureSource) || !IsCurrentFeatureSourceFailed ? m_featureSourcesFailed : (m_featureSourcesFailed + 1);
            }
        }

        public string Log
        {
            get
            {
                // Builds a new string on each read; pending messages are appended to the copy
                // without being flushed, so reading Log changes no state.
                StringBuilder log = new StringBuilder();
                log.Append(m_log);

                // Open items that count as failed get a failure line, since their End call has not
                // yet written anything for them.
                if (IsCurrentFeatureSourceFailed)
                {
                    log.Append(Environment.NewLine).Append(
                        string.Format(Resources.PublishLog_FailedToPublishFeatureSource, m_currentFeatureSource));
                }
                if (IsCurrentLayerFailed)
                {
                    log.Append(Environment.NewLine).Append(
                        string.Format(Resources.PublishLog_FailedToPublishLayer, m_currentLayer));
                }
                if (IsCurrentMapFailed)
                {
                    log.Append(Environment.NewLine).Append(
                        string.Format(Resources.PublishLog_FailedToPublishMap, m_currentMap));
                }
                if (IsCurrentDWGFailed)
                {
                    log.Append(Environment.NewLine).Append(
                        string.Format(Resources.PublishLog_FailedToPublishDWG, m_currentDWG));
                }
                // Pending errors and warnings are listed in the same format OutputUnloggedMessages
                // would use.
                foreach (string error in m_currentErrors)
                {
                    log.Append("\n - ").Append(error);
                }
                foreach (string warning in m_currentWarnings)
                {
                    log.Append("\n - ").Append(string.Format(Resources.PublishLog_Warning, warning));
                }

                // Totals combine flushed counts with pending messages so the summary matches what
                // is shown above it.
                int totalWarnings = m_currentWarnings.Count + m_warnings;
                int totalErrors = m_currentErrors.Count + m_errors;

                int totalMapsOrDWGFailed = DWGsFailed + MapsFailed;
                int totalMapsOrLayerFailed = LayersFailed + totalMapsOrDWGFailed;

                // totalFailed only decides whether a blank line precedes the summary; for example
                // no failures and one pending warning gives 1, so the blank line is added before
                // the warning summary.
                int totalFailed = FeatureSourcesFailed + totalMapsOrLayerFailed + totalErrors + totalWarnings;
                if (0 != totalFailed)
                {
                    log.Append("\n\n");
                }
                if (0 != DWGsFailed)
                {
                    string message;
                    // Exactly one failure uses the singular resource string; any larger count is
                    // formatted into the plural one.
                    if (1 == DWGsFailed)
                    {
                        message = Resources.PublishLog_UnableToPublish1DWG;
                    }
                    else
                    {
                        message = string.Format(Resources.PublishLog_UnableToPublishDWGs, DWGsFailed);
                    }
                    log.Append(message);
                    log.Append(Environment.NewLine);
                }
                if (0 != MapsFailed)
                {
                    string message;
                    if (1 == MapsFailed)
                    {
                        message = Resources.PublishLog_UnableToPublish1Map;
                    }
                    else
                    {
                        message = string.Format(Resources.PublishLog_UnableToPublishMaps, MapsFailed);
                    }
                    log.Append(message);
                    log.Append(Environment.NewLine);
                }
                if (0 != LayersFailed)
                {
                    string message;
                    if (1 == LayersFailed)
                    {
                        message = Resources.PublishLog_UnableToPublish1Layer;
                    }
                    else
                    {
                        message = string.Format(Resources.PublishLog_UnableToPublishLayers, LayersFailed);
                    }
                    log.Append(message);
                    log.Append(Environment.NewLine);
                }
                if (0 != FeatureSourcesFailed)
                {
                    string message;
                    if (1 == FeatureSourcesFailed)
                    {
                        message = Resources.PublishLog_UnableToPublish1FeatureSource;
                    }
                    else
                    {
                        message = string.Format(Resources.PublishLog_UnableToPublishFeatureSources, FeatureSourcesFailed);
                    }
                    log.Append(message);
                    log.Append(Environment.NewLine);
                }
                // totalErrors includes the error added by PublishCancelled, so a cancelled run
                // always reports at least one error.
                if (0 < totalErrors)
                {
                    string message;
                    if (1 == totalErrors)
                    {
                        message = Resources.PublishLog_1Error;
                    }
                    else
                    {
                        message = string.Format(Resources.PublishLog_Errors, totalErrors);
                    }
                    log.Append(message);
                    log.Append(Environment.NewLine);
                }
                if (0 < totalWarnings)
                {
                    string message;
                    if (1 == totalWarnings)
                    {
                        message = Resources.PublishLog_1Warning;
                    }
                    else
                    {
                        message = string.Format(Resources.PublishLog_Warnings, totalWarnings);
                    }
                    log.Append(message);
                    log.Append(Environment.NewLine);
                }

                return log.ToString();
            }
        }

        public bool IsCurrentFeatureSourceFailed
        {
            // MarshalAs U1 marshals the returned bool as a single byte for unmanaged callers.
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool result;
                if (String.IsNullOrEmpty(m_currentFeatureSource))
                {
                    result = false;
                }
                else
                {
                    // With a feature source open, it counts as failed if it was flagged on flush,
                    // any error is pending, or the run was cancelled.
                    if (!m_currentFeatureSourceFailed && 0 == m_currentErrors.Count && !m_cancelled)
                    {
                        result = false;
                    }
                    else
                    {
                        result = true;
                    }
                }
                return result;
            }
        }

        public bool IsCurrentLayerFailed
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool result;
                if (String.IsNullOrEmpty(m_currentLayer))
                {
                    result = false;
                }
                else
                {
                    // Same rule for the open layer: flagged, any pending error, or cancelled.
                    if (!m_currentLayerFailed && 0 == m_currentErrors.Count && !m_cancelled)
                    {
                        result = false;
                    }
                    else
                    {
                        result = true;
                    }
                }
                return result;
            }
        }

        public bool IsCurrentMapFailed
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool result;
                if (String.IsNullOrEmpty(m_currentMap))
                {
                    result = false;
                }
                else
                {
                    // Same rule for the open map: flagged, any pending error, or cancelled.
                    if (!m_currentMapFailed && 0 == m_currentErrors.Count && !m_cancelled)
                    {
                        result = false;
                    }
                    else
                    {
                        result = true;
                    }
                }
                return result;
            }
        }

        public bool IsCurrentDWGFailed
        {
            [return: MarshalAs(UnmanagedType.U1)]
            get
            {
                bool result;
                if (String.IsNullOrEmpty(m_currentDWG))
                {
                    result = false;
                }
                else
                {
                    // Same rule for the open DWG: flagged, any pending error, or cancelled.
                    if (!m_currentDWGFailed && 0 == m_currentErrors.Count && !m_cancelled)
                    {
                        result = false;
                    }
                    else
                    {
                        result = true;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// List of Published web layout.
        /// </summary>
        public IEnumerable<String> WebLayoutList
        {
            get
            {
                // Returns the read-only view, so a caller casting it back to a list still cannot
                // modify it.
                return m_ReadonlyWebLayouts;
            }
        }   //  WebLayoutList

        /// <summary> Append unlogged errors or warning messages </summary>
        private void OutputUnloggedMessages()
        {
            // Moves pending errors into the log and the running total, then marks every open item
            // failed; for example with a map and one of its layers open, a single error fails
            // both.
            if (0 != m_currentErrors.Count)
            {
                foreach (string error in m_currentErrors)
                {
                    m_log.Append("\n - ").Append(error);
                }

                m_errors = m_currentErrors.Count + m_errors;
                m_currentErrors.Clear();

                if (!string.IsNullOrEmpty(m_currentFeatureSource))
                {
                    m_currentFeatureSourceFailed = true;
                }
                if (!string.IsNullOrEmpty(m_currentLayer))
                {
                    m_currentLayerFailed = true;
                }
                if (!string.IsNullOrEmpty(m_currentMap))
                {
                    m_currentMapFailed = true;
                }
                if (!string.IsNullOrEmpty(m_currentDWG))
                {
                    m_currentDWGFailed = true;
                }
            }
            // Warnings are moved into the log and total in the same way but never set any failure
            // flag.
            if (0 != m_currentWarnings.Count)
            {
                foreach (string warning in m_currentWarnings)
                {
                    m_log.Append("\n - ").Append(string.Format(Resources.PublishLog_Warning, warning));
                }

                m_warnings = m_currentWarnings.Count + m_warnings;
                m_currentWarnings.Clear();
            }
        }
    }
}
