/*
 * Lets the user pick polygon or line features of a configured feature class, rebuilds their
 * surface definition data, and can then preview a report filtered to those features. On load the
 * form fills three combos: configured line classes from the surface config table, jobs not in a
 * final state, and reports of the SURFACE_DEFINITION group. The select button is disabled when the
 * class or report list is empty. A click picks features by job perimeter, by the connected map, or
 * by the polygon or point chosen in the position finder, then clears and recalculates each
 * feature's definition. Workspace-closed and edit-mode-changed events are hooked in the
 * constructor and unhooked before the form closes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Config;
using Autodesk.Map.IM.Data.Jobs3;
using Autodesk.Map.IM.Data.Provider;
using Autodesk.Map.IM.Data.SpatialQueryService;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Graphic;
using Autodesk.Map.IM.Data.DAL.Queries;
using Autodesk.Map.IM.Data.DAL.Queries.Support;
using Autodesk.Map.IM.Data.Spatial_Mask;
using Autodesk.Map.IM.Forms.Report;
using Autodesk.Map.IM.ImageResources.Desktop;
using Autodesk.Map.IM.Reports.SurfaceDefinition.Properties;

namespace Autodesk.Map.IM.Reports.SurfaceDefinition
{
    public partial class SurfaceSelection : Form
    {
        /// <summary>
        /// Combo entry that shows a report's caption through ToString and keeps the report name
        /// that the report engine needs for the preview.
        /// </summary>
        private class cmbItemReport
        {
            private readonly string reportName;
            private readonly string reportCaption;

            public cmbItemReport(string reportName, string reportCaption)
            {
                this.reportName = reportName;
                this.reportCaption = reportCaption;
            }

            public string ReportName { get { return reportName; } }
            public string ReportCaption { get { return reportCaption; } }

            public override string ToString()
            {
                return reportCaption;
            }
        }

        /// <summary>
        /// Combo entry for one surface config row: the feature class ID used to look up the class,
        /// and the config name shown in the list and passed to the point-class lookup.
        /// </summary>
        private class cmbItemLine
        {
            private long _fClassID = 0;
            private string _name = "";

            public cmbItemLine(string name, long f_Class_id)
            {
                _fClassID = f_Class_id;
                _name = name;
            }

            public long FClassID { get { return _fClassID; } }

            public string ConfigName { get { return _name; } }

            public override string ToString()
            {
                return _name;
            }
        }

        /// <summary>
        /// The document must not be null, because its connection is read here and every handler
        /// uses it.
        /// </summary>
        public SurfaceSelection(Document document)
        {
            InitializeComponent();

            // HiDPI support: MAPADINT-3424
            if (ControlHiPPIHelper.IsHiPPI)
            {
                this.ggPFCSurface.ResizeControlsUnderHiPPI();
            }

            // mDoc must be set before RegisterEvents, which reads its ApplicationObject to hook
            // application events.
            mDoc = document;
            if (ProductInfo.CurrentlyRunning == Product.ADVANCE)
                this.Icon = Icons.GetWindowIcon(IconNames.AutoSurfDef);
            else
                this.Icon = Icons.GetWindowIcon(IconNames.Surface_Definition);

            // Without job support the job combo is disabled; the click handler also checks
            // SupportsJobs, so no job is used then.
            if (!mDoc.Connection.SupportsJobs)
                cmbJob.Enabled = false;

            RegisterEvents();
        }

        #region Event Handler

        /// <summary>
        /// If the connection is closed the dialog just closes; with no line class selected it
        /// returns and stays open.
        /// </summary>
        private void btnSelectSurface_Click(object sender, EventArgs e)
        {
            FeatureList lFeatureList = new FeatureList();
            Job lJob = null;
            string lLineClass = "";
            long lFclass = 0;
            if (!mDoc.Connection.IsOpen)
            {
                Close();
                return;
            }
            if (cmbLines.SelectedItem != null)
            {
                lLineClass = ((cmbItemLine)cmbLines.SelectedItem).ConfigName;
                lFclass = ((cmbItemLine)cmbLines.SelectedItem).FClassID;
            }
            else
            {
                return;
            }
            if ((cmbJob.SelectedItem != null) && (mDoc.Connection.SupportsJobs))
            {
                lJob = (Job)cmbJob.SelectedItem;
            }

            // A false result aborts the run. On success the point classes are read later from
            // CommonSurfaceSelection.mArrayPointFeatureClasses, so this call must come before the
            // SurfaceDef constructors.
            if (!CommonSurfaceSelection.GetPointFeatureClasses(lLineClass, mDoc))
                return;

            // An unknown class ID, or a class that is neither a polygon nor a line layer, shows a
            // message and leaves the dialog open.
            var lLines = mDoc.Connection.FeatureClasses[lFclass];
            if (lLines == null)
            {
                MessageBox.Show(String.Format(Resources.NoFeatureClassDefined, lFclass), ProductInfo.CurrentProductName);
                return;
            }

            if (lLines.Type != FeatureClassType.PolygonLayer && lLines.Type != FeatureClassType.LineStringLayer)
            {
                MessageBox.Show(Resources.WrongFeatureClassType, ProductInfo.CurrentProductName);
                return;
            }

            // The job perimeter takes priority over any position finder geometry. It is used only
            // when a job is chosen, the class is job-enabled and a perimeter comes back.
            JobPerimeter lJobPerimeter = null;
            if (lJob != null && lLines.IsJobEnabled)
                lJobPerimeter = lJob.GetJobPerimeter(lLines.PerimeterFeatureClass);
            if (lJobPerimeter != null)
            {
                // Two-dimensional classes join TB_JOB_PERIMETER and keep features whose GEOM lies
                // inside the perimeter with this ID. Other dimensions go through
                // ISpatialQueryService with the class's job buffer.
                if (lLines.Dimensions == 2)
                {
                    QTable qf = new QTable(lLines, "f");
                    QTable qp = new QTable("TB_JOB_PERIMETER", "p");
                    foreach (Feature l in lLines.GetFeatures(qf,new QTable[] { qp }, Condition.Inside(new QField(qf, "GEOM"), new QField(qp, "GEOM")) & new QField(qp, "ID") == lJobPerimeter.ID))
                        lFeatureList.Add(l);
                }
                else
                {
                    var sMgr = mDoc.ApplicationObject.Services.GetService(typeof(ISpatialQueryService)) as ISpatialQueryService;
                    lFeatureList.AddRange(sMgr.GetFeaturesInsideJobPerimeter(lLines, "", lLines.JobBuffer, lJob.ID, false));
                }
            }
            else if (ggPFCSurface.SelectedGeometry == null)
            {
                // With no perimeter and no picked geometry, features come from the map, and a map
                // that is not connected ends the handler without closing the dialog.
                if (!mDoc.Map.IsConnected(true))
                    return;

                // Line layers use the map's geometric relation to the class. Polygon layers take
                // the map's features and are filtered by class further down.
                if (lLines.Type == FeatureClassType.LineStringLayer)
                    lFeatureList = mDoc.Map.GetGeometricRelatedFeatures(lLines);
                else
                    lFeatureList = mDoc.Map.GetFeatures();
            }
            else if (ggPFCSurface.SelectedGeometry is Polygon)
            {
                // A picked polygon selects features that are inside, equal to, covered by or on
                // it. 2D classes use a SpatialRelates condition, other dimensions an SDO relate
                // with the same mask.
                if (lLines.Dimensions == 2)
                {
                    foreach (Feature l in lLines.GetFeatures(Condition.SpatialRelates(new QField("GEOM"), ggPFCSurface.SelectedGeometry, 
                                                                                      new Struct { Inside = true, Equal = true, CoveredBy = true, On = true })))
                        lFeatureList.Add(l);
                }
                else
                {
                    var sMgr = mDoc.ApplicationObject.Services.GetService(typeof(ISpatialQueryService)) as ISpatialQueryService;
                    SdoRelateParameter param = new SdoRelateParameter(new Struct { Inside = true, Equal = true, CoveredBy = true, On = true }, double.NaN, double.NaN, "WINDOW");
                    lFeatureList.AddRange(sMgr.GetFeatures(lLines, ggPFCSurface.SelectedGeometry, param));
                }
            }
            else if (ggPFCSurface.SelectedGeometry is Point)
            {
                // A picked point selects any feature that interacts with it. Any other picked
                // geometry type leaves the list empty.
                if (lLines.Dimensions == 2)
                {
                    foreach (Feature l in lLines.GetFeatures(Condition.AnyInteract(new QField("GEOM"), ggPFCSurface.SelectedGeometry)))
                        lFeatureList.Add(l);
                }
                else
                {
                    var sMgr = mDoc.ApplicationObject.Services.GetService(typeof(ISpatialQueryService)) as ISpatialQueryService;
                    SdoRelateParameter param = new SdoRelateParameter(new Struct { AnyInteract = true }, double.NaN, double.NaN, "WINDOW");
                    lFeatureList.AddRange(sMgr.GetFeatures(lLines, ggPFCSurface.SelectedGeometry, param));
                }
            }
            // Collects the processed FIDs with a trailing comma, for example "12,15,", which is
            // trimmed to "12,15" for the report filter.
            string lFIDs = "";
            if (lFeatureList != null)
            {
                foreach (Feature lfeature in lFeatureList)
                {
                    // Only features with geometry that belong to the chosen class are processed,
                    // which matters when the map branch returns features of other classes.
                    if ((lfeature.Geometry != null) && (lfeature.FeatureClass != null) && lfeature.FeatureClass.Equals(lLines))
                    {
                        lFIDs += lfeature.FID + ",";
                        // Existing definition rows for this feature are deleted before its
                        // definition is recalculated below.
                        using (var mCmd = new Command("delete from " + DocumentPlugIn.TB_SURFACE_DEF_TABLE + " where fid_surface = " + lfeature.FID, mDoc.Connection))
                        {
                            mCmd.ExecuteNonQuery();
                        }
                        // The geometry type picks the calculator. Polygons take the polygon and
                        // the reverse-points flag, line strings take the flag only.
                        if (lfeature.Geometry is Polygon)
                        {
                            SurfaceDef lSurfaceDef = new SurfaceDef(mDoc.Connection, lfeature, CommonSurfaceSelection.mArrayPointFeatureClasses,
                                                                    (Polygon)lfeature.Geometry, chbReversePoints.Checked);
                            lSurfaceDef.CalculateSurface();
                        }
                        else if (lfeature.Geometry is LineString)
                        {
                            SurfaceDefLineString lSurfaceDef = new SurfaceDefLineString(mDoc.Connection, lfeature, CommonSurfaceSelection.mArrayPointFeatureClasses,
                                                                     chbReversePoints.Checked);
                            lSurfaceDef.CalculateLine();
                        }
                    }
                }
            }
            // The dialog closes once processing has run. A preview follows only if a report is
            // chosen, and an empty FID list shows a message instead.
            Close();
            if (cmbReport.SelectedItem != null)
            {
                if (lFIDs.Length > 0)
                {
                    string reportName = ((cmbItemReport)cmbReport.SelectedItem).ReportName;
                    // The filter limits the report to this run's features, e.g. "(FID_SURFACE in
                    // (12,15))".
                    mDoc.ReportEngine.PreView(reportName, "FILTER", "(FID_SURFACE in (" + lFIDs.TrimEnd(',') + "))");
                }
                else
                {
                    MessageBox.Show(Resources.NoFeaturesSelected, Resources.PolygonLineDefinition);
                }
            }
        }
            #endregion

        #region Form/Control Event Handlers

        /// <summary>
        /// Fills the combos and then gives the position finder the connection and working directory
        /// it needs before the user picks geometry.
        /// </summary>
        private void SurfaceSelection_Load(object sender, EventArgs e)
        {
            LoadCombos();
            LoadPositionFinder();
        }

        /// <summary>
        /// Calls the Close() method when the WorkspaceClosed event occurs.
        /// </summary>
        /// <param name="sender">The object for which the event is called</param>
        /// <param name="e">The event arguments</param>
        void Application_WorkspaceClosed(object sender, EventArgs e)
        {
            // Unhooks the application events before closing. Closing then raises FormClosing,
            // which calls DeregisterEvents a second time.
            DeregisterEvents();
            Close();
        }

        /// <summary>
        /// Calls the Close() method when the EditModeChanged event occurs.
        /// </summary>
        /// <param name="sender">The object for which the event is called</param>
        /// <param name="e">The event arguments</param>
        void Application_EditModeChanged(object sender, EventArgs e)
        {
            // Same teardown as for a closed workspace: an edit mode change ends this dialog.
            DeregisterEvents();
            Close();
        }

        /// <summary>
        /// Deregister the event handlers when the editor is closed
        /// </summary>
        /// <param name="sender">The object for which the event is called</param>
        /// <param name="e">The event arguments</param>
        private void SurfaceSelection_FormClosing(object sender, FormClosingEventArgs e)
        {
            // Catches every other close path, such as Cancel or the window close box, so the
            // application never keeps handlers pointing at a closed form.
            DeregisterEvents();
        }

        #endregion

        #region Private methods

        private void btnCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// This is the handler wired to the Cancel button's Click event.
        /// </summary>
        private void btnCancel_Click_1(object sender, EventArgs e)
        {
            Close();
        }

        /// <summary>
        /// Fills the combos in order: line classes, then jobs, then reports. The select button's
        /// enabled state depends on the first and last.
        /// </summary>
        private void LoadCombos()
        {
            //Load lines
            using (var mCmd = new Command("select f_class_id, name from " + DocumentPlugIn.TB_SURFACE_CONFIG_TABLE, mDoc.Connection))
            {
                using (var reader = mCmd.ExecuteReader())
                {
                    while (reader.Read())
                    {
                        // Each config row supplies the display name and the feature class ID,
                        // converted to long as cmbItemLine expects.
                        cmbLines.Items.Add(new cmbItemLine(reader["Name"].ToString(), Convert.ToInt64(reader["f_class_id"])));
                    }
                }
            }

            // Preselects the first class so a click works without an explicit choice.
            if (cmbLines.Items.Count > 0)
                cmbLines.SelectedIndex = 0;

            #region Jobs

            //Load Jobs (load only jobs not in final state)
            LoadJobs();

            #endregion

            #region Load List of Avaliable Reports

            // Reports are sorted by caption with an ordinal compare, so uppercase sorts before
            // lowercase: "Zeta" comes before "alpha".
            Autodesk.Map.IM.Forms.Report.Reports list = mDoc.ReportEngine.Reports("SURFACE_DEFINITION");
            var items = list.Cast<Report>()
                            .Select(report => new cmbItemReport(report.Name, report.Caption)).ToList();
            items.Sort(
                   delegate(cmbItemReport r1, cmbItemReport r2)
                   {
                       return String.CompareOrdinal(r1.ReportCaption, r2.ReportCaption);
                   });

            cmbReport.Items.AddRange(items.ToArray());

            if (cmbReport.Items.Count > 0)
                cmbReport.SelectedIndex = 0;

            #endregion

            // With no class or no report to choose, the select button is disabled. The user can
            // still cancel.
            if (cmbLines.Items.Count == 0 || cmbReport.Items.Count == 0)
            {
                btnSelectSurface.Enabled = false;
            }
        }

        /// <summary>
        /// Must run after construction, since the connection and bin directory come from the
        /// document.
        /// </summary>
        private void LoadPositionFinder()
        {
            ggPFCSurface.Connection = mDoc.Connection;
            ggPFCSurface.WorkingDirectory = mDoc.ApplicationObject.BinDirectory;
        }

        /// <summary>
        /// Job 1, when present, is added first and preselected. Each job not in a final state is
        /// then added, and the connection's currently selected job, if listed, takes over the
        /// selection.
        /// </summary>
        private void LoadJobs()
        {
            // A hashtable keyed by job ID makes the membership test in the loop below a key
            // lookup.
            IDictionary jobsNotInFinalState = new Hashtable();
            GetJobsNotInFinalState(jobsNotInFinalState);
            IEnumerable jobsSet = mDoc.Connection.Jobs;

            //If Job Id = 1, there is no Jobs table, so we can't use the job system to select the lines
            if (mDoc.Connection.Jobs.Contains(1))
            {
                Job job = mDoc.Connection.Jobs[1];
                cmbJob.Items.Add(job);
                cmbJob.SelectedIndex = 0;
            }

            foreach (Job job in jobsSet)
            {
                if (jobsNotInFinalState.Contains(job.ID))
                {
                    int index = cmbJob.Items.Add(job);
                    if (job == mDoc.Connection.Jobs.Selected)
                        cmbJob.SelectedIndex = index;
                }
            }
        }

        /// <summary>
        /// Gets the current open jobs
        /// </summary>
        /// <param name="jobsNotInFinalState">List of jobs in IDictionary format</param>
        private void GetJobsNotInFinalState(IDictionary jobsNotInFinalState)
        {
            //Get the jobs not in the final state
            foreach (Job job in mDoc.Connection.Jobs.GetJobsNotInFinalState())
            {
                //Add the job to the list if not already existing
                if (!jobsNotInFinalState.Contains(job.ID))
                    jobsNotInFinalState.Add(job.ID, job);
            }
        }

        /// <summary>
        /// Register event handlers
        /// </summary>
        private void RegisterEvents()
        {
            // FormClosing is hooked here so that each way of closing reaches DeregisterEvents.
            FormClosing += new FormClosingEventHandler(SurfaceSelection_FormClosing);

            // Application events are hooked only when a document and application object exist. The
            // same check guards the unhooking.
            if ((mDoc != null) && (mDoc.ApplicationObject != null))
            {
                mDoc.ApplicationObject.WorkspaceClosed += new EventHandler(Application_WorkspaceClosed);
                mDoc.ApplicationObject.EditModeChanged += new EventHandler(Application_EditModeChanged);
            }
        }

        /// <summary>
        /// Deregister event handlers
        /// </summary>
        private void DeregisterEvents()
        {
            // Removing a handler that is not attached has no effect for these delegate-based
            // events, so calling this twice does no harm.
            FormClosing -= new FormClosingEventHandler(SurfaceSelection_FormClosing);

            if ((mDoc != null) && (mDoc.ApplicationObject != null))
            {
                mDoc.ApplicationObject.WorkspaceClosed -= new EventHandler(Application_WorkspaceClosed);
                mDoc.ApplicationObject.EditModeChanged -= new EventHandler(Application_EditModeChanged);
            }
        }

        #endregion
   
        /// <summary>
        /// Document this dialog works on, set once in the constructor and read by every handler.
        /// </summary>
        private Document mDoc;

        /// <summary>
        /// Opens the application help at the topic key stored in the resources.
        /// </summary>
        private void btnHelp_Click(object sender, EventArgs e)
        {
            mDoc.ApplicationObject.ShowHelp(Resources.help_SurfaceSelection);
        }
    }
}
