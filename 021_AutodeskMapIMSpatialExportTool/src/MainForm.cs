/*
 * Dialog where the user picks a perimeter, a spatial mask and a report, and then runs
 * SpatialExport with them. A perimeter can be digitized on the map, built from selected features,
 * taken from the polygons of an area topology, or copied from the selected job's main perimeter.
 * Its geometry is written to one TB_PERIMETER row, and _perimeterId holds that row's id. Later
 * definitions overwrite that row or union more geometry into it. _isPerimeterDefined and
 * lblDefined show whether the current option has a saved geometry, and btnOk_Click runs only if it
 * does or if "no perimeter" is chosen. Closing the form deletes the row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Text;
using System.Windows.Forms;

using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.DAL;
using Autodesk.Map.IM.Data.DAL.Schema;
using Autodesk.Map.IM.Data.Doc.Topologies;
using Autodesk.Map.IM.Data.Jobs3;
using Autodesk.Map.IM.Data.MetaData;
using Autodesk.Map.IM.Data.Provider;
using Autodesk.Map.IM.Exception;
using Autodesk.Map.IM.Forms;
using Autodesk.Map.IM.Graphic;
using Autodesk.Map.IM.Settings;
using Autodesk.Map.IM.Tools;

namespace Autodesk.Map.IM.SpatialExportTool
{
	/// <summary>
	/// Dialog for definition of perimeter, spatial mask and report for spatial query.
	/// </summary>
	
	public class MainForm : System.Windows.Forms.Form
	{
		#region Public Methods

		//<summary>
		//Constructor.
		//</summary>
		//<parameter name="doc">Current document</parameter>
		public MainForm(Document doc)
		{
			// _conn is the document's connection cast to TBConnection, the type every database
			// helper below takes. The cast throws InvalidCastException if the connection is of
			// another type.
			InitializeComponent();
			_document = doc;
			_conn = (TBConnection) _document.Connection;
		}

		#endregion

		#region Events

		private void MainForm_Load(object sender, EventArgs e)
		{
			// The null-conditional gives null when no job is selected, so the job option is then
			// disabled, just as it is when the selected job has no main perimeter.
			_mainPerimeter = _conn.Jobs.Selected?.GetJobPerimeter(PerimeterType.MainPerimeter);
			rbJobPerimeter.Enabled = _mainPerimeter != null;

			// Only area topologies are listed. The combo shows their names, and _htTopos maps each
			// name back to its polygon class for btnDefine_Click.
			_htTopos = GetTopoNames(_conn);
			ArrayList compNames = new ArrayList(_htTopos.Keys);
			if (compNames.Count == 0)
			{
				rbTopologyPerimeter.Enabled = false;
				cmbTopology.Enabled = false;
			}
			else
			{
				cmbTopology.Items.AddRange(compNames.ToArray());
				cmbTopology.SelectedIndex = 0;
			}
			// Reports are bound as key/value pairs: the combo shows the caption (Value), and
			// btnOk_Click reads the report name (Key). With no reports, OK stays disabled, and
			// later handlers check the report count again before enabling it.
			IList<KeyValuePair<string, string>> reportNames = GetReportNames(_conn);
			if (reportNames.Count == 0)
			{
				btnOk.Enabled = false;
			}
			else
			{
				cmbReport.DataSource = reportNames;
				cmbReport.DisplayMember = "Value";
				cmbReport.ValueMember = "Key";
				cmbReport.SelectedIndex = 0;
				btnOk.Enabled = true;
			}
		}

		private void MainForm_Closed(object sender, EventArgs e)
		{
			// Deletes the row saved under _perimeterId. This also happens after btnOk_Click, which
			// calls Close only after Run returns. If nothing was saved, the id is still 0.
			DismissPerimeter(_conn, _perimeterId);
		}

		//<summary>
		//Set enable property of the selectable spatial operators corresponding to the 'Composite' radiobuttion checked state.  
		//</summary>
		private void rbComposite_CheckedChanged(object sender, EventArgs e)
		{
			// The operator checkboxes can be used only while Composite is chosen. They keep their
			// checked state while disabled, but btnOk_Click reads them only when rbComposite is
			// checked.
			cbInside.Enabled = rbComposite.Checked;
			cbOn.Enabled = rbComposite.Checked;
			cbOverlapBdyDisjoint.Enabled = rbComposite.Checked;
			cbOverlapBdyIntersect.Enabled = rbComposite.Checked;
			cbCoveredBy.Enabled = rbComposite.Checked;
		}

		//<summary>
		//Set ok button and define button enable corresponding to window radiobutton checked state and deactivate defined perimeter.
		//</summary>
		private void rbWindowPerimeter_CheckedChanged(object sender, EventArgs e)
		{
			// WinForms raises CheckedChanged both on the radio that becomes checked and on the one
			// that is cleared, so this runs on either change. ClearPerimeter only marks the
			// perimeter as undefined; the saved row and _perimeterId stay for the next save to
			// overwrite.
			btnOk.Enabled = false;
			btnDefine.Text = Properties.Resources.digitizeWindow;
			btnDefine.Enabled = rbWindowPerimeter.Checked;
			ClearPerimeter(_perimeterId);
		}

		//<summary>
		//Set ok button and define button enable corresponding to polygon radiobutton checked state and deactivate defined perimeter.
		//</summary>
		private void rbPolygonPerimeter_CheckedChanged(object sender, EventArgs e)
		{
			btnOk.Enabled = false;
			btnDefine.Text = Properties.Resources.digitizePolygon;
			btnDefine.Enabled = rbPolygonPerimeter.Checked;
			ClearPerimeter(_perimeterId);
		}

		//<summary>
		//Set ok button and define button enable corresponding to feature radiobutton checked state and deactivate defined perimeter.
		//</summary>
		private void rbRefFeaturePerimeter_CheckedChanged(object sender, EventArgs e)
		{
			btnOk.Enabled = false;
			btnDefine.Text = Properties.Resources.selectFeature;
			btnDefine.Enabled = rbRefFeaturePerimeter.Checked;
			ClearPerimeter(_perimeterId);
		}

		//<summary>
		//Set ok button and define button enable corresponding to topology radiobutton checked state and deactivate defined perimeter.
		//</summary>
		private void rbTopologyPerimeter_CheckedChanged(object sender, EventArgs e)
		{
			btnOk.Enabled = false;
			btnDefine.Text = Properties.Resources.selectTopologie;
			// The topology combo can be used only while this option is chosen, because
			// btnDefine_Click reads its selection only in that case.
			cmbTopology.Enabled = rbTopologyPerimeter.Checked;
			btnDefine.Enabled = rbTopologyPerimeter.Checked;
			ClearPerimeter(_perimeterId);
		}

		//<summary>
		//Set ok button and define button enable corresponding to job perimeter radiobutton checked state and define job perimeter.
		//</summary>
		private void rbJobPerimeter_CheckedChanged(object sender, EventArgs e)
		{
			// Unlike the digitizing options, this one saves at once: the job's main perimeter
			// geometry is copied into the dialog's row, so Define need not be clicked.
			ClearPerimeter(_perimeterId);

			JobPerimeter perimeter = _conn.Jobs.Selected.GetJobPerimeter(PerimeterType.MainPerimeter);
			if (perimeter != null)
				_perimeterId = SavePerimeter(_conn, perimeter.Geometry, _perimeterId);
			btnDefine.Text = Properties.Resources.select;
			
			// OK is enabled only when at least one spatial export report exists. GetReportNames
			// queries the database on each call.
			IList<KeyValuePair<string, string>> reportNames = GetReportNames(_conn);
			if (reportNames.Count > 0)
				btnOk.Enabled = true;
		}

		private void rbNoPerimeter_CheckedChanged(object sender, EventArgs e)
		{
			// No geometry is needed here, since btnOk_Click passes perimeter id 0 for this option.
			// The designer checks this radio before attaching the handler, so the handler does not
			// run for the initial state.
			ClearPerimeter(_perimeterId);
			btnDefine.Text = Properties.Resources.select;

			IList<KeyValuePair<string, string>> reportNames = GetReportNames(_conn);
			if (reportNames.Count > 0)
				btnOk.Enabled = true;
		}

		//<summary>
		//Close the dialog.
		//</summary>
		private void btnCancel_Click(object sender, EventArgs e)
		{
			this.Close();
		}

		//<summary>
		//Close the dialog and execute spatial export.
		//</summary>
		private void btnOk_Click(object sender, EventArgs e)
		{
			if (cmbReport.SelectedItem == null)
				return;

			// Key is the report name from TB_RPT_REPORT, not the caption shown in the combo.
			KeyValuePair<string, string> selectedItem = (KeyValuePair<string, string>) cmbReport.SelectedItem;
			string selected = selectedItem.Key;
			// This mask is used when Anyinteract is chosen; the composite branch replaces it.
			string spatialMask = "ANYINTERACT";

			long perimeterId = _perimeterId;

			if (rbComposite.Checked)
			{
				// aChoices and aMasks are parallel, so index i of one matches index i of the
				// other. This order also fixes the order in the mask: Inside and CoveredBy checked
				// gives "COVEREDBY+INSIDE".
				CheckBox[] aChoices = new CheckBox[] { cbCoveredBy, cbInside, cbOn, cbOverlapBdyDisjoint, cbOverlapBdyIntersect };
				string[] aMasks = new string[] { "COVEREDBY", "INSIDE", "ON", "OVERLAPBDYDISJOINT", "OVERLAPBDYINTERSECT" };
				spatialMask = (string) GetCompositeMask(aChoices, aMasks);
				
				// Composite with no operator checked yields null, and the click is ignored.
				if (spatialMask == null)
					return;
			}
			// "No perimeter" always sends id 0, even when a row was saved earlier. Every other
			// option needs a saved geometry, or the click does nothing.
			if (rbNoPerimeter.Checked)
			{
				perimeterId = 0L;
			}
			else if (!_isPerimeterDefined)
			{
				return;
			}
			// Run
			SpatialExport om = new SpatialExport(_document);
			IReportAdapter visu = new VisualisationAdapter();
			om.Run(selected, perimeterId, spatialMask, visu);
			Close();
		}

		//<summary>
		//Hide the dialog until a perimeter is defined. 
		//Set ok button enable to default.
		//Define a perimeter according to the corresponding radiobutton checked state.
		//Show the dialog.
		//Store the defined perimeter in database.
		//</summary>
		private void btnDefine_Click(object sender, EventArgs e)
		{
			// Nothing happens unless the map is connected. The dialog is hidden while the user
			// works in the drawing and is shown again before the interaction scope is disposed.
			if (!_document.Map.IsConnected(true)) return;
			using (_document.Map.StartDrawingEditorInteraction(this))
			{
				Hide();
				if (rbWindowPerimeter.Checked)
				{
					// A null result saves nothing, so the perimeter stays undefined, as the radio
					// change left it.
					Polygon polygon = _document.Map.GetRectangle(Properties.Resources.pickMinCorner, Properties.Resources.pickMaxCorner);
					if (polygon != null)
						_perimeterId = SavePerimeter(_conn, polygon, _perimeterId);
				}
				else if (rbPolygonPerimeter.Checked)
				{
					Polygon polygon = _document.Map.GetPolygon(Properties.Resources.specVertex);
					if (polygon != null)
						_perimeterId = SavePerimeter(_conn, polygon, _perimeterId);
				}
				else if (rbRefFeaturePerimeter.Checked)
				{
					// A non-null but empty list reaches SavePerimeter, which then returns the id
					// unchanged without marking a perimeter as defined.
					FeatureList features = _document.Map.GetFeatures();
					if (features != null)
						_perimeterId = SavePerimeter(_conn, features, _perimeterId);
				}
				else if (rbTopologyPerimeter.Checked)
				{
					// The selected name maps to its polygon class through _htTopos. The pick call
					// gets the perimeter color, pattern name and pattern spacing from the map
					// options, with the spacing passed for two arguments.
					string name = cmbTopology.SelectedItem.ToString();
					FeatureClass polygonClass = _htTopos[name] as FeatureClass;

					if (polygonClass != null)
					{
						FeatureList features = _document.Map.GetGeometricRelatedFeatures(polygonClass, GetPerimeterColor(_document), GetPerimeterPatternName(_document),
							GetPerimeterPatternSpace(_document), GetPerimeterPatternSpace(_document));
						// Only a non-empty result is saved; an empty list leaves the perimeter
						// undefined.
						if (features.Count > 0)
							_perimeterId = SavePerimeter(_conn, features, _perimeterId);
					}
				}

                Show();
			}
		}

		//<summary>
		//Show the help page.
		//</summary>
		private void btnHelp_Click(object sender, System.EventArgs e)
		{
			_document.Application.ShowHelp(Properties.Resources.helpSpatialExport);
		}

		#endregion

		#region Private Methods

		//<summary>
		//Search polygon classes of all available topologies.
		//</summary>
		//<param name="conn">Database connection</param>
		//<returns>Hashtable containing topologies as keys and polygon classes as data.</returns>
		private Hashtable GetTopoNames(TBConnection conn)
		{
			// Hashtable.Add throws ArgumentException if two area topologies share a name.
			Hashtable ht = new Hashtable();

			foreach (Topology topology in conn.Topologies)
			{
				if (topology.Type == TopologyType.Areas)
				{
					ht.Add(topology.Name, ((AreaTopology) topology).PolygonClass);
				}
			}
			return ht;
		}

		//<summary>
		//Search report and caption of spatial export reports available at the database.
		//</summary>
		//<param name="conn">Database connection</param>
		//<returns>Sorted reports.</returns>
		private IList<KeyValuePair<string, string>> GetReportNames(TBConnection conn)
		{
			// Only reports of this module that declare a PERIMETERID parameter are offered.
			string sql = "SELECT R.name, R.caption FROM TB_RPT_REPORT R INNER JOIN TB_RPT_PARAMETER P ON R.id=P.report_id WHERE R.modulname='Autodesk.Map.IM.SpatialExportTool' AND P.name='PERIMETERID'";
			List<KeyValuePair<string, string>> report = new List<KeyValuePair<string, string>>();
			using (Autodesk.Map.IM.Data.Provider.Command command = new Autodesk.Map.IM.Data.Provider.Command(sql, conn))
			using (DataReader dbReader = command.ExecuteReader())
			{
				while (dbReader.Read())
				{
					report.Add(new KeyValuePair<string, string>(dbReader.GetString(0), dbReader.GetString(1)));
				}

				// Sorted by caption with the culture-sensitive string.Compare, so the combo lists
				// captions alphabetically for the current culture.
				report.Sort((kvp1, kvp2) => string.Compare(kvp1.Value, kvp2.Value));
			}

			return report;
		}

		//<summary>
		//Save perimeter id in TB_PERIMETER and enable ok button.
		//</summary>
		//<param name="conn">Database connection.</param>
		//<param name="g">Perimeter geometry.</param>
		//<param name="perimeterId">Perimeter id</param>
		//<returns>Stored perimeter id</returns>
		private long SavePerimeter(TBConnection conn, Geometry g, long perimeterId)
		{
			long id = perimeterId;

			// The geometry becomes a PolygonDonut SQL literal built with the column metadata of
			// TB_PERIMETER.GEOM, and that literal is spliced into the statement text.
			ISqlBuilder sqlbuilder = Factory.GetInstance(conn).CreateSqlBuilder(conn);
			string geomStr = sqlbuilder.GetSqlLiteral(g, DbDataType.PolygonDonut, conn.GetSchemaInfo().GetLazyAttribute("TB_PERIMETER", "GEOM"));

			// Id 0 means this dialog has no row yet. The first save inserts one, and later saves
			// overwrite its geometry, so every perimeter option shares one row.
			if (perimeterId == 0)
			{
				id = CreatePerimeter(conn, geomStr);
			}
			else
			{
				try
				{
					string sql = "UPDATE TB_PERIMETER SET geom=" + geomStr + " WHERE id=" + Convert.ToString(id);
					using (Command command = new Command(sql, conn))
					{
						command.ExecuteNonQuery();
					}
				}
				catch (IMException e)
				{
					// An IMException from the update is shown in a message box and not rethrown.
					// The flag and label below are set in either case.
					MessageBox.Show(e.Message);
				}
			}

			// Marks the perimeter as defined, which btnOk_Click needs for every option except "no
			// perimeter".
			_isPerimeterDefined = true;
			lblDefined.Visible = true;

			IList<KeyValuePair<string, string>> reportNames = GetReportNames(_conn);
			if (reportNames.Count > 0)
				btnOk.Enabled = true;

			return id;
		}

		//<summary>
		//Save perimeter id in TB_PERIMETER, union features and enable ok button.
		//</summary>
		//<param name="conn">Database connection.</param>
		//<param name="fl">List of perimeter features.</param>
		//<param name="perimeterId">Perimeter id</param>
		//<returns>Stored perimeter id</returns>
		private long SavePerimeter(TBConnection conn, FeatureList fl, long perimeterId)
		{
			long id = perimeterId;

			// The first feature goes through the geometry overload, which inserts or overwrites
			// the row. Each further feature is merged in with SDO_GEOM.SDO_UNION, so features A, B
			// and C leave union(union(A, B), C) in the row. An empty list returns perimeterId
			// unchanged and leaves the flag and label as they were.
			IEnumerator enumer = fl.GetEnumerator();
			if (!enumer.MoveNext()) return id;
			id = SavePerimeter(conn, ((Feature) enumer.Current).Geometry, perimeterId);

			ISqlBuilder sqlbuilder = Factory.GetInstance(conn).CreateSqlBuilder(conn);
			// The column metadata is fetched once and reused for every literal in the loop.
			Autodesk.Map.IM.Tools.Delegates.Lazy<IAttribute> lazyAttribute = conn.GetSchemaInfo().GetLazyAttribute("TB_PERIMETER", "GEOM");
			while (enumer.MoveNext())
			{
				string geomStr = sqlbuilder.GetSqlLiteral(((Feature) enumer.Current).Geometry, DbDataType.PolygonDonut, lazyAttribute);
				// Tolerance and id are formatted with the invariant culture, so a decimal comma in
				// the user's locale cannot enter the SQL: a tolerance of 0.005 always reads
				// "0.005". There is no try/catch here, so a failing update propagates to
				// btnDefine_Click.
				string sql = "UPDATE TB_PERIMETER P SET geom=" + "SDO_GEOM.SDO_UNION(P.geom, " + geomStr + ", " + conn.DefaultSpatialTolerance.ToString(System.Globalization.CultureInfo.InvariantCulture) + ") WHERE id="
					+ id.ToString(System.Globalization.CultureInfo.InvariantCulture);
				using (Command command = new Command(sql, conn))
				{
					command.ExecuteNonQuery();
				}
			}
			_isPerimeterDefined = true;
			lblDefined.Visible = true;

			IList<KeyValuePair<string, string>> reportNames = GetReportNames(_conn);
			if (reportNames.Count > 0)
				btnOk.Enabled = true;

			return id;
		}

		//<summary>
		//Clear label for perimeter defined.
		//</summary>
		private void ClearPerimeter(long perimeterId)
		{
			// Resets only the flag and label. The TB_PERIMETER row and _perimeterId remain, so the
			// next SavePerimeter overwrites that row instead of inserting another.
			_isPerimeterDefined = false;
			lblDefined.Visible = false;
		}

		//<summary>
		//Create perimeter id in database.
		//</summary>
		//<param name="conn">Database connection.</param>
		//<param name="initGeom">Initial perimeter geometry.</param>
		//<returns>Perimeter id.</returns>
		private long CreatePerimeter(TBConnection conn, string initGeom)
		{
			// perimeterId stays 0 if the max query throws. An IMException at either step is shown
			// in a message box, and the id reached so far is returned.
			long perimeterId = 0;
			try
			{
				using (Command maxCommand = new Command("SELECT max(id) FROM TB_PERIMETER", conn))
				using (DataReader dbReader = maxCommand.ExecuteReader())
				{
					// The new id is one more than the largest stored id, so a largest id of 41
					// gives 42; an empty table gives one NULL row, and then the id is 1.
					if (dbReader.Read() && !dbReader.IsDBNull(0))
						perimeterId = dbReader.GetInt64(0) + 1;
					else
						perimeterId = 1;
				}
				// A null or empty geometry literal inserts a NULL geometry.
				string sql = "INSERT INTO TB_PERIMETER (id, geom) VALUES (" + Convert.ToString(perimeterId) + ", " + (initGeom == null || initGeom.Length == 0 ? "NULL" : initGeom) + ")";
				using (Command command = new Command(sql, conn))
				{
					command.ExecuteNonQuery();
				}
			}
			catch (IMException e)
			{
				MessageBox.Show(e.Message);
			}
			return perimeterId;
		}

		//<summary>
		//Destroy perimeter id in database.
		//</summary>
		//<param name="conn">Database connection.</param>
		//<param name="perimeterId">Perimeter id.</param>
		private void DismissPerimeter(TBConnection conn, long perimeterId)
		{
			// Called from MainForm_Closed. When nothing was saved, the id here is 0.
			string sql = "DELETE FROM TB_PERIMETER WHERE id=" + Convert.ToString(perimeterId);
			using (Command command = new Command(sql, conn))
			{
				command.ExecuteNonQuery();
			}
		}

		//<summary>
		//Inquire composite mask and store it in a string.
		//</summary>
		//<param name="aChoices">Checkboxs of spatial operators.</param>
		//<param name="aMasks">Spatial operators</param>
		//<returns>Composite mask.</returns>
		private string GetCompositeMask(CheckBox[] aChoices, string[] aMasks)
		{
			// Each checked operator is appended with a trailing "+", and shortening the builder by
			// one removes the last "+". For example, "ON+OVERLAPBDYDISJOINT+" becomes
			// "ON+OVERLAPBDYDISJOINT". With nothing checked, the result is null. aMasks needs at
			// least as many entries as aChoices, since index i pairs them.
			StringBuilder mask = new StringBuilder();
			string retMask = null;

			for (int i = 0; i < aChoices.Length; i++)
			{
				if (aChoices[i].Checked)
				{
					mask.Append(aMasks[i] + "+");
				}
			}
			if (mask.Length > 0)
			{
				mask.Length -= 1;

				retMask = mask.ToString();
			}
			return retMask;
		}

		/// <summary>
		/// Settings theme and keys for the perimeter display options. The defaults apply when
		/// neither the document nor the application settings hold a value.
		/// </summary>
		private const string PerimeterThema = "Autodesk.Map.IM.Map.MapOptions";
		private const string KeyPerimeterColorIndex = "PERIMETER_COLOR_INDEX";
		private const int PerimeterColorDefault = 10;	// Red

		private const string KeyPerimeterPatternName = "PERIMETER_PATTERN_NAME";
		private const string PerimeterPatternNameDefault = "ANSI31";

		private const string KeyPerimeterPatternSpace = "PERIMETER_PATTERN_SPACE";
		private const double PerimeterPatternSpaceDefault = 2.0;

		/// <summary>
		/// Color index passed, with pattern name and spacing, to the topology polygon pick in
		/// btnDefine_Click.
		/// </summary>
		internal int GetPerimeterColor(Document document)
		{
			return (int)GetMapOption(document, PerimeterThema, KeyPerimeterColorIndex, typeof(int), PerimeterColorDefault);
		}


		internal string GetPerimeterPatternName(Document document)
		{
			return (string)GetMapOption(document, PerimeterThema, KeyPerimeterPatternName, typeof(string), PerimeterPatternNameDefault);
		}


		internal double GetPerimeterPatternSpace(Document document)
		{
			return (double)GetMapOption(document, PerimeterThema, KeyPerimeterPatternSpace, typeof(double), PerimeterPatternSpaceDefault);
		}


		/// <summary>
		/// Lookup order is document settings, then application settings, then defaultValue. A
		/// setting counts as present only if its string form is non-empty, and the typed value is
		/// then read from that same store.
		/// </summary>
		private object GetMapOption(Document document, string thema, string key, Type typeToGet, object defaultValue)
		{
			if (string.IsNullOrEmpty(document.Settings.ReadString(thema, key, Dependency.FallbackStandard)))
			{
				if (string.IsNullOrEmpty(document.Application.Settings.ReadString(thema, key, Dependency.FallbackStandard)))
					return defaultValue;
				return GetMapOptionValue(document.Application.Settings, thema, key, typeToGet);
			}
			return GetMapOptionValue(document.Settings, thema, key, typeToGet);
		}


		/// <summary>
		/// Only int, double and string are supported; any other type throws ArgumentException. The
		/// caller casts the returned object back to the requested type.
		/// </summary>
		private object GetMapOptionValue(Database settings, string thema, string key, Type typeToGet)
		{
			if (typeToGet == typeof(int))
				return settings.ReadInt32(thema, key, Dependency.FallbackStandard, 0);

			if (typeToGet == typeof(double))
				return settings.ReadDouble(thema, key, Dependency.FallbackStandard, 0.0);

			if (typeToGet == typeof(string))
				return settings.ReadString(thema, key, Dependency.FallbackStandard);

			throw new ArgumentException(Properties.Resources.errTypeNotSupported, Properties.Resources.errTypeNotSupported);
		}

		#endregion

		#region Data members

		System.Windows.Forms.GroupBox grpPerimeter;
		System.Windows.Forms.RadioButton rbTopologyPerimeter;
		System.Windows.Forms.RadioButton rbJobPerimeter;
		System.Windows.Forms.RadioButton rbWindowPerimeter;
		System.Windows.Forms.RadioButton rbPolygonPerimeter;
		System.Windows.Forms.RadioButton rbRefFeaturePerimeter;
		System.Windows.Forms.RadioButton rbNoPerimeter;
		System.Windows.Forms.GroupBox grpSpatialMask;
		System.Windows.Forms.RadioButton rbAnyinteract;
		System.Windows.Forms.RadioButton rbComposite;
		System.Windows.Forms.CheckBox cbInside;
		System.Windows.Forms.CheckBox cbOn;
		System.Windows.Forms.CheckBox cbOverlapBdyIntersect;
		System.Windows.Forms.CheckBox cbOverlapBdyDisjoint;
		System.Windows.Forms.ComboBox cmbReport;
		System.Windows.Forms.Label lblReport;
		System.Windows.Forms.Button btnOk;
		System.Windows.Forms.Button btnCancel;
		System.Windows.Forms.ToolTip ttReport;
		System.Windows.Forms.ToolTip ttJobPerimeter;
		System.Windows.Forms.Button btnDefine;
		System.Windows.Forms.CheckBox cbCoveredBy;
		System.Windows.Forms.ComboBox cmbTopology;
		System.Windows.Forms.ToolTip ttTopology;
		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Label lblDefined;

		private Document _document = null;
		private TBConnection _conn = null;
		/// <summary>
		/// Maps each area topology name to its polygon class; filled in MainForm_Load.
		/// </summary>
		private Hashtable _htTopos = new Hashtable();
		/// <summary>
		/// Read only at load, to decide whether the job perimeter option is enabled.
		/// </summary>
		private JobPerimeter _mainPerimeter = null;
		/// <summary>
		/// Id of this dialog's TB_PERIMETER row, 0 until the first SavePerimeter creates one. The
		/// same id is reused for every later save.
		/// </summary>
		private long _perimeterId = 0;
		private System.Windows.Forms.Label lblTitel;
		private System.Windows.Forms.GroupBox groupBox1;
		private System.Windows.Forms.Button btnHelp;
		/// <summary>
		/// True while the current perimeter option has a saved geometry. SavePerimeter sets it, and
		/// ClearPerimeter clears it on every perimeter radio change.
		/// </summary>
		private bool _isPerimeterDefined = false;

		#endregion

		#region Visual Designer (male kein Code hier rein!!!)

		//<summary>
		//Clean up any resources being used.
		//</summary>
		protected override void Dispose(bool disposing)
		{
			// The components container, which holds the tooltips, is disposed only when disposing
			// is true.
			if (disposing)
			{
				if (components != null)
				{
					components.Dispose();
				}
			}
			base.Dispose(disposing);
		}

		//<summary>
		//Required method for Designer support - do not modify the contents of this method with the code editor.
		//</summary>
		private void InitializeComponent()
		{
			this.components = new System.ComponentModel.Container();
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(MainForm));
			this.grpPerimeter = new System.Windows.Forms.GroupBox();
			this.lblDefined = new System.Windows.Forms.Label();
			this.cmbTopology = new System.Windows.Forms.ComboBox();
			this.btnDefine = new System.Windows.Forms.Button();
			this.rbNoPerimeter = new System.Windows.Forms.RadioButton();
			this.rbRefFeaturePerimeter = new System.Windows.Forms.RadioButton();
			this.rbPolygonPerimeter = new System.Windows.Forms.RadioButton();
			this.rbWindowPerimeter = new System.Windows.Forms.RadioButton();
			this.rbJobPerimeter = new System.Windows.Forms.RadioButton();
			this.rbTopologyPerimeter = new System.Windows.Forms.RadioButton();
			this.grpSpatialMask = new System.Windows.Forms.GroupBox();
			this.cbOverlapBdyDisjoint = new System.Windows.Forms.CheckBox();
			this.cbOverlapBdyIntersect = new System.Windows.Forms.CheckBox();
			this.cbOn = new System.Windows.Forms.CheckBox();
			this.cbCoveredBy = new System.Windows.Forms.CheckBox();
			this.cbInside = new System.Windows.Forms.CheckBox();
			this.rbComposite = new System.Windows.Forms.RadioButton();
			this.rbAnyinteract = new System.Windows.Forms.RadioButton();
			this.cmbReport = new System.Windows.Forms.ComboBox();
			this.lblReport = new System.Windows.Forms.Label();
			this.btnOk = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.ttReport = new System.Windows.Forms.ToolTip(this.components);
			this.ttJobPerimeter = new System.Windows.Forms.ToolTip(this.components);
			this.ttTopology = new System.Windows.Forms.ToolTip(this.components);
			this.lblTitel = new System.Windows.Forms.Label();
			this.groupBox1 = new System.Windows.Forms.GroupBox();
			this.btnHelp = new System.Windows.Forms.Button();
			this.grpPerimeter.SuspendLayout();
			this.grpSpatialMask.SuspendLayout();
			this.groupBox1.SuspendLayout();
			this.SuspendLayout();
			// 
			// grpPerimeter
			// 
			resources.ApplyResources(this.grpPerimeter, "grpPerimeter");
			this.grpPerimeter.Controls.Add(this.lblDefined);
			this.grpPerimeter.Controls.Add(this.cmbTopology);
			this.grpPerimeter.Controls.Add(this.btnDefine);
			this.grpPerimeter.Controls.Add(this.rbNoPerimeter);
			this.grpPerimeter.Controls.Add(this.rbRefFeaturePerimeter);
			this.grpPerimeter.Controls.Add(this.rbPolygonPerimeter);
			this.grpPerimeter.Controls.Add(this.rbWindowPerimeter);
			this.grpPerimeter.Controls.Add(this.rbJobPerimeter);
			this.grpPerimeter.Controls.Add(this.rbTopologyPerimeter);
			this.grpPerimeter.Name = "grpPerimeter";
			this.grpPerimeter.TabStop = false;
			// 
			// lblDefined
			// 
			resources.ApplyResources(this.lblDefined, "lblDefined");
			this.lblDefined.Name = "lblDefined";
			// 
			// cmbTopology
			// 
			this.cmbTopology.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.cmbTopology, "cmbTopology");
			this.cmbTopology.Name = "cmbTopology";
			// 
			// btnDefine
			// 
			resources.ApplyResources(this.btnDefine, "btnDefine");
			this.btnDefine.Name = "btnDefine";
			this.btnDefine.Click += new System.EventHandler(this.btnDefine_Click);
			// 
			// rbNoPerimeter
			// 
			this.rbNoPerimeter.Checked = true;
			resources.ApplyResources(this.rbNoPerimeter, "rbNoPerimeter");
			this.rbNoPerimeter.Name = "rbNoPerimeter";
			this.rbNoPerimeter.TabStop = true;
			this.rbNoPerimeter.CheckedChanged += new System.EventHandler(this.rbNoPerimeter_CheckedChanged);
			// 
			// rbRefFeaturePerimeter
			// 
			resources.ApplyResources(this.rbRefFeaturePerimeter, "rbRefFeaturePerimeter");
			this.rbRefFeaturePerimeter.Name = "rbRefFeaturePerimeter";
			this.rbRefFeaturePerimeter.CheckedChanged += new System.EventHandler(this.rbRefFeaturePerimeter_CheckedChanged);
			// 
			// rbPolygonPerimeter
			// 
			resources.ApplyResources(this.rbPolygonPerimeter, "rbPolygonPerimeter");
			this.rbPolygonPerimeter.Name = "rbPolygonPerimeter";
			this.rbPolygonPerimeter.CheckedChanged += new System.EventHandler(this.rbPolygonPerimeter_CheckedChanged);
			// 
			// rbWindowPerimeter
			// 
			resources.ApplyResources(this.rbWindowPerimeter, "rbWindowPerimeter");
			this.rbWindowPerimeter.Name = "rbWindowPerimeter";
			this.rbWindowPerimeter.CheckedChanged += new System.EventHandler(this.rbWindowPerimeter_CheckedChanged);
			// 
			// rbJobPerimeter
			// 
			resources.ApplyResources(this.rbJobPerimeter, "rbJobPerimeter");
			this.rbJobPerimeter.Name = "rbJobPerimeter";
			this.ttJobPerimeter.SetToolTip(this.rbJobPerimeter, resources.GetString("rbJobPerimeter.ToolTip"));
			this.rbJobPerimeter.CheckedChanged += new System.EventHandler(this.rbJobPerimeter_CheckedChanged);
			// 
			// rbTopologyPerimeter
			// 
			resources.ApplyResources(this.rbTopologyPerimeter, "rbTopologyPerimeter");
			this.rbTopologyPerimeter.Name = "rbTopologyPerimeter";
			this.ttTopology.SetToolTip(this.rbTopologyPerimeter, resources.GetString("rbTopologyPerimeter.ToolTip"));
			this.rbTopologyPerimeter.CheckedChanged += new System.EventHandler(this.rbTopologyPerimeter_CheckedChanged);
			// 
			// grpSpatialMask
			// 
			resources.ApplyResources(this.grpSpatialMask, "grpSpatialMask");
			this.grpSpatialMask.Controls.Add(this.cbOverlapBdyDisjoint);
			this.grpSpatialMask.Controls.Add(this.cbOverlapBdyIntersect);
			this.grpSpatialMask.Controls.Add(this.cbOn);
			this.grpSpatialMask.Controls.Add(this.cbCoveredBy);
			this.grpSpatialMask.Controls.Add(this.cbInside);
			this.grpSpatialMask.Controls.Add(this.rbComposite);
			this.grpSpatialMask.Controls.Add(this.rbAnyinteract);
			this.grpSpatialMask.Name = "grpSpatialMask";
			this.grpSpatialMask.TabStop = false;
			// 
			// cbOverlapBdyDisjoint
			// 
			resources.ApplyResources(this.cbOverlapBdyDisjoint, "cbOverlapBdyDisjoint");
			this.cbOverlapBdyDisjoint.Name = "cbOverlapBdyDisjoint";
			// 
			// cbOverlapBdyIntersect
			// 
			resources.ApplyResources(this.cbOverlapBdyIntersect, "cbOverlapBdyIntersect");
			this.cbOverlapBdyIntersect.Name = "cbOverlapBdyIntersect";
			// 
			// cbOn
			// 
			resources.ApplyResources(this.cbOn, "cbOn");
			this.cbOn.Name = "cbOn";
			// 
			// cbCoveredBy
			// 
			resources.ApplyResources(this.cbCoveredBy, "cbCoveredBy");
			this.cbCoveredBy.Name = "cbCoveredBy";
			// 
			// cbInside
			// 
			resources.ApplyResources(this.cbInside, "cbInside");
			this.cbInside.Name = "cbInside";
			// 
			// rbComposite
			// 
			resources.ApplyResources(this.rbComposite, "rbComposite");
			this.rbComposite.Name = "rbComposite";
			this.rbComposite.CheckedChanged += new System.EventHandler(this.rbComposite_CheckedChanged);
			// 
			// rbAnyinteract
			// 
			this.rbAnyinteract.Checked = true;
			resources.ApplyResources(this.rbAnyinteract, "rbAnyinteract");
			this.rbAnyinteract.Name = "rbAnyinteract";
			this.rbAnyinteract.TabStop = true;
			// 
			// cmbReport
			// 
			this.cmbReport.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
			resources.ApplyResources(this.cmbReport, "cmbReport");
			this.cmbReport.Name = "cmbReport";
			this.ttReport.SetToolTip(this.cmbReport, resources.GetString("cmbReport.ToolTip"));
			// 
			// lblReport
			// 
			resources.ApplyResources(this.lblReport, "lblReport");
			this.lblReport.Name = "lblReport";
			// 
			// btnOk
			// 
			resources.ApplyResources(this.btnOk, "btnOk");
			this.btnOk.Name = "btnOk";
			this.btnOk.Click += new System.EventHandler(this.btnOk_Click);
			// 
			// btnCancel
			// 
			resources.ApplyResources(this.btnCancel, "btnCancel");
			this.btnCancel.Name = "btnCancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// lblTitel
			// 
			resources.ApplyResources(this.lblTitel, "lblTitel");
			this.lblTitel.Name = "lblTitel";
			// 
			// groupBox1
			// 
			resources.ApplyResources(this.groupBox1, "groupBox1");
			this.groupBox1.Controls.Add(this.lblReport);
			this.groupBox1.Controls.Add(this.cmbReport);
			this.groupBox1.Name = "groupBox1";
			this.groupBox1.TabStop = false;
			// 
			// btnHelp
			// 
			resources.ApplyResources(this.btnHelp, "btnHelp");
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// MainForm
			// 
			resources.ApplyResources(this, "$this");
			this.Controls.Add(this.btnHelp);
			this.Controls.Add(this.groupBox1);
			this.Controls.Add(this.lblTitel);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnOk);
			this.Controls.Add(this.grpSpatialMask);
			this.Controls.Add(this.grpPerimeter);
			this.FormBorderStyle = System.Windows.Forms.FormBorderStyle.FixedSingle;
			this.MaximizeBox = false;
			this.MinimizeBox = false;
			this.Name = "MainForm";
			this.ShowIcon = false;
			this.SizeGripStyle = System.Windows.Forms.SizeGripStyle.Hide;
			this.Load += new System.EventHandler(this.MainForm_Load);
			this.Closed += new System.EventHandler(this.MainForm_Closed);
			this.grpPerimeter.ResumeLayout(false);
			this.grpSpatialMask.ResumeLayout(false);
			this.groupBox1.ResumeLayout(false);
			this.ResumeLayout(false);
			this.PerformLayout();

		}

		#endregion

	}
}
