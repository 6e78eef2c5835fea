/*
 * Shared base for industry-model add-data targets: it sets option defaults, builds the window
 * title from the active document and relays topology errors raised during a validated exchange to
 * a topology checker fly-in. ActivateTopologyFlyin clears the error flag, finds the fly-in once
 * and subscribes to area and logical error events. The handlers pass error data to the fly-in and
 * set the flag. ShowTopologyFlyin unsubscribes and opens the fly-in only when the flag is set. The
 * fly-in is cached across exchanges, while the flag is reset for each one.
 */
using System.Diagnostics.CodeAnalysis;
using Autodesk.Map.IM.Exchange.AddData.UI.Properties;
using Autodesk.Map.IM.Exchange.AddData.Util;
using Autodesk.Map.IM.Display.GraphicsGeneration;
using Autodesk.Map.IM.Display.DisplayModelManagement;
using Autodesk.Map.IM.Display.Settings;
using Autodesk.Gis.Map.UI;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Graphic;
using Autodesk.Map.IM.Map;
using Autodesk.Map.IM.Forms.Desktop;
using Autodesk.Map.IM.TopologyExplorer;
using Autodesk.Map.IM.EmbeddedServices;
using Autodesk.Map.IM.TopologyExplorer.Util;
using Autodesk.Map.IM.Config;
using Autodesk.Map.IM.Exception;
using Autodesk.Map.Platform;
using System.Windows.Threading;

namespace Autodesk.Map.IM.Exchange.AddData.UI
{
    public abstract class TopobaseTargetPluginBase : AddDataTargetPlugIn
    {
        /// <summary>
        /// Looked up once and kept; it stays null when the lookup fails or when the running product
        /// is Product.VisualNext, so no handlers get attached.
        /// </summary>
        private TopologyCheckerFlyIn _flyInDesktop;
        /// <summary>
        /// Set by either error handler and cleared at the start of ActivateTopologyFlyin, so it
        /// reflects only the current exchange.
        /// </summary>
        private bool _hasTopologyErrors;

        /// <summary>
        /// Defaults: validation off, preview for extract on, closed set for FDO sources on,
        /// topology reinitialization off.
        /// </summary>
        public TopobaseTargetPluginBase()
        {
            IsRunValidateChecked = false;
            IsPreviewForExtractChecked = true;
            ClosedSetForFdoFeatureSource = true;
            IsReinitializeTopologyChecked = false;
        }

        public Document TBDocument { get; protected set; }
        /// <summary>
        /// Holds the burst taken in PreExchange until PostExchange disposes it and sets it back to
        /// null.
        /// </summary>
        protected MapDrawBurst MapDrawBurst { get; set; }


        public override string ValidationCheckBoxText
        {
            get
            {
                return Resources.RebuildAndValidateTopology;
            }
        }

        public override bool IsRunValidateChecked
        {
            get; set;
        }

        public override bool IsPreviewForExtractChecked
        {
            get; set;
        }

        public override bool ClosedSetForFdoFeatureSource
        {
            get; set;
        }

        /// <summary>
        /// Computed on each read from the currently active document rather than TBDocument, so it
        /// throws AddDataException whenever no application or document is active.
        /// </summary>
        public override string AddDataTitle
        {
            get
            {
                Application imApplication = Application.Active;
                if (imApplication == null)
                {
                    throw new AddDataException(Resources.IMTargetCannotLocateAnActiveApplication);
                }

                Document activeDocument = imApplication.Documents.Active;
                if (activeDocument == null)
                {
                    throw new AddDataException(Resources.IMTargetCannotLocateAnActiveIndustryModel);
                }

                return string.Format(Resources.WINDOWTITLE, activeDocument.Name);
            }
        }

        protected void ActivateTopologyFlyin(AddDataManager addDataManager)
        {
            _hasTopologyErrors = false;

            // Errors are collected only when validation was requested and the target is a
            // TopobaseTargetBase.
            if (addDataManager.ValidateExchange)
            {
                TopobaseTargetBase targetBase = addDataManager.DataTarget as TopobaseTargetBase;
                if (targetBase != null)
                {
                    if ((null == _flyInDesktop) && (Product.VisualNext != ProductInfo.CurrentlyRunning))
                    {
                        Application imApplication = Application.Active;
                        // A failed lookup is logged and the field reset to null so the next
                        // exchange tries again; with no active application nothing is logged.
                        if ((null != imApplication) && !TopologyCheckerFlyIn.TryGetFlyIn(imApplication.Documents.Active, out _flyInDesktop))
                        {
                            addDataManager.Logger.LogError(Resources.TopologyCheckerFlyInNotFound);
                            _flyInDesktop = null;
                        }
                    }

                    if (null != _flyInDesktop)
                    {
                        // ShowTopologyFlyin removes these same handlers, provided it gets the same
                        // manager and the fly-in is still set.
                        targetBase.AreaTopologyErrors += TopobaseTargetBase_AreaTopologyErrors;
                        targetBase.LogicalTopologyErrors += TopobaseTargetBase_LogicalTopologyErrors;
                    }
                }
            }
        }

        protected void ShowTopologyFlyin(AddDataManager addDataManager)
        {
            TopobaseTargetBase targetBase = addDataManager.DataTarget as TopobaseTargetBase;
            if ((addDataManager.ValidateExchange) && (null != _flyInDesktop) && (null != targetBase))
            {
                targetBase.AreaTopologyErrors -= TopobaseTargetBase_AreaTopologyErrors;
                targetBase.LogicalTopologyErrors -= TopobaseTargetBase_LogicalTopologyErrors;

                // Opens only when at least one error event fired since ActivateTopologyFlyin.
                if (_hasTopologyErrors)
                {
                   _flyInDesktop.ShowFlyIn();
                }
            }
        }

        private void TopobaseTargetBase_AreaTopologyErrors(TopobaseTargetBase.AreaTopologyErrorEventArgs args)
        {
            // Both handlers act the same way: they pass the event's checker data to the fly-in and
            // mark that errors occurred.
            if (null != _flyInDesktop)
            {
                _flyInDesktop.SetData(args.TopologyCheckerData, true);
                _hasTopologyErrors = true;
            }
        }

        private void TopobaseTargetBase_LogicalTopologyErrors(TopobaseTargetBase.LogicalTopologyErrorEventArgs args)
        {
            if (null != _flyInDesktop)
            {
                _flyInDesktop.SetData(args.TopologyCheckerData, true);
                _hasTopologyErrors = true;
            }
        }
    }
}
