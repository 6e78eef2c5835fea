/*
 * A WinForms user control that lets the user pick a position finder entry and then locate a
 * geometry in one of three ways: a sequential cascade of up to four steps, a flat search over up
 * to five input fields, or a plug-in search. Choosing an entry in cbxSearch resets both panels and
 * dispatches on the entry's GuiType. Sequential steps chain through combo SelectedIndexChanged
 * handlers and text-box buttons, and each step reads CurrentSequentialParameters, which is built
 * from the earlier steps' selections. A successful search ends in SetGeometry, which sets
 * SelectedGeometry (raising GeometryCanged) and records the entry and step keys on
 * SelectedViewport. Connection must be set first because it fills the entry list, and assigning a
 * viewport replays its stored history while doNotOverwriteViewportSettings keeps the replay from
 * writing back.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;

using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Data.Doc;
using Autodesk.Map.IM.Exception;
using Autodesk.Map.IM.Graphic;
using Autodesk.Map.IM.Forms.UserControls.AutoCompletion;

using Autodesk.Map.IM.FeatureSearch.Properties;
using Autodesk.Map.IM.ImageResources.Desktop;

namespace Autodesk.Map.IM.FeatureSearch
{
    /// <summary>
    /// This Control does all the work of the PositionFinder. Including the plugin calls.
    /// </summary>
    public class FeatureSearchControl : System.Windows.Forms.UserControl
    {
        #region sql statment for flat search autocomplete textboxes

        /// <summary>
        /// Formatted in FlatSearchACSettings with {0} as the input column and {1} as the entry's
        /// table name, for example column NAME and table STREETS give "SELECT DISTINCT NAME FROM
        /// STREETS". The query becomes the auto-complete source of one flat-search text box.
        /// </summary>
        private const string FlatsearchAutocompleteSql = "SELECT DISTINCT {0} FROM {1}";

        #endregion
        #region internal variables

        /// <summary>
        /// Backing field of Connection; assigning a non-null value through the property also fills
        /// cbxSearch.
        /// </summary>
        private Autodesk.Map.IM.Data.TBConnection connection = null;

        /// <summary>
        /// The entry last chosen in cbxSearch, read by almost every search method; it is set only
        /// in cbxSearch_SelectedIndexChanged, and choosing the placeholder item does not clear it.
        /// </summary>
        private Autodesk.Map.IM.Data.PositionFinderEntry currentPfe = null;

        /// <summary>
        /// Backing field of SelectedGeometry; writes go through the property so that GeometryCanged
        /// is raised.
        /// </summary>
        private Autodesk.Map.IM.Graphic.Geometry selectedGeometry = null;

        /// <summary>
        /// Viewport whose PositionFinderId and PositionFinderKey1..4 hold the search history read
        /// by LoadPostionFinderHistory and written by SetPostionFinderHistory.
        /// </summary>
        private Autodesk.Map.IM.Data.Doc.Viewport selectedViewport = null;

        /// <summary>
        /// True only while LoadPostionFinderHistory replays stored selections; SetGeometry and
        /// SetPostionFinderHistory return without doing anything while it is set, so the replay
        /// neither locates geometries nor overwrites the keys it is still reading.
        /// </summary>
        private bool doNotOverwriteViewportSettings = false;

        /// <summary>
        /// Width computed by ACTextBoxSetWidth and applied to all four sequential text boxes by
        /// ACTextBoxWidthReset.
        /// </summary>
        private int currentTextBoxWidth = 0;

        /// <summary>
        /// Whether the previous sequential text step used auto-complete, so ACTextBoxSetWidth
        /// changes the width only when the mode switches.
        /// </summary>
        private bool lastModeIsAutoComplete = false;

        #endregion

        #region designer variables

        /// <summary>
        /// The title labels are added to the control itself rather than to either panel, so the
        /// sequential steps and the flat or plug-in inputs share lblTitleOne to lblTitleFour;
        /// lblTitleFive is used by the flat panel only.
        /// </summary>
        private System.Windows.Forms.Label lblTitleOne;
        private System.Windows.Forms.Label lblTitleTwo;
        private System.Windows.Forms.Label lblTitleFour;
        private System.Windows.Forms.Label lblTitleThree;
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.ImageList il16;
        /// <summary>
        /// tbx1_, cbx1_ and btn1_ controls form the four sequential steps inside pnl1_SeqSearch,
        /// one text box, combo and button per step; tbx2_ controls are the five flat or plug-in
        /// inputs in pnl2_FlatSearch.
        /// </summary>
        private ACTextBox tbx1_ResultOne;
        private ACTextBox tbx1_ResultTwo;
        private ACTextBox tbx1_ResultThree;
        private ACTextBox tbx1_ResultFour;
        private ACTextBox tbx2_InputOne;
        private System.Windows.Forms.Label lblTitleFive;
        private ACTextBox tbx2_InputTwo;
        private ACTextBox tbx2_InputThree;
        private ACTextBox tbx2_InputFour;
        private ACTextBox tbx2_InputFive;
        private ACComboBox cbx1_ResultOne;
        private ACComboBox cbx1_ResultTwo;
        private ACComboBox cbx1_ResultThree;
        private ACComboBox cbx1_ResultFour;
        private System.Windows.Forms.Button btn1_TextBoxSearchOne;
        private System.Windows.Forms.Button btn1_TextBoxSearchTwo;
        private System.Windows.Forms.Button btn1_TextBoxSearchThree;
        private System.Windows.Forms.Button btn1_TextBoxSearchFour;
        private System.Windows.Forms.Panel pnl2_FlatSearch;
        private ACComboBox cbxSearch;
        private System.Windows.Forms.Button btn2_Search;
        private System.Windows.Forms.Button btn2_Clear;
        private System.Windows.Forms.Panel pnl1_SeqSearch;

        #endregion

        #region Constructor

        /// <summary>
        /// WorkingDirectory starts as null, and PlugMakeSearch does nothing until a caller sets it.
        /// </summary>
        public FeatureSearchControl()
        {
            this.WorkingDirectory = null;

            // This call is required by the Windows.Forms Designer.
            InitializeComponent();

            // The buttons exist only after InitializeComponent, so their images are assigned here.
            this.btn1_TextBoxSearchOne.Image = IconAsImage.PositionFinder;
            this.btn1_TextBoxSearchTwo.Image = IconAsImage.PositionFinder;
            this.btn1_TextBoxSearchThree.Image = IconAsImage.PositionFinder;
            this.btn1_TextBoxSearchFour.Image = IconAsImage.PositionFinder;
        }

        #endregion

        #region controls

        #region combobox and corresponding textbox events

        /// <summary>
        /// Hides the sequential panel with SeqReset(-1) and the flat panel before deciding the
        /// mode, so switching entries leaves no controls from the previous entry visible. A
        /// sequential entry starts step 1, a flat entry shows the panel and rebuilds its
        /// auto-complete sources, and a plug-in entry shows the panel without them. The placeholder
        /// string at index 0 is not an entry, so both panels stay hidden.
        /// </summary>
        private void cbxSearch_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            this.SeqReset(-1);
            this.FlatOrPlugInReset(false, false);

            if (this.cbxSearch.SelectedItem != null &&
                this.cbxSearch.SelectedItem is Autodesk.Map.IM.Data.PositionFinderEntry)
            {
                currentPfe = cbxSearch.SelectedItem as Autodesk.Map.IM.Data.PositionFinderEntry;

                if (currentPfe != null)
                {
                    if (currentPfe.GuiType == Autodesk.Map.IM.Data.PositionFinderEntry.GUITypeEnum.Sequential)
                    {
                        this.SeqMakeSearch(1);
                    }
                    else if (currentPfe.GuiType == Autodesk.Map.IM.Data.PositionFinderEntry.GUITypeEnum.FlatSearch)
                    {
                        this.FlatOrPlugInReset(true, true);
                    }
                    else if (currentPfe.GuiType == Autodesk.Map.IM.Data.PositionFinderEntry.GUITypeEnum.PlugIn)
                    {
                        this.FlatOrPlugInReset(true, false);
                    }
                }
            }
        }

        /// <summary>
        /// Choosing an item in step 1 starts step 2; SeqMakeSearch first checks that the chosen
        /// item has a non-empty key, so picking a placeholder stops the cascade.
        /// </summary>
        private void cbx1_ResultOne_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            this.SeqMakeSearch(2);
        }

        private void cbx1_ResultTwo_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            this.SeqMakeSearch(3);
        }

        private void cbx1_ResultThree_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            this.SeqMakeSearch(4);
        }

        /// <summary>
        /// Step 4 is the last step, so its choice only locates the geometry for step 4 and starts
        /// nothing further. IMException carries the SQL text that is shown in the message.
        /// </summary>
        private void cbx1_ResultFour_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            try
            {
                this.SetGeometry(4, this.CurrentSequentialParameters);
            }
            catch (IMException exception)
            {
                MessageBox.Show(this, string.Format(Resources.InvalidSQLStatement, exception.CommandText, exception.Message), Resources.sError, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
        }

        /// <summary>
        /// Runs the step's query with the typed text; Enter in the matching text box calls the same
        /// handler.
        /// </summary>
        private void btn1_TextBoxSearchOne_Click(object sender, System.EventArgs e)
        {
            this.SeqMakeTextBoxSearch(1);
        }

        private void btn1_TextBoxSearchTwo_Click(object sender, System.EventArgs e)
        {
            this.SeqMakeTextBoxSearch(2);
        }

        private void btn1_TextBoxSearchThree_Click(object sender, System.EventArgs e)
        {
            this.SeqMakeTextBoxSearch(3);
        }

        private void btn1_TextBoxSearchFour_Click(object sender, System.EventArgs e)
        {
            this.SeqMakeTextBoxSearch(4);
        }

        /// <summary>
        /// Dispatches on the current entry's mode: flat searches are validated against the table
        /// first, plug-in searches run directly, and a sequential entry does nothing here.
        /// </summary>
        private void btn2_Search_Click(object sender, System.EventArgs e)
        {
            if(this.currentPfe.GuiType == Autodesk.Map.IM.Data.PositionFinderEntry.GUITypeEnum.FlatSearch)
            {
                if (this.CheckValidForFlatSearch())
                {
                    this.FlatMakeSearch();
                }
            }
            else if (this.currentPfe.GuiType == Autodesk.Map.IM.Data.PositionFinderEntry.GUITypeEnum.PlugIn)
            {
                this.PlugMakeSearch();
            }
        }

        /// <summary>
        /// Empties the five inputs but keeps the panel shown, and passes false so the existing
        /// auto-complete sources are kept.
        /// </summary>
        private void btn2_Clear_Click(object sender, System.EventArgs e)
        {
            this.FlatOrPlugInReset(true, false);
        }

        #endregion

        #region textboxes events

        /// <summary>
        /// Enter in a sequential text box acts like its search button; these boxes use KeyUp while
        /// the flat inputs use KeyDown. The handler is called even while the button is hidden in
        /// auto-complete mode.
        /// </summary>
        private void tbx1_ResultOne_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
                this.btn1_TextBoxSearchOne_Click(this, System.EventArgs.Empty);
        }

        private void tbx1_ResultTwo_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
                this.btn1_TextBoxSearchTwo_Click(this, System.EventArgs.Empty);
        }

        private void tbx1_ResultThree_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
                this.btn1_TextBoxSearchThree_Click(this, System.EventArgs.Empty);
        }

        private void tbx1_ResultFour_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
                this.btn1_TextBoxSearchFour_Click(this, System.EventArgs.Empty);
        }

        /// <summary>
        /// Enter in any flat or plug-in input runs the search for the whole panel, not only for
        /// that field.
        /// </summary>
        private void tbx2_InputOne_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
                this.btn2_Search_Click(this, System.EventArgs.Empty);
        }

        private void tbx2_InputTwo_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
                this.btn2_Search_Click(this, System.EventArgs.Empty);
        }

        private void tbx2_InputThree_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
                this.btn2_Search_Click(this, System.EventArgs.Empty);
        }

        private void tbx2_InputFour_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
                this.btn2_Search_Click(this, System.EventArgs.Empty);
        }

        private void tbx2_InputFive_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
        {
            if (e.KeyCode == Keys.Enter)
                this.btn2_Search_Click(this, System.EventArgs.Empty);
        }

        #endregion

        #region private methods

        /// <summary>
        /// Runs the entry's flat query with the five inputs. No result shows a warning with the
        /// entry's first not-found message or the default text; one result is used directly;
        /// several open ResultForm, and cancelling it leaves result null so nothing changes. The
        /// chosen result's values are copied into the inputs and its Key is passed to SetGeometry,
        /// which picks the lookup by the key's runtime type.
        /// </summary>
        private void FlatMakeSearch()
        {
            try
            {
                if (this.currentPfe != null)
                {
                    // The wait cursor is reset before any message box so it is not shown during a
                    // dialog; the finally block resets it again when an exception ends the search
                    // early.
                    this.Cursor = Cursors.WaitCursor;

                    System.Collections.ArrayList results = this.currentPfe.ExecuteFlatSearch(this.CurrentFlatParameters);
                    this.Cursor = Cursors.Default;

                    string noDataFoundMessage = Resources.sNoDataFound;
                    // A configured first not-found message replaces the default text.
                    if (!string.IsNullOrEmpty(this.currentPfe.NotFoundMsg1))
                        noDataFoundMessage = this.currentPfe.NotFoundMsg1;

                    if (results.Count == 0)
                    {
                        MessageBox.Show(this, noDataFoundMessage, Resources.sWarning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    else
                    {
                        Autodesk.Map.IM.Data.PositionFinderEntry.PFFlatResult result = null;
                        if (results.Count == 1)
                        {
                            result = results[0] as Autodesk.Map.IM.Data.PositionFinderEntry.PFFlatResult;
                        }
                        else
                        {
                            ResultForm rf = new ResultForm(this.currentPfe, results);
                            if (rf.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                            {
                                result = rf.SelectedFlatEntry;
                            }
                        }

                        if (result != null)
                        {
                            // Values is read at indexes 0 to 4, one per input box in order.
                            this.tbx2_InputOne.Text = result.Values[0];
                            this.tbx2_InputTwo.Text = result.Values[1];
                            this.tbx2_InputThree.Text = result.Values[2];
                            this.tbx2_InputFour.Text = result.Values[3];
                            this.tbx2_InputFive.Text = result.Values[4];

                            // CurrentFlatParameters is read after the boxes were overwritten, so
                            // the geometry query sees the chosen result's values rather than the
                            // typed wildcard pattern.
                            this.SetGeometry(result.Key, this.CurrentFlatParameters);
                        }
                    }
                }
            }
            catch (IMException exception)
            {
                // Only IMException is reported here; the message shows the failing command text
                // and the error text.
                MessageBox.Show(this, string.Format(Resources.InvalidSQLStatement, exception.CommandText, exception.Message),
                    Resources.sError, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Checks the entry's configuration in order: key column set, geometry column set, first
        /// input column not blank. Each failure shows a warning and returns false, so later checks
        /// are skipped. The table checks run only when TableName has no comma and, after trimming,
        /// no space, for example "PARCELS" is checked but "PARCELS p" or "A, B" are not.
        /// </summary>
        private bool CheckValidForFlatSearch()
        {
            if (string.IsNullOrEmpty(this.currentPfe.PrimaryKeyColumn))
            {
                MessageBox.Show(Resources.sKeyAttributeEmpty, Resources.sWarning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            if (string.IsNullOrEmpty(this.currentPfe.GeometryColumn))
            {
                MessageBox.Show(Resources.sGeomAttributeEmpty, Resources.sWarning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            if (this.currentPfe.InputColumn1 == null || this.currentPfe.InputColumn1.Trim().Length == 0)
            {
                MessageBox.Show(Resources.sMinAttributeSet, Resources.sWarning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                return false;
            }

            if (this.currentPfe.TableName.IndexOf(",") == -1)
            {
                string tableName = this.currentPfe.TableName.Trim();
                if (tableName.Split(' ').Length == 1)
                {
                    // The table is looked up by the untrimmed TableName; a missing table ends the
                    // check with a warning.
                    DBTable tab = new DBTable(this.connection, this.currentPfe.TableName);
                    if (!tab.Exists())
                    {
                        MessageBox.Show(string.Format(Resources.sTableNotFound, this.currentPfe.TableName), Resources.sWarning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                        return false;
                    }
                    else
                    {
                        Attributes attrs = tab.Attributes;
                        // A key column containing a dot, such as "t.ID", is not compared;
                        // otherwise it must equal the name of the table's primary key attribute,
                        // and a table without a primary key fails.
                        if (this.currentPfe.PrimaryKeyColumn.IndexOf(".") == -1)
                        {
                            if (!(attrs.PrimaryKey != null && string.Compare(attrs.PrimaryKey.Name, this.currentPfe.PrimaryKeyColumn) == 0))
                            {
                                MessageBox.Show(Resources.sInvalidKeyAttribute, Resources.sWarning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return false;
                            }
                        }

                        // An unqualified geometry column must exist on the table and have the
                        // Geometry data type.
                        if (this.currentPfe.GeometryColumn.IndexOf(".") == -1)
                        {
                            if (!(this.currentPfe.GeometryColumn != null && attrs[this.currentPfe.GeometryColumn] != null &&
                                attrs[this.currentPfe.GeometryColumn].Type == Autodesk.Map.IM.Data.DataType.Geometry))
                            {
                                MessageBox.Show(Resources.sInvalidGeomAttribute, Resources.sWarning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                                return false;
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Starts sequential step searchNumber. For steps 2 to 4 it first asks SeqContinueSearch
        /// whether the previous step holds a real selection and returns if not. It then picks the
        /// step's input type: ComboBox loads a list, TextBox shows a text box with its search
        /// button, and Autocomplete shows a text box fed by SQL without the button.
        /// </summary>
        private void SeqMakeSearch(int searchNumber)
        {
            // The ComboBox default applies to any number outside 1 to 4. SeqMakeTextBoxSearch
            // calls this with 5 after step 4, and SeqMakeComboBoxSearch(5) then finds no combo, so
            // nothing is loaded or shown.
            Autodesk.Map.IM.Data.PositionFinderEntry.InputType type = Autodesk.Map.IM.Data.PositionFinderEntry.InputType.ComboBox;
            switch (searchNumber)
            {
                case 1:
                    type = currentPfe.InputType1;
                    break;
                case 2:
                    type = currentPfe.InputType2;
                    if (!this.SeqContinueSearch(this.currentPfe.InputType1, this.cbx1_ResultOne, this.tbx1_ResultOne)) return;
                    break;
                case 3:
                    type = currentPfe.InputType3;
                    if (!this.SeqContinueSearch(this.currentPfe.InputType2, this.cbx1_ResultTwo, this.tbx1_ResultTwo)) return;
                    break;
                case 4:
                    type = currentPfe.InputType4;
                    if (!this.SeqContinueSearch(this.currentPfe.InputType3, this.cbx1_ResultThree, this.tbx1_ResultThree)) return;
                    break;
            }

            if (type == PositionFinderEntry.InputType.ComboBox)
            {
                // combobox and corresponding textbox are only visible if nessesary
                this.SeqMakeComboBoxSearch(searchNumber);
            }
            else if (type == PositionFinderEntry.InputType.TextBox)
            {
                this.SeqPreTextBoxSearch(searchNumber, false);
            }
            else if (type == PositionFinderEntry.InputType.Autocomplete)
            {
                this.SeqPreTextBoxSearch(searchNumber, true);
            }
        }

        /// <summary>
        /// Clears this step and every later step, shows the step's title and fills its combo from
        /// the entry's sequential query. The list is loaded only when the entry defines at least
        /// searchNumber steps; otherwise the title appears without a combo. The geometry for the
        /// previous step is then located.
        /// </summary>
        private void SeqMakeComboBoxSearch(int searchNumber)
        {
            this.Cursor = Cursors.WaitCursor;

            // first reset all comboboxes and textboxes includes and after searchNumber
            this.SeqReset(searchNumber);

            ACComboBox cbx = null;

            // get titles and controls
            switch (searchNumber)
            {
                case 1:
                    this.lblTitleOne.Text = currentPfe.StatementTitle1;
                    this.lblTitleOne.Visible = true;
                    cbx = this.cbx1_ResultOne;
                    break;
                case 2:
                    this.lblTitleTwo.Text = currentPfe.StatementTitle2;
                    this.lblTitleTwo.Visible = true;
                    cbx = this.cbx1_ResultTwo;
                    break;
                case 3:
                    this.lblTitleThree.Text = currentPfe.StatementTitle3;
                    this.lblTitleThree.Visible = true;
                    cbx = this.cbx1_ResultThree;
                    break;
                case 4:
                    this.lblTitleFour.Text = currentPfe.StatementTitle4;
                    this.lblTitleFour.Visible = true;
                    cbx = this.cbx1_ResultFour;
                    break;
            }

            try
            {
                if (this.currentPfe != null && cbx != null)
                {
                    if (this.currentPfe.NumberOfSequentialSearches >= searchNumber)
                    {
                        System.Collections.ArrayList results =
                            this.currentPfe.ExecuteSequentialSearch(searchNumber, this.CurrentSequentialParameters);

                        // Zero results give one placeholder with an empty key, which is selected.
                        // Otherwise a "choose" placeholder with an empty key precedes the results,
                        // and exactly one result (two items) is selected at once. Setting
                        // SelectedIndex raises SelectedIndexChanged, so a single result advances
                        // the cascade to the next step before EndUpdate runs.
                        cbx.BeginUpdate();
                        cbx.Items.Clear();

                        if (results.Count == 0)
                        {
                            cbx.Items.Add(new Autodesk.Map.IM.Data.PositionFinderEntry.PFSeqResult(String.Empty, Resources.sNoData));
                            cbx.SelectedIndex = 0;
                        }
                        else
                        {
                            cbx.Items.Add(new Autodesk.Map.IM.Data.PositionFinderEntry.PFSeqResult(String.Empty, Resources.sChoose));

                            foreach (Autodesk.Map.IM.Data.PositionFinderEntry.PFSeqResult r in results)
                            {
                                cbx.Items.Add(r);
                            }

                            if (cbx.Items.Count == 2)
                                cbx.SelectedIndex = 1;
                            else
                                cbx.SelectedIndex = 0;
                        }

                        cbx.EndUpdate();
                        cbx.Visible = true;
                    }

                    // Locates the geometry for the previous step's selection; for step 1 the key
                    // is 0, which SetGeometry's 1 to 4 range check ignores, but the history is
                    // still recorded.
                    this.SetGeometry(searchNumber - 1, this.CurrentSequentialParameters);
                }
            }
            catch (IMException exception)
            {
                MessageBox.Show(this, string.Format(Resources.InvalidSQLStatement, exception.CommandText, exception.Message),
                    Resources.sError, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Runs one text-box step. An empty box becomes "%" to match everything and "*" becomes
        /// "%", so "Ma*" is sent as "Ma%". The pattern goes into slot searchNumber - 1 of the
        /// parameter array. Results are handled as in the flat search: none shows a message, one is
        /// used directly, and several open ResultForm. A chosen result is shown and kept in Tag,
        /// its geometry is located, and the next step starts.
        /// </summary>
        private void SeqMakeTextBoxSearch(int searchNumber)
        {
            this.Cursor = Cursors.WaitCursor;

            // Each step has its own not-found message, and the default text replaces one that is
            // null or empty.
            string noDataFoundMessage = "";
            System.Windows.Forms.TextBox tbx = null;
            // get textboxes and sets the noDataFoundMessage
            switch (searchNumber)
            {
                case 1:
                    tbx = this.tbx1_ResultOne;
                    noDataFoundMessage = this.currentPfe.NotFoundMsg1;
                    break;
                case 2:
                    tbx = this.tbx1_ResultTwo;
                    noDataFoundMessage = this.currentPfe.NotFoundMsg2;
                    break;
                case 3:
                    tbx = this.tbx1_ResultThree;
                    noDataFoundMessage = this.currentPfe.NotFoundMsg3;
                    break;
                case 4:
                    tbx = this.tbx1_ResultFour;
                    noDataFoundMessage = this.currentPfe.NotFoundMsg4;
                    break;
            }

            if (string.IsNullOrEmpty(noDataFoundMessage)) noDataFoundMessage = Resources.sNoDataFound;

            try
            {
                if (tbx != null)
                {
                    string parameter = tbx.Text;
                    if (parameter.Length == 0)
                        parameter = "%";
                    else
                        parameter = parameter.Replace("*", "%");

                    // The getter builds a new array on each call, so writing the typed pattern
                    // into it changes no control state.
                    string[] parameters = this.CurrentSequentialParameters;
                    parameters[searchNumber - 1] = parameter;

                    System.Collections.ArrayList results = this.currentPfe.ExecuteSequentialSearch(searchNumber, parameters);
                    this.Cursor = Cursors.Default;

                    if (results.Count == 0)
                    {
                        MessageBox.Show(this, noDataFoundMessage, Resources.sInformation, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    else
                    {
                        Autodesk.Map.IM.Data.PositionFinderEntry.PFSeqResult result = null;
                        if (results.Count == 1)
                        {
                            result = results[0] as Autodesk.Map.IM.Data.PositionFinderEntry.PFSeqResult;
                        }
                        else
                        {
                            ResultForm rf = new ResultForm(this.currentPfe, results);
                            if (rf.ShowDialog(this) == System.Windows.Forms.DialogResult.OK)
                            {
                                result = rf.SelectedSeqEntry;
                            }
                        }

                        if (result != null)
                        {
                            tbx.Text = result.Value;
                            // Tag is where CurrentSequentialParameters and SeqContinueSearch read
                            // the key of a text or auto-complete step, so it must be set before
                            // SetGeometry and the next step read it.
                            tbx.Tag = result;
                            
                            // The parameters are read again here, now holding the chosen key from
                            // Tag instead of the typed pattern.
                            this.SetGeometry(searchNumber, this.CurrentSequentialParameters);

                            this.SeqMakeSearch(searchNumber + 1);
                        }
                    }
                }
            }
            catch (IMException exception)
            {
                MessageBox.Show(this,
                    string.Format(Resources.InvalidSQLStatement, exception.CommandText, exception.Message),
                    Resources.sError, MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            finally
            {
                this.Cursor = Cursors.Default;
            }
        }

        /// <summary>
        /// Shows the text box for a text or auto-complete step after clearing this step and the
        /// later ones. In auto-complete mode the box gets the connection and the step's SQL, built
        /// from the earlier steps' keys, so its suggestions depend on those choices, and the search
        /// button is hidden.
        /// </summary>
        private void SeqPreTextBoxSearch(int searchNumber, bool autoComplete)
        {
            // first reset all comboboxes and textboxes includes and after searchNumber
            this.SeqReset(searchNumber);

            // set size
            ACTextBoxSetWidth(autoComplete);
            // The width must be computed before it is applied; ACTextBoxSetWidth reads the current
            // width and mode.
            ACTextBoxWidthReset();

            switch (searchNumber)
            {
                case 1:
                    this.lblTitleOne.Text = currentPfe.StatementTitle1;
                    this.lblTitleOne.Visible = true;
                    if (autoComplete)
                    {
                        this.tbx1_ResultOne.Connection = this.Connection;
                        this.tbx1_ResultOne.SqlStatement = this.currentPfe.GetSequentialStatement(searchNumber, this.CurrentSequentialParameters);
                    }
                    this.tbx1_ResultOne.Visible = true;
                    this.tbx1_ResultOne.Focus();
                    this.btn1_TextBoxSearchOne.Visible = !autoComplete;
                    break;
                case 2:
                    this.lblTitleTwo.Text = currentPfe.StatementTitle2;
                    this.lblTitleTwo.Visible = true;
                    if (autoComplete)
                    {
                        this.tbx1_ResultTwo.Connection = this.Connection;
                        this.tbx1_ResultTwo.SqlStatement = this.currentPfe.GetSequentialStatement(searchNumber, this.CurrentSequentialParameters);
                    }
                    this.tbx1_ResultTwo.Visible = true;
                    this.tbx1_ResultTwo.Focus();
                    this.btn1_TextBoxSearchTwo.Visible = !autoComplete;
                    break;
                case 3:
                    this.lblTitleThree.Text = currentPfe.StatementTitle3;
                    this.lblTitleThree.Visible = true;
                    if (autoComplete)
                    {
                        this.tbx1_ResultThree.Connection = this.Connection;
                        this.tbx1_ResultThree.SqlStatement = this.currentPfe.GetSequentialStatement(searchNumber, this.CurrentSequentialParameters);
                    }
                    this.tbx1_ResultThree.Visible = true;
                    this.tbx1_ResultThree.Focus();
                    this.btn1_TextBoxSearchThree.Visible = !autoComplete;
                    break;
                case 4:
                    this.lblTitleFour.Text = currentPfe.StatementTitle4;
                    this.lblTitleFour.Visible = true;
                    if (autoComplete)
                    {
                        this.tbx1_ResultFour.Connection = this.Connection;
                        this.tbx1_ResultFour.SqlStatement = this.currentPfe.GetSequentialStatement(searchNumber, this.CurrentSequentialParameters);
                    }
                    this.tbx1_ResultFour.Visible = true;
                    this.tbx1_ResultFour.Focus();
                    this.btn1_TextBoxSearchFour.Visible = !autoComplete;
                    break;
            }
        }

        /// <summary>
        /// tbx and cbx are the previous step's controls. Text and auto-complete steps keep their
        /// result in Tag, combo steps in the selected item, and any other input type leaves result
        /// null so the cascade stops.
        /// </summary>
        private bool SeqContinueSearch(Autodesk.Map.IM.Data.PositionFinderEntry.InputType prevInputType,
            ACComboBox cbx, TextBox tbx)
        {
            Autodesk.Map.IM.Data.PositionFinderEntry.PFSeqResult result = null;
            if (prevInputType == PositionFinderEntry.InputType.TextBox || prevInputType == PositionFinderEntry.InputType.Autocomplete)
            {
                result = tbx.Tag as Autodesk.Map.IM.Data.PositionFinderEntry.PFSeqResult;
            }
            else if (prevInputType == PositionFinderEntry.InputType.ComboBox)
            {
                result = cbx.SelectedItem as Autodesk.Map.IM.Data.PositionFinderEntry.PFSeqResult;
            }

            // An empty key comes from a placeholder item, and a null result means nothing selected
            // or an unset Tag, so the cascade ends here.
            if (result == null || result.Key.Length == 0)
            {
                // Result not found -> stop searching!
                return false;
            }

            return true;
        }

        /// <summary>
        /// Runs only when an entry is chosen and WorkingDirectory is set; otherwise it returns
        /// silently. A PlugInHandler built from the directory and the entry receives the five flat
        /// inputs, with "*" turned into "%". ArgumentException and IndustryModelException messages
        /// replace the not-found text, and a null geometry shows that text as a warning.
        /// </summary>
        private void PlugMakeSearch()
        {
            if (this.currentPfe != null && this.WorkingDirectory != null)
            {
                try
                {
                    string noDataMessage = Resources.sNoDataFound;
                    if (!string.IsNullOrEmpty(this.currentPfe.NotFoundMsg1))
                        noDataMessage = this.currentPfe.NotFoundMsg1;
                    this.Cursor = System.Windows.Forms.Cursors.WaitCursor;
                    PlugInHandler h = new PlugInHandler(this.WorkingDirectory, this.currentPfe);
                    Geometry geom = null;
                    try
                    {
                        geom = h.GetGeometry(this.CurrentFlatParameters);
                    }
                    catch (ArgumentException exception)
                    {
                        noDataMessage = exception.Message;
                    }
                    catch (IndustryModelException exception)
                    {
                        noDataMessage = exception.Message;
                    }

                    this.Cursor = System.Windows.Forms.Cursors.Default;

                    if (geom == null)
                    {
                        MessageBox.Show(this, noDataMessage, Resources.sWarning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    else
                    {
                        // The geometry itself is the key, so SetGeometry uses it as is and the
                        // null parameters are never read.
                        this.SetGeometry(geom, null);
                    }
                }
                finally
                {
                    this.Cursor = System.Windows.Forms.Cursors.Default;
                }
            }
        }

        /// <summary>
        /// Chooses the lookup by the key's runtime type: an int from 1 to 4 gets that sequential
        /// step's geometry, a string is a flat primary key, and a Geometry is used as is. Other
        /// types or out-of-range ints leave SelectedGeometry unchanged, but the history is still
        /// written. With no entry chosen the geometry is cleared to null. Nothing happens while
        /// history is being replayed.
        /// </summary>
        private void SetGeometry(object key, string[] parameters)
        {
            if (!this.doNotOverwriteViewportSettings)
            {
                // Cursor.Current sets the application's current cursor rather than this control's
                // Cursor property used elsewhere.
                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.WaitCursor;

                try
                {
                    if (this.currentPfe != null)
                    {
                        if (key is int)
                        {
                            int searchNumber = (int)key;
                            if (searchNumber >= 1 && searchNumber <= 4)
                                this.SelectedGeometry = this.currentPfe.GetSequentialGeometry(searchNumber, parameters);
                        }
                        else if (key is string)
                        {
                            // execute FlatSearch
                            string primaryKey = key.ToString();
                            this.SelectedGeometry = this.currentPfe.GetFlatGeometry(primaryKey, parameters);
                        }
                        else if (key is Autodesk.Map.IM.Graphic.Geometry)
                        {
                            this.SelectedGeometry = key as Autodesk.Map.IM.Graphic.Geometry;
                        }

                        this.SetPostionFinderHistory();
                    }
                    else
                    {
                        this.SelectedGeometry = null;
                    }
                }
                catch (IndustryModelException exception)
                {
                    // Only IndustryModelException is shown here; other exceptions reach the
                    // caller.
                    MessageBox.Show(exception.Message, Resources.sError, MessageBoxButtons.OK, MessageBoxIcon.Error);
                }

                System.Windows.Forms.Cursor.Current = System.Windows.Forms.Cursors.Default;
            }
        }

        #endregion

        #endregion

        #region visible controls

        /// <summary>
        /// Index 0 is a plain string, not an entry, so selecting it leaves no search mode active.
        /// Setting SelectedIndex raises SelectedIndexChanged, which hides both panels.
        /// </summary>
        private void FillSearch()
        {
            this.cbxSearch.Items.Add(Resources.sChoose);
            foreach (Autodesk.Map.IM.Data.PositionFinderEntry pfe in this.Connection.PositionFinder)
            {
                this.cbxSearch.Items.Add(pfe);
            }

            this.cbxSearch.SelectedIndex = 0;
        }

        /// <summary>
        /// A negative number hides the sequential panel; otherwise the panel is shown. Every step
        /// from searchNumber through 4 is cleared and hidden. For example, SeqReset(3) clears steps
        /// 3 and 4 and keeps steps 1 and 2, numbers of 1 or less clear all four, and 5 clears none.
        /// </summary>
        private void SeqReset(int searchNumber)
        {
            if (searchNumber < 0)
                this.pnl1_SeqSearch.Visible = false;
            else
                this.pnl1_SeqSearch.Visible = true;

            if (searchNumber <= 1)
            {
                this.cbx1_ResultOne.Items.Clear();
                this.tbx1_ResultOne.Text = "";
                // Clearing Tag makes SeqContinueSearch and CurrentSequentialParameters treat the
                // step as having no selection.
                this.tbx1_ResultOne.Tag = null;

                this.tbx1_ResultOne.ResetACTextBox();
                this.lblTitleOne.Visible = this.cbx1_ResultOne.Visible = this.tbx1_ResultOne.Visible = this.btn1_TextBoxSearchOne.Visible = false;
            }
            if (searchNumber <= 2)
            {
                this.cbx1_ResultTwo.Items.Clear();
                this.tbx1_ResultTwo.Text = "";
                this.tbx1_ResultTwo.Tag = null;

                this.tbx1_ResultTwo.ResetACTextBox();
                this.lblTitleTwo.Visible = this.cbx1_ResultTwo.Visible = this.tbx1_ResultTwo.Visible = this.btn1_TextBoxSearchTwo.Visible = false;
            }
            if (searchNumber <= 3)
            {
                this.cbx1_ResultThree.Items.Clear();
                this.tbx1_ResultThree.Text = "";
                this.tbx1_ResultThree.Tag = null;

                this.tbx1_ResultThree.ResetACTextBox();
                this.lblTitleThree.Visible = this.cbx1_ResultThree.Visible = this.tbx1_ResultThree.Visible = this.btn1_TextBoxSearchThree.Visible = false;
            }
            if (searchNumber <= 4)
            {
                this.cbx1_ResultFour.Items.Clear();
                this.tbx1_ResultFour.Text = "";
                this.tbx1_ResultFour.Tag = null;

                this.tbx1_ResultFour.ResetACTextBox();
                this.lblTitleFour.Visible = this.cbx1_ResultFour.Visible = this.tbx1_ResultFour.Visible = this.btn1_TextBoxSearchFour.Visible = false;
            }
        }

        /// <summary>
        /// show toggles the flat panel, the shared title labels and the search button; the five
        /// inputs are always emptied. For a flat entry a box is shown only when its input column is
        /// configured, and resetACControls rebuilds its auto-complete source. For a plug-in entry a
        /// box is shown when its title is not null. Then the titles are copied to the labels.
        /// </summary>
        private void FlatOrPlugInReset(bool show, bool resetACControls)
        {
            this.pnl2_FlatSearch.Visible = show;
            // These labels are also the sequential titles; the sequential methods show them again
            // step by step.
            this.lblTitleOne.Visible = this.lblTitleTwo.Visible = this.lblTitleThree.Visible = this.lblTitleFour.Visible = this.lblTitleFive.Visible = this.btn2_Search.Visible = show;
            this.tbx2_InputOne.Text = this.tbx2_InputTwo.Text = this.tbx2_InputThree.Text = this.tbx2_InputFour.Text = this.tbx2_InputFive.Text = "";

            if (this.currentPfe != null)
            {
                if (show)
                {
                    if (currentPfe.GuiType == Autodesk.Map.IM.Data.PositionFinderEntry.GUITypeEnum.FlatSearch)
                    {
                        this.FlatSearchACSettings(this.tbx2_InputOne, this.currentPfe.InputColumn1, resetACControls);
                        this.FlatSearchACSettings(this.tbx2_InputTwo, this.currentPfe.InputColumn2, resetACControls);
                        this.FlatSearchACSettings(this.tbx2_InputThree, this.currentPfe.InputColumn3, resetACControls);
                        this.FlatSearchACSettings(this.tbx2_InputFour, this.currentPfe.InputColumn4, resetACControls);
                        this.FlatSearchACSettings(this.tbx2_InputFive, this.currentPfe.InputColumn5, resetACControls);
                    }
                    else if (currentPfe.GuiType == Autodesk.Map.IM.Data.PositionFinderEntry.GUITypeEnum.PlugIn)
                    {
                        // only visible if statementtitle is set
                        this.tbx2_InputOne.Visible = (this.currentPfe.StatementTitle1 != null);
                        this.tbx2_InputTwo.Visible = (this.currentPfe.StatementTitle2 != null);
                        this.tbx2_InputThree.Visible = (this.currentPfe.StatementTitle3 != null);
                        this.tbx2_InputFour.Visible = (this.currentPfe.StatementTitle4 != null);
                        this.tbx2_InputFive.Visible = (this.currentPfe.StatementTitle5 != null);
                    }

                    this.lblTitleOne.Text = this.currentPfe.StatementTitle1;
                    this.lblTitleTwo.Text = this.currentPfe.StatementTitle2;
                    this.lblTitleThree.Text = this.currentPfe.StatementTitle3;
                    this.lblTitleFour.Text = this.currentPfe.StatementTitle4;
                    this.lblTitleFive.Text = this.currentPfe.StatementTitle5;
                }
            }
        }

        /// <summary>
        /// A null input column hides the box. Otherwise the box is shown, and when resetACControls
        /// is true its auto-complete state is reset and pointed at the distinct values of that
        /// column in the entry's table.
        /// </summary>
        private void FlatSearchACSettings(ACTextBox textBox, string inputColumn, bool resetACControls)
        {
            if (inputColumn != null)
            {
                textBox.Visible = true;
                if (resetACControls)
                {
                    textBox.ResetACTextBox();
                    string sql = string.Format(System.Globalization.CultureInfo.CurrentCulture, FlatsearchAutocompleteSql, inputColumn, this.currentPfe.TableName);
                    textBox.Connection = this.Connection;
                    textBox.SqlStatement = sql;
                }
            }
            else
            {
                textBox.Visible = false;
            }
        }

        /// <summary>
        /// The designed text box leaves room for the search button. Auto-complete hides the button,
        /// so the box widens by the button's width, and switching back narrows it again. For
        /// example, a 150-wide box with a 25-wide button becomes 175 on the switch to auto-complete
        /// and 150 on the switch back. Repeating the same mode keeps the width, and the first text
        /// mode keeps the designed width because the flag starts false.
        /// </summary>
        private void ACTextBoxSetWidth(bool autoComplete)
        {
            if (autoComplete)
            {
                if (this.lastModeIsAutoComplete == autoComplete)
                {
                    // Step 1's box is the reference for the width.
                    this.currentTextBoxWidth = this.tbx1_ResultOne.Width;
                }
                else
                {
                    this.currentTextBoxWidth = this.tbx1_ResultOne.Width + this.btn1_TextBoxSearchOne.Width;
                }
            }
            else
            {
                if (this.lastModeIsAutoComplete)
                {
                    this.currentTextBoxWidth = this.tbx1_ResultOne.Width - this.btn1_TextBoxSearchOne.Width;
                }
                else
                {
                    this.currentTextBoxWidth = this.tbx1_ResultOne.Width;
                }
            }

            // Must be recorded after the width is computed, or the next mode switch would be
            // judged against the wrong mode.
            this.lastModeIsAutoComplete = autoComplete;
        }

        /// <summary>
        /// All four steps share the width computed from step 1's box.
        /// </summary>
        private void ACTextBoxWidthReset()
        {
            this.tbx1_ResultOne.Width = this.currentTextBoxWidth;
            this.tbx1_ResultTwo.Width = this.currentTextBoxWidth;
            this.tbx1_ResultThree.Width = this.currentTextBoxWidth;
            this.tbx1_ResultFour.Width = this.currentTextBoxWidth;
        }

        #endregion

        #region public methods

        /// <summary>
        /// Selecting the placeholder resets the panels through SelectedIndexChanged, and the
        /// following write sees no entry, so the viewport gets id 0 and empty keys. If index 0 is
        /// already selected, no event is raised but the history is still cleared.
        /// </summary>
        public void ClearPositionFinderHistory()
        {
            this.cbxSearch.SelectedIndex = 0;
            this.SetPostionFinderHistory();
        }

        /// <summary>
        /// Replays stored history only when the viewport has a positive entry id. Selecting the
        /// entry raises SelectedIndexChanged, which loads step 1; each stored key then selects an
        /// item whose change event loads the next combo. The order matters, because each combo is
        /// filled only after the previous selection. Only combo steps can be restored, and with the
        /// flag set no geometry is located or written during the replay.
        /// </summary>
        private void LoadPostionFinderHistory()
        {
            if (this.SelectedViewport != null && this.SelectedViewport.PositionFinderId != null && this.SelectedViewport.PositionFinderId > 0)
            {
                // Set before any selection so that SetGeometry and SetPostionFinderHistory skip
                // their work while the combos change.
                this.doNotOverwriteViewportSettings = true;

                this.SelectPFItem(this.cbxSearch, this.SelectedViewport.PositionFinderId.ToString());
                this.SelectPFItem(this.cbx1_ResultOne, this.SelectedViewport.PositionFinderKey1);
                this.SelectPFItem(this.cbx1_ResultTwo, this.SelectedViewport.PositionFinderKey2);
                this.SelectPFItem(this.cbx1_ResultThree, this.SelectedViewport.PositionFinderKey3);
                this.SelectPFItem(this.cbx1_ResultFour, this.SelectedViewport.PositionFinderKey4);

                this.doNotOverwriteViewportSettings = false;
            }
        }

        /// <summary>
        /// Writes the chosen entry's ID and each step combo's selected key to the viewport, and an
        /// empty string where nothing is selected. Placeholders carry an empty key, and text or
        /// auto-complete steps have empty combos, so both are stored as empty. When no entry is
        /// selected, the id becomes 0 and all keys become empty.
        /// </summary>
        private void SetPostionFinderHistory()
        {
            if (!this.doNotOverwriteViewportSettings && this.SelectedViewport != null)
            {
                if (cbxSearch.SelectedItem is PositionFinderEntry)
                {
                    this.SelectedViewport.PositionFinderId = (this.cbxSearch.SelectedItem as PositionFinderEntry).ID;

                    if (this.cbx1_ResultOne.SelectedItem != null)
                        this.SelectedViewport.PositionFinderKey1 = (this.cbx1_ResultOne.SelectedItem as PositionFinderEntry.PFSeqResult).Key;
                    else
                        this.SelectedViewport.PositionFinderKey1 = string.Empty;

                    if (this.cbx1_ResultTwo.SelectedItem != null)
                        this.SelectedViewport.PositionFinderKey2 = (this.cbx1_ResultTwo.SelectedItem as PositionFinderEntry.PFSeqResult).Key;
                    else
                        this.SelectedViewport.PositionFinderKey2 = string.Empty;

                    if (this.cbx1_ResultThree.SelectedItem != null)
                        this.SelectedViewport.PositionFinderKey3 = (this.cbx1_ResultThree.SelectedItem as PositionFinderEntry.PFSeqResult).Key;
                    else
                        this.SelectedViewport.PositionFinderKey3 = string.Empty;

                    if (this.cbx1_ResultFour.SelectedItem != null)
                        this.SelectedViewport.PositionFinderKey4 = (this.cbx1_ResultFour.SelectedItem as PositionFinderEntry.PFSeqResult).Key;
                    else
                        this.SelectedViewport.PositionFinderKey4 = string.Empty;
                }
                else
                {
                    this.SelectedViewport.PositionFinderId = 0;
                    this.SelectedViewport.PositionFinderKey1 = string.Empty;
                    this.SelectedViewport.PositionFinderKey2 = string.Empty;
                    this.SelectedViewport.PositionFinderKey3 = string.Empty;
                    this.SelectedViewport.PositionFinderKey4 = string.Empty;
                }
            }
        }

        /// <summary>
        /// Selects the first item whose PFSeqResult key, or PositionFinderEntry id, matches exactly
        /// (ordinal, case-sensitive). Items of any other type are skipped. When nothing matches, the
        /// selection is left as it was. Setting SelectedIndex raises SelectedIndexChanged, which drives the next cascading
        /// step.
        /// </summary>
        private void SelectPFItem(System.Windows.Forms.ComboBox cbx, string key)
        {
            for (int i = 0; i < cbx.Items.Count; i++)
            {
                // Each step combo has a placeholder with an empty key at index 0, so a stored
                // empty key matches it and the cascade stops there. cbxSearch's leading string
                // item is neither type and is skipped.
                if(cbx.Items[i] is Autodesk.Map.IM.Data.PositionFinderEntry.PFSeqResult)
                {
                    Autodesk.Map.IM.Data.PositionFinderEntry.PFSeqResult pfse = cbx.Items[i] as Autodesk.Map.IM.Data.PositionFinderEntry.PFSeqResult;
                    if (string.Compare(key, pfse.Key) == 0)
                    {
                        cbx.SelectedIndex = i;
                        break;
                    }
                }
                else if (cbx.Items[i] is PositionFinderEntry && string.Compare(key, ((PositionFinderEntry)cbx.Items[i]).ID.ToString()) == 0)
                {
                    cbx.SelectedIndex = i;
                    break;
                }
            }
        }

        #endregion

        #region properties

        /// <summary>
        /// Gets/Sets the Connection to the Database.
        /// </summary>
        public Autodesk.Map.IM.Data.TBConnection Connection
        {
            get { return this.connection; }
            // A non-null value fills cbxSearch and selects its placeholder; null only clears the
            // field.
            set
            {
                this.connection = value;
                if (this.connection != null)
                    this.FillSearch();
            }
        }

        /// <summary>
        /// Gets/Sets the Current WorkingDirectory.
        /// </summary>
        public string WorkingDirectory { get; set; }

        /// <summary>
        /// Gets/Sets the selected Viewport.
        /// </summary>
        public Autodesk.Map.IM.Data.Doc.Viewport SelectedViewport
        {
            get { return this.selectedViewport; }
            set
            {
                // Replay happens only when the viewport changes to a non-null value; assigning
                // null just stores it.
                if (this.selectedViewport != value)
                {
                    bool wasZero = (value == null);
                    this.selectedViewport = value;
                    if (!wasZero)
                    {
                        this.LoadPostionFinderHistory();
                    }
                }
            }
        }

        /// <summary>
        /// Gets/Sets the current geometry.
        /// </summary>
        public Autodesk.Map.IM.Graphic.Geometry SelectedGeometry
        {
            get { return this.selectedGeometry; }
            // GeometryCanged is raised on every assignment, including null or the same geometry.
            set
            {
                this.selectedGeometry = value;
                this.OnGeometryChanged(System.EventArgs.Empty);
            }
        }

        /// <summary>
        /// Builds a new five-slot array on each call from the current entry's steps, so an entry
        /// must be chosen. Slots 0 to 3 hold each step's key, read from the selected combo item for
        /// ComboBox steps or from Tag for the other types, and an empty string when there is none.
        /// Slot 4 is left null. For example, key "12" in step 1's combo and key "7" in step 2's Tag
        /// give {"12", "7", "", "", null}.
        /// </summary>
        public string[] CurrentSequentialParameters
        {
            get
            {
                string[] param = new string[5];
                
                if (this.currentPfe.InputType1 == PositionFinderEntry.InputType.ComboBox)
                {
                    if (this.cbx1_ResultOne.SelectedItem != null)
                        param[0] = (this.cbx1_ResultOne.SelectedItem as Autodesk.Map.IM.Data.PositionFinderEntry.PFSeqResult).Key;
                    else
                        param[0] = string.Empty;
                }
                else
                {
                    if (this.tbx1_ResultOne.Tag != null)
                    {
                        param[0] = (this.tbx1_ResultOne.Tag as Autodesk.Map.IM.Data.PositionFinderEntry.PFSeqResult).Key;
                    }
                    else
                    {
                        param[0] = string.Empty;
                    }
                }

                if (this.currentPfe.InputType2 == PositionFinderEntry.InputType.ComboBox)
                {
                    if (this.cbx1_ResultTwo.SelectedItem != null)
                        param[1] = (this.cbx1_ResultTwo.SelectedItem as Autodesk.Map.IM.Data.PositionFinderEntry.PFSeqResult).Key;
                    else
                        param[1] = string.Empty;
                }
                else
                {
                    if (this.tbx1_ResultTwo.Tag != null)
                    {
                        param[1] = (this.tbx1_ResultTwo.Tag as Autodesk.Map.IM.Data.PositionFinderEntry.PFSeqResult).Key;
                    }
                    else
                    {
                        param[1] = string.Empty;
                    }
                }

                if (this.currentPfe.InputType3 == PositionFinderEntry.InputType.ComboBox)
                {
                    if (this.cbx1_ResultThree.SelectedItem != null)
                        param[2] = (this.cbx1_ResultThree.SelectedItem as Autodesk.Map.IM.Data.PositionFinderEntry.PFSeqResult).Key;
                    else
                        param[2] = string.Empty;
                }
                else
                {
                    if (this.tbx1_ResultThree.Tag != null)
                    {
                        param[2] = (this.tbx1_ResultThree.Tag as Autodesk.Map.IM.Data.PositionFinderEntry.PFSeqResult).Key;
                    }
                    else
                    {
                        param[2] = string.Empty;
                    }
                }

                if (this.currentPfe.InputType4 == PositionFinderEntry.InputType.ComboBox)
                {
                    if (this.cbx1_ResultFour.SelectedItem != null)
                        param[3] = (this.cbx1_ResultFour.SelectedItem as Autodesk.Map.IM.Data.PositionFinderEntry.PFSeqResult).Key;
                    else
                        param[3] = string.Empty;
                }
                else
                {
                    if (this.tbx1_ResultFour.Tag != null)
                    {
                        param[3] = (this.tbx1_ResultFour.Tag as Autodesk.Map.IM.Data.PositionFinderEntry.PFSeqResult).Key;
                    }
                    else
                    {
                        param[3] = string.Empty;
                    }
                }

                return param;
            }
        }

        /// <summary>
        /// The five inputs in order with "*" turned into "%", so "Ma*" becomes "Ma%". Empty boxes
        /// stay empty, unlike the sequential text search, which sends "%". The plug-in search reads
        /// the same values.
        /// </summary>
        public string[] CurrentFlatParameters
        {
            get
            {
                string[] param = new string[5];
                param[0] = this.tbx2_InputOne.Text.Replace("*", "%");
                param[1] = this.tbx2_InputTwo.Text.Replace("*", "%");
                param[2] = this.tbx2_InputThree.Text.Replace("*", "%");
                param[3] = this.tbx2_InputFour.Text.Replace("*", "%");
                param[4] = this.tbx2_InputFive.Text.Replace("*", "%");

                return param;
            }
        }

        #endregion

        #region event GeometryCanged

        /// <summary>
        /// This event will be called if the user selects another search parameter to set the linework.
        /// </summary>
        public event EventHandler GeometryCanged;

        /// <summary>
        /// Safely triggers the GeometryCanged Event.
        /// </summary>
        /// <remarks>If you want to be shure the event will be called, please use this method. Inheriting Classes can
        /// also use this method and can be sure Event will be called properly.</remarks>
        /// <param name="e"></param>
        protected virtual void OnGeometryChanged(System.EventArgs e)
        {
            // Raised by the SelectedGeometry setter, and subscribers attach to the event under its
            // declared name GeometryCanged.
            if (this.GeometryCanged != null)
            {
                this.GeometryCanged(this, e);
            }
        }

        #endregion

        #region IDisposable Member

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // The image list belongs to components, so it is detached from the search button
                // before components is disposed.
                this.btn2_Search.ImageList = null;

                if (components != null)
                {
                    components.Dispose();
                }
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Component Designer generated code

        /// <summary>
        /// Layout and text come from the control's resources. Sequential text boxes are wired to
        /// KeyUp and flat inputs to KeyDown. The combos use DropDownList, so only listed items can
        /// be chosen, and the title labels are added to the control itself so both panels can share
        /// them.
        /// </summary>
        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(FeatureSearchControl));
            this.lblTitleOne = new System.Windows.Forms.Label();
            this.lblTitleTwo = new System.Windows.Forms.Label();
            this.lblTitleFour = new System.Windows.Forms.Label();
            this.lblTitleThree = new System.Windows.Forms.Label();
            this.btn1_TextBoxSearchOne = new System.Windows.Forms.Button();
            this.il16 = new System.Windows.Forms.ImageList(this.components);
            this.btn1_TextBoxSearchTwo = new System.Windows.Forms.Button();
            this.btn1_TextBoxSearchThree = new System.Windows.Forms.Button();
            this.btn1_TextBoxSearchFour = new System.Windows.Forms.Button();
            this.pnl1_SeqSearch = new System.Windows.Forms.Panel();
            this.tbx1_ResultOne = new ACTextBox(this.components);
            this.tbx1_ResultFour = new ACTextBox(this.components);
            this.tbx1_ResultThree = new ACTextBox(this.components);
            this.tbx1_ResultTwo = new ACTextBox(this.components);
            this.cbx1_ResultThree = new ACComboBox(this.components);
            this.cbx1_ResultFour = new ACComboBox(this.components);
            this.cbx1_ResultTwo = new ACComboBox(this.components);
            this.cbx1_ResultOne = new ACComboBox(this.components);
            this.lblTitleFive = new System.Windows.Forms.Label();
            this.pnl2_FlatSearch = new System.Windows.Forms.Panel();
            this.btn2_Clear = new System.Windows.Forms.Button();
            this.btn2_Search = new System.Windows.Forms.Button();
            this.tbx2_InputFive = new ACTextBox(this.components);
            this.tbx2_InputFour = new ACTextBox(this.components);
            this.tbx2_InputThree = new ACTextBox(this.components);
            this.tbx2_InputTwo = new ACTextBox(this.components);
            this.tbx2_InputOne = new ACTextBox(this.components);
            this.cbxSearch = new ACComboBox(this.components);
            this.pnl1_SeqSearch.SuspendLayout();
            this.pnl2_FlatSearch.SuspendLayout();
            this.SuspendLayout();
            // 
            // lblTitleOne
            // 
            resources.ApplyResources(this.lblTitleOne, "lblTitleOne");
            this.lblTitleOne.Name = "lblTitleOne";
            // 
            // lblTitleTwo
            // 
            resources.ApplyResources(this.lblTitleTwo, "lblTitleTwo");
            this.lblTitleTwo.Name = "lblTitleTwo";
            // 
            // lblTitleFour
            // 
            resources.ApplyResources(this.lblTitleFour, "lblTitleFour");
            this.lblTitleFour.Name = "lblTitleFour";
            // 
            // lblTitleThree
            // 
            resources.ApplyResources(this.lblTitleThree, "lblTitleThree");
            this.lblTitleThree.Name = "lblTitleThree";
            // 
            // btn1_TextBoxSearchOne
            // 
            resources.ApplyResources(this.btn1_TextBoxSearchOne, "btn1_TextBoxSearchOne");
            this.btn1_TextBoxSearchOne.Name = "btn1_TextBoxSearchOne";
            this.btn1_TextBoxSearchOne.Click += new System.EventHandler(this.btn1_TextBoxSearchOne_Click);
            // 
            // btn1_TextBoxSearchTwo
            // 
            resources.ApplyResources(this.btn1_TextBoxSearchTwo, "btn1_TextBoxSearchTwo");
            this.btn1_TextBoxSearchTwo.Name = "btn1_TextBoxSearchTwo";
            this.btn1_TextBoxSearchTwo.Click += new System.EventHandler(this.btn1_TextBoxSearchTwo_Click);
            // 
            // btn1_TextBoxSearchThree
            // 
            resources.ApplyResources(this.btn1_TextBoxSearchThree, "btn1_TextBoxSearchThree");
            this.btn1_TextBoxSearchThree.Name = "btn1_TextBoxSearchThree";
            this.btn1_TextBoxSearchThree.Click += new System.EventHandler(this.btn1_TextBoxSearchThree_Click);
            // 
            // btn1_TextBoxSearchFour
            // 
            resources.ApplyResources(this.btn1_TextBoxSearchFour, "btn1_TextBoxSearchFour");
            this.btn1_TextBoxSearchFour.Name = "btn1_TextBoxSearchFour";
            this.btn1_TextBoxSearchFour.Click += new System.EventHandler(this.btn1_TextBoxSearchFour_Click);
            // 
            // pnl1_SeqSearch
            // 
            resources.ApplyResources(this.pnl1_SeqSearch, "pnl1_SeqSearch");
            this.pnl1_SeqSearch.Controls.Add(this.tbx1_ResultOne);
            this.pnl1_SeqSearch.Controls.Add(this.btn1_TextBoxSearchFour);
            this.pnl1_SeqSearch.Controls.Add(this.btn1_TextBoxSearchThree);
            this.pnl1_SeqSearch.Controls.Add(this.btn1_TextBoxSearchTwo);
            this.pnl1_SeqSearch.Controls.Add(this.btn1_TextBoxSearchOne);
            this.pnl1_SeqSearch.Controls.Add(this.tbx1_ResultFour);
            this.pnl1_SeqSearch.Controls.Add(this.tbx1_ResultThree);
            this.pnl1_SeqSearch.Controls.Add(this.tbx1_ResultTwo);
            this.pnl1_SeqSearch.Controls.Add(this.cbx1_ResultThree);
            this.pnl1_SeqSearch.Controls.Add(this.cbx1_ResultFour);
            this.pnl1_SeqSearch.Controls.Add(this.cbx1_ResultTwo);
            this.pnl1_SeqSearch.Controls.Add(this.cbx1_ResultOne);
            this.pnl1_SeqSearch.Name = "pnl1_SeqSearch";
            // 
            // tbx1_ResultOne
            // 
            this.tbx1_ResultOne.ACCustomSourceAssigned = false;
            resources.ApplyResources(this.tbx1_ResultOne, "tbx1_ResultOne");
            this.tbx1_ResultOne.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.tbx1_ResultOne.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.tbx1_ResultOne.Connection = null;
            this.tbx1_ResultOne.ErrorIconAlignment = System.Windows.Forms.ErrorIconAlignment.MiddleRight;
            this.tbx1_ResultOne.Name = "tbx1_ResultOne";
            this.tbx1_ResultOne.SqlStatement = null;
            this.tbx1_ResultOne.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tbx1_ResultOne_KeyUp);
            // 
            // tbx1_ResultFour
            // 
            this.tbx1_ResultFour.ACCustomSourceAssigned = false;
            resources.ApplyResources(this.tbx1_ResultFour, "tbx1_ResultFour");
            this.tbx1_ResultFour.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.tbx1_ResultFour.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.tbx1_ResultFour.Connection = null;
            this.tbx1_ResultFour.ErrorIconAlignment = System.Windows.Forms.ErrorIconAlignment.MiddleRight;
            this.tbx1_ResultFour.Name = "tbx1_ResultFour";
            this.tbx1_ResultFour.SqlStatement = null;
            this.tbx1_ResultFour.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tbx1_ResultFour_KeyUp);
            // 
            // tbx1_ResultThree
            // 
            this.tbx1_ResultThree.ACCustomSourceAssigned = false;
            resources.ApplyResources(this.tbx1_ResultThree, "tbx1_ResultThree");
            this.tbx1_ResultThree.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.tbx1_ResultThree.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.tbx1_ResultThree.Connection = null;
            this.tbx1_ResultThree.ErrorIconAlignment = System.Windows.Forms.ErrorIconAlignment.MiddleRight;
            this.tbx1_ResultThree.Name = "tbx1_ResultThree";
            this.tbx1_ResultThree.SqlStatement = null;
            this.tbx1_ResultThree.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tbx1_ResultThree_KeyUp);
            // 
            // tbx1_ResultTwo
            // 
            this.tbx1_ResultTwo.ACCustomSourceAssigned = false;
            resources.ApplyResources(this.tbx1_ResultTwo, "tbx1_ResultTwo");
            this.tbx1_ResultTwo.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.tbx1_ResultTwo.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.tbx1_ResultTwo.Connection = null;
            this.tbx1_ResultTwo.ErrorIconAlignment = System.Windows.Forms.ErrorIconAlignment.MiddleRight;
            this.tbx1_ResultTwo.Name = "tbx1_ResultTwo";
            this.tbx1_ResultTwo.SqlStatement = null;
            this.tbx1_ResultTwo.KeyUp += new System.Windows.Forms.KeyEventHandler(this.tbx1_ResultTwo_KeyUp);
            // 
            // cbx1_ResultThree
            // 
            resources.ApplyResources(this.cbx1_ResultThree, "cbx1_ResultThree");
            this.cbx1_ResultThree.AutoComplete = true;
            this.cbx1_ResultThree.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbx1_ResultThree.Name = "cbx1_ResultThree";
            this.cbx1_ResultThree.SelectedIndexChanged += new System.EventHandler(this.cbx1_ResultThree_SelectedIndexChanged);
            // 
            // cbx1_ResultFour
            // 
            resources.ApplyResources(this.cbx1_ResultFour, "cbx1_ResultFour");
            this.cbx1_ResultFour.AutoComplete = true;
            this.cbx1_ResultFour.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbx1_ResultFour.Name = "cbx1_ResultFour";
            this.cbx1_ResultFour.SelectedIndexChanged += new System.EventHandler(this.cbx1_ResultFour_SelectedIndexChanged);
            // 
            // cbx1_ResultTwo
            // 
            resources.ApplyResources(this.cbx1_ResultTwo, "cbx1_ResultTwo");
            this.cbx1_ResultTwo.AutoComplete = true;
            this.cbx1_ResultTwo.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbx1_ResultTwo.Name = "cbx1_ResultTwo";
            this.cbx1_ResultTwo.SelectedIndexChanged += new System.EventHandler(this.cbx1_ResultTwo_SelectedIndexChanged);
            // 
            // cbx1_ResultOne
            // 
            resources.ApplyResources(this.cbx1_ResultOne, "cbx1_ResultOne");
            this.cbx1_ResultOne.AutoComplete = true;
            this.cbx1_ResultOne.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbx1_ResultOne.Name = "cbx1_ResultOne";
            this.cbx1_ResultOne.SelectedIndexChanged += new System.EventHandler(this.cbx1_ResultOne_SelectedIndexChanged);
            // 
            // lblTitleFive
            // 
            resources.ApplyResources(this.lblTitleFive, "lblTitleFive");
            this.lblTitleFive.Name = "lblTitleFive";
            // 
            // pnl2_FlatSearch
            // 
            resources.ApplyResources(this.pnl2_FlatSearch, "pnl2_FlatSearch");
            this.pnl2_FlatSearch.Controls.Add(this.btn2_Clear);
            this.pnl2_FlatSearch.Controls.Add(this.btn2_Search);
            this.pnl2_FlatSearch.Controls.Add(this.tbx2_InputFive);
            this.pnl2_FlatSearch.Controls.Add(this.tbx2_InputFour);
            this.pnl2_FlatSearch.Controls.Add(this.tbx2_InputThree);
            this.pnl2_FlatSearch.Controls.Add(this.tbx2_InputTwo);
            this.pnl2_FlatSearch.Controls.Add(this.tbx2_InputOne);
            this.pnl2_FlatSearch.Name = "pnl2_FlatSearch";
            // 
            // btn2_Clear
            // 
            resources.ApplyResources(this.btn2_Clear, "btn2_Clear");
            this.btn2_Clear.Name = "btn2_Clear";
            this.btn2_Clear.Click += new System.EventHandler(this.btn2_Clear_Click);
            // 
            // btn2_Search
            // 
            resources.ApplyResources(this.btn2_Search, "btn2_Search");
            this.btn2_Search.ImageList = this.il16;
            this.btn2_Search.Name = "btn2_Search";
            this.btn2_Search.Click += new System.EventHandler(this.btn2_Search_Click);
            // 
            // tbx2_InputFive
            // 
            this.tbx2_InputFive.ACCustomSourceAssigned = false;
            resources.ApplyResources(this.tbx2_InputFive, "tbx2_InputFive");
            this.tbx2_InputFive.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.tbx2_InputFive.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.tbx2_InputFive.Connection = null;
            this.tbx2_InputFive.ErrorIconAlignment = System.Windows.Forms.ErrorIconAlignment.MiddleRight;
            this.tbx2_InputFive.Name = "tbx2_InputFive";
            this.tbx2_InputFive.SqlStatement = null;
            this.tbx2_InputFive.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbx2_InputFive_KeyDown);
            // 
            // tbx2_InputFour
            // 
            this.tbx2_InputFour.ACCustomSourceAssigned = false;
            resources.ApplyResources(this.tbx2_InputFour, "tbx2_InputFour");
            this.tbx2_InputFour.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.tbx2_InputFour.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.tbx2_InputFour.Connection = null;
            this.tbx2_InputFour.ErrorIconAlignment = System.Windows.Forms.ErrorIconAlignment.MiddleRight;
            this.tbx2_InputFour.Name = "tbx2_InputFour";
            this.tbx2_InputFour.SqlStatement = null;
            this.tbx2_InputFour.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbx2_InputFour_KeyDown);
            // 
            // tbx2_InputThree
            // 
            this.tbx2_InputThree.ACCustomSourceAssigned = false;
            resources.ApplyResources(this.tbx2_InputThree, "tbx2_InputThree");
            this.tbx2_InputThree.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.tbx2_InputThree.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.tbx2_InputThree.Connection = null;
            this.tbx2_InputThree.ErrorIconAlignment = System.Windows.Forms.ErrorIconAlignment.MiddleRight;
            this.tbx2_InputThree.Name = "tbx2_InputThree";
            this.tbx2_InputThree.SqlStatement = null;
            this.tbx2_InputThree.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbx2_InputThree_KeyDown);
            // 
            // tbx2_InputTwo
            // 
            this.tbx2_InputTwo.ACCustomSourceAssigned = false;
            resources.ApplyResources(this.tbx2_InputTwo, "tbx2_InputTwo");
            this.tbx2_InputTwo.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.tbx2_InputTwo.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.tbx2_InputTwo.Connection = null;
            this.tbx2_InputTwo.ErrorIconAlignment = System.Windows.Forms.ErrorIconAlignment.MiddleRight;
            this.tbx2_InputTwo.Name = "tbx2_InputTwo";
            this.tbx2_InputTwo.SqlStatement = null;
            this.tbx2_InputTwo.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbx2_InputTwo_KeyDown);
            // 
            // tbx2_InputOne
            // 
            this.tbx2_InputOne.ACCustomSourceAssigned = false;
            resources.ApplyResources(this.tbx2_InputOne, "tbx2_InputOne");
            this.tbx2_InputOne.AutoCompleteMode = System.Windows.Forms.AutoCompleteMode.Suggest;
            this.tbx2_InputOne.AutoCompleteSource = System.Windows.Forms.AutoCompleteSource.CustomSource;
            this.tbx2_InputOne.Connection = null;
            this.tbx2_InputOne.ErrorIconAlignment = System.Windows.Forms.ErrorIconAlignment.MiddleRight;
            this.tbx2_InputOne.Name = "tbx2_InputOne";
            this.tbx2_InputOne.SqlStatement = null;
            this.tbx2_InputOne.KeyDown += new System.Windows.Forms.KeyEventHandler(this.tbx2_InputOne_KeyDown);
            // 
            // cbxSearch
            // 
            resources.ApplyResources(this.cbxSearch, "cbxSearch");
            this.cbxSearch.AutoComplete = true;
            this.cbxSearch.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cbxSearch.Name = "cbxSearch";
            this.cbxSearch.SelectedIndexChanged += new System.EventHandler(this.cbxSearch_SelectedIndexChanged);
            // 
            // FeatureSearchControl
            // 
            this.Controls.Add(this.lblTitleFive);
            this.Controls.Add(this.pnl1_SeqSearch);
            this.Controls.Add(this.cbxSearch);
            this.Controls.Add(this.lblTitleFour);
            this.Controls.Add(this.lblTitleThree);
            this.Controls.Add(this.lblTitleTwo);
            this.Controls.Add(this.lblTitleOne);
            this.Controls.Add(this.pnl2_FlatSearch);
            this.Name = "FeatureSearchControl";
            resources.ApplyResources(this, "$this");
            this.pnl1_SeqSearch.ResumeLayout(false);
            this.pnl1_SeqSearch.PerformLayout();
            this.pnl2_FlatSearch.ResumeLayout(false);
            this.pnl2_FlatSearch.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion

    }
}
