/*
 * Lists the document's viewports in a drop-down, with a placeholder ViewportInformation.Empty at
 * index 0, and shows the selected one's extent as easting, northing, width and height text boxes.
 * The extent can be set by typing, by picking a point, window, polygon or existing geometry in the
 * map, or through the embedded feature search control; each path ends in SetViewport, which
 * rounds, formats and writes the boxes and copies them into the selected entry's FormValues.
 * PostInstantiationInit must run once after construction, because nearly every handler reads the
 * document, map interface, settings and number formats it stores. A text box Tag of true marks a
 * write made by code, so TextfieldChanged skips the permission prompt for it. Editing a public
 * viewport needs a confirmation, which is then remembered through IsAcceptChanges.
 */
namespace Autodesk.Map.IM.Display.AdvancedGenerateGraphic.Controls
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing;
    using System.Globalization;
    using System.Text;
    using System.Windows.Forms;
    using System.Text.RegularExpressions;

    using Autodesk.Map.IM.Graphic;
    using Autodesk.Map.IM.Forms;
    using Autodesk.Map.IM.Forms.Interaction;
    using Autodesk.Map.IM.Exception;
    using Autodesk.Map.IM.Exception.DbException;
    using Autodesk.Map.IM.Data;
    using Autodesk.Map.IM.Data.Sys;

    using Autodesk.Map.IM.Map;
    using Autodesk.Map.IM.Math;

    /// <summary>
    /// Explorer control to handle viewports as well as settings of axis and viewport extent.
    /// </summary>
    public partial class GeographicalSelectionControl : System.Windows.Forms.UserControl
    {
        #region Constants

        private const int ViewportDefaultZoom = 50;

        /// <summary>
        /// The maximum length of viewport names
        /// </summary>
        private const int MaxViewportnameLength = 100;

        /// <summary>
        /// Defines the regular expression string to independently on culture settings for decimal and thousands separators
        /// and a sign.
        /// </summary>
        private const string AllNumbersNoGrouping = @"[{0}{1}]?[0-9]*{2}?[0-9]+";

        /// <summary>
        /// Defines the regular expression string to independently on culture settings for decimal and thousands separators
        /// and a sign.
        /// </summary>
        private const string AllPositiveNumbersNoGrouping = @"[{0}]?[0-9]*{1}?[0-9]+";

        /// <summary>
        /// Defines the regular expression string to independently on culture settings for decimal and thousands separators
        /// and a sign.
        /// </summary>
        private const string AllNumbers = @"[{0}{1}]?[\d{2}{3}]+";

        /// <summary>
        /// Defines the regular expression string to independently on culture settings for decimal and thousands separators
        /// and a sign.
        /// </summary>
        private const string AllPositiveNumbers = @"[{0}]?[\d{1}{2}]+";
        #endregion

        #region Fields

        /// <summary>
        /// Variable to reference the active document
        /// </summary>
        private Autodesk.Map.IM.Data.Sys.Document document;

        /// <summary>
        /// Reference to the TopoBase Application
        /// </summary>
        private Autodesk.Map.IM.Forms.Application topobaseApplication;

        /// <summary>
        /// Reference to the MapInterface of TopoBase.
        /// </summary>
        private Autodesk.Map.IM.Map.MapInterface mapInterface;

        /// <summary>
        /// Indicator whether the current user has admin rights.
        /// </summary>
        private bool isAdmin;

        /// <summary>
        /// Format string to control the display of numbers in the corresponding textboxes
        /// </summary>
        private System.Globalization.NumberFormatInfo numberParsingInfo;

        /// <summary>
        /// The number formatting information used when writing numbers into the textboxes.
        /// </summary>
        private System.Globalization.NumberFormatInfo numberFormattingInfo;

        /// <summary>
        /// Indicates that viewports has not been saved and differs from textboxes.
        /// </summary>
        private bool textBoxesChanged;

        /// <summary>
        /// Name of the document, copied in PostInstantiationInit.
        /// </summary>
        private string documentName;
        /// <summary>
        /// Map handle for the document's connection, passed to the point, rectangle and polygon
        /// prompts; it stays int.MinValue until PostInstantiationInit sets it.
        /// </summary>
        private int connectionHandle = int.MinValue;
        /// <summary>
        /// Index of the entry that was selected before the current selection change, read by
        /// cbxViewport_SelectedIndexChanged to process the entry being left. int.MinValue means
        /// there is none, so that step is skipped; code that changes the selection itself clears it
        /// first for this reason.
        /// </summary>
        private int currentSelectedIndex = int.MinValue;

        /// <summary>
        /// Memorizes the current shape of the pre-selected or newly created viewport to customize the user interface.
        /// </summary>
        private bool isRectangle = true;

        /// <summary>
        /// Custom numeric format built in PostInstantiationInit and used by Format for every value
        /// written into the text boxes.
        /// </summary>
        private string formatString;

        /// <summary>
        /// Compiled in PostInstantiationInit from the separators and signs of the chosen culture;
        /// it accepts signed numbers.
        /// </summary>
        private Regex quickNumbersTest;
        /// <summary>
        /// Same as quickNumbersTest, but only a positive sign is allowed.
        /// </summary>
        private Regex quickPositiveNumbersTest;

        /// <summary>
        /// Number styles accepted when parsing the coordinate textboxes.
        /// </summary>
        private NumberStyles validParsingStyle = NumberStyles.Float;

        /// <summary>
        /// Tab page passed to PostInstantiationInit and kept here.
        /// </summary>
        private DocumentTabPage parentTabPage;

        /// <summary>
        /// Map settings that control culture use, grouping, decimal digits, default viewport size
        /// and zooming ratio.
        /// </summary>
        private MapSettings settings;

        /// <summary>
        /// Raised at the end of every selection change, with the item that is selected at that
        /// moment.
        /// </summary>
        internal event InternalViewportChangedHandler OnInternalViewportChanged;

        #endregion

        /// <summary>
        /// Signature of OnInternalViewportChanged: the control that raised it and the viewport
        /// entry that is now selected.
        /// </summary>
        internal delegate void InternalViewportChangedHandler(GeographicalSelectionControl sender, ViewportInformation newViewport);

        /// <summary>
        /// Constructor
        /// </summary>
        public GeographicalSelectionControl()
        {
            // Creates the child controls and wires their handlers; the handlers are not usable
            // until PostInstantiationInit has supplied document, map interface and settings.
            InitializeComponent();

            // The context menu button shows an image rather than text.
            btnContextMenu.Image = Autodesk.Map.IM.ImageResources.Desktop.IconAsImage.EditRecord;
        }

        /// <summary>
        /// Second-stage setup that must run before the control is used. It stores the host objects,
        /// builds the number parsing and formatting rules from the settings, sets which buttons are
        /// visible, connects the feature search and fills the viewport list. It ends by selecting
        /// an entry, which runs cbxViewport_SelectedIndexChanged and fills the text boxes.
        /// </summary>
        public void PostInstantiationInit(DocumentTabPage parentTabPage, Autodesk.Map.IM.Forms.Application topobaseApplication, Autodesk.Map.IM.Data.Sys.Document document, Autodesk.Map.IM.Map.MapSettings settings)
        {
            this.parentTabPage = parentTabPage;
            this.settings = settings;
            this.topobaseApplication = topobaseApplication;
            this.document = document;
            // The name is copied once; later renames of the document are not picked up here.
            this.documentName = this.document.Name;

            this.mapInterface = topobaseApplication.MapInterface;
            // This handle is used by the map prompts in ChooseCenterPoint and
            // ChooseWindowOrPolygon.
            this.connectionHandle = mapInterface.GetConnectionHandle(this.document.TBConnection);
            // Cached admin flag; IsViewportUpdateable lets admins change public viewports.
            isAdmin = this.topobaseApplication.User.IsAdmin;

            CultureInfo culture = CultureInfo.CurrentCulture;
            CultureInfo invariant = CultureInfo.InvariantCulture;

            // With ignoreCulture the invariant culture supplies separators and signs, otherwise
            // the current culture does; the same choice is made again for numberParsingInfo below.
            bool ignoreCulture = this.settings.IgnoreCultureInViewportDialog;
            bool allowGrouping = this.settings.AllowGroupingInViewportDialog;

            // Regex.Escape is needed because a separator such as "." is a regex metacharacter and
            // would otherwise match any character.
            string decimalSeparator = ignoreCulture ? Regex.Escape(invariant.NumberFormat.NumberDecimalSeparator) : Regex.Escape(culture.NumberFormat.NumberDecimalSeparator);
            string groupSeparator = ignoreCulture ? Regex.Escape(invariant.NumberFormat.NumberGroupSeparator) : Regex.Escape(culture.NumberFormat.NumberGroupSeparator);
            string negativeSign = ignoreCulture ? Regex.Escape(invariant.NumberFormat.NegativeSign) : Regex.Escape(culture.NumberFormat.NegativeSign);
            string positiveSign = ignoreCulture ? Regex.Escape(invariant.NumberFormat.PositiveSign) : Regex.Escape(culture.NumberFormat.PositiveSign);

            // Example with the invariant culture and no grouping: the pattern becomes
            // [\+-]?[0-9]*\.?[0-9]+, which fully matches "-12.5" and ".5", while for "12." it only
            // matches "12". With grouping, the pattern is an optional sign followed by any run of
            // digits, group and decimal separators.
            string numberRegEx = allowGrouping ? string.Format(AllNumbers, positiveSign, negativeSign, groupSeparator, decimalSeparator) : string.Format(AllNumbersNoGrouping, positiveSign, negativeSign, decimalSeparator);
            // The positive pattern has only the positive sign in its leading character class, so a
            // leading negative sign does not match.
            string positiveNumberRegEx = allowGrouping ? string.Format(AllPositiveNumbers, positiveSign, groupSeparator, decimalSeparator) : string.Format(AllPositiveNumbersNoGrouping, positiveSign, decimalSeparator);

            // RegexOptions.Compiled trades a slower construction for faster matching, since the
            // patterns are built once per control.
            quickNumbersTest = new Regex(numberRegEx, RegexOptions.Compiled);
            quickPositiveNumbersTest = new Regex(positiveNumberRegEx, RegexOptions.Compiled);

            // A clone is taken because the culture's NumberFormatInfo can be read-only, and the
            // group separator is changed below.
            this.numberParsingInfo = ignoreCulture
                                    ? ((NumberFormatInfo)CultureInfo.InvariantCulture.NumberFormat.Clone())
                                    : (((NumberFormatInfo)CultureInfo.CurrentCulture.NumberFormat.Clone()));
            // A separate clone lets parsing and formatting use different group separators.
            this.numberFormattingInfo = (NumberFormatInfo)this.numberParsingInfo.Clone();

            if (!this.settings.AllowGroupingInViewportDialog)
            {
                // Without grouping, parsing gets an empty group separator, so text such as "1,000"
                // is not read as one thousand.
                numberParsingInfo.NumberGroupSeparator = string.Empty;
            }

            StringBuilder formatStringBuilder = new StringBuilder();

            // Without grouping shown, output uses a plain integer part and no group separator.
            if (!this.settings.ShowGroupingInViewportDialog)
            {
                formatStringBuilder.Append("0");
                numberFormattingInfo.NumberGroupSeparator = string.Empty;
            }
            else
            {
                // Output uses a grouped integer part when grouping is to be shown.
                formatStringBuilder.Append("#,,0");
                numberFormattingInfo.NumberDecimalDigits = this.settings.ViewportDecimalDigitsCount;
            }

            // Each decimal digit adds an optional "#" place. Example: with 3 digits and no
            // grouping the format is "0.###", so 12.5 prints as "12.5" and 12.0 as "12".
            if (settings.ViewportDecimalDigitsCount > 0)
            {
                formatStringBuilder.Append(".");
                for (int index = 0; index < settings.ViewportDecimalDigitsCount; index++)
                {
                    formatStringBuilder.Append("#");
                }
            }

            if (allowGrouping)
            {
                // AllowThousands is added to NumberStyles.Float only when grouping is allowed,
                // matching the parsing group separator kept above.
                validParsingStyle |= NumberStyles.AllowThousands;
            }

            formatString = formatStringBuilder.ToString();

            // Only admins see the menu item for making a viewport public.
            miMakeViewportPublic.Visible = this.topobaseApplication.User.IsAdmin;
            // The map-picking buttons are hidden when CheckSilentStatus reports that the map is
            // not connected to a server.
            btnChoosePoint.Visible = btnChoosePolygon.Visible = btnChooseWindow.Visible = this.CheckSilentStatus();

            // The feature search works on the same connection as this document.
            positionFinderControl.Connection = this.document.TBConnection;
            positionFinderControl.WorkingDirectory = this.topobaseApplication.BinDirectory;

            // FillViewports returns the index of the previously selected viewport, or int.MinValue
            // when none matches, in which case the Empty entry at index 0 is selected.
            int lastSelected = this.FillViewports();
            if (lastSelected < 0)
            {
                this.cbxViewport.SelectedIndex = 0;
            }
            else
            {
                this.cbxViewport.SelectedIndex = lastSelected;
            }
        }

        #region viewport related one value setters

        /// <summary>
        /// Called when the feature search yields a geometry. After the usual permission check for
        /// public viewports, a polygon, a point or any other geometry's bounds becomes the new
        /// extent of the selected entry.
        /// </summary>
        private void positionFinderControl_GeometryCanged(object sender, EventArgs e)
        {
            Autodesk.Map.IM.Graphic.Geometry geometry = positionFinderControl.SelectedGeometry;

            if (geometry == null)
            {
                // A null geometry is ignored.
                return;
            }

            ViewportInformation viewportInfoOfSelectedItem;

            // With Empty treated as valid, null comes back only when nothing is selected.
            if ((viewportInfoOfSelectedItem = this.TestAndGetSelectedViewport(true)) == null)
            {
                return;
            }

            // The assignment inside the condition runs only when the entry is not Empty; so for
            // Empty the flag stays true and IsAcceptChanges is not touched.
            bool isPrivateViewport = true;
            // Order of the checks: Empty, private and already accepted viewports go ahead without
            // a question; only a public viewport that has not been accepted yet asks the user,
            // defaulting to No.
            if (viewportInfoOfSelectedItem == ViewportInformation.Empty
                || (isPrivateViewport = viewportInfoOfSelectedItem.IsPrivate)
                || viewportInfoOfSelectedItem.IsAcceptChanges
                || (MessageBox.Show(Properties.Resources.acceptPublicViewportChanges,
                        Properties.Resources.titleWarning,
                        MessageBoxButtons.YesNo,
                        MessageBoxIcon.Warning,
                        MessageBoxDefaultButton.Button2) == DialogResult.Yes))
            {
                if (!isPrivateViewport)
                {
                    // Remembers the acceptance for this public viewport so that later edits do not
                    // ask again.
                    viewportInfoOfSelectedItem.IsAcceptChanges = true;
                }

                // Polygons keep their shape or their bounding box depending on the zooming ratio,
                // points get the default size, and other geometries use their bounds.
                if (geometry is Polygon)
                {
                    this.SetPolygonViewport((Polygon)geometry);
                }
                else if (geometry is Autodesk.Map.IM.Graphic.Point)
                {
                    this.SetPointViewport((Autodesk.Map.IM.Graphic.Point)geometry);
                }
                else
                {
                    this.SetBoundingViewport(geometry.Bounds);
                }
            }
        }

        /// <summary>
        /// Opens the viewport menu directly below the button.
        /// </summary>
        private void btnContextMenu_Click(object sender, EventArgs e)
        {
            contextMenuViewport.Show(this.btnContextMenu, new System.Drawing.Point(0, this.btnContextMenu.Size.Height));
        }

        /// <summary>
        /// The name input is asynchronous; the new viewport is created in
        /// ViewportNameInputBox_Executed once the box returns.
        /// </summary>
        private void miCreateViewport_Click(object sender, EventArgs e)
        {
            Autodesk.Map.IM.Forms.Interaction.InputBox inputBox = new InputBox();
            inputBox.Executed += ViewportNameInputBox_Executed;
            inputBox.ShowAsynchronous(Properties.Resources.nameViewport, Properties.Resources.createViewport, -1);
        }

        /// <summary>
        /// Creates a viewport from the entered name. A null or empty value does nothing.
        /// </summary>
        private void ViewportNameInputBox_Executed(object sender, Autodesk.Map.IM.Forms.Events.InputBoxEventArgs e)
        {
            string newViewportName = e.Value;

            if (newViewportName != null)
            {
                int nameLength;
                if ((nameLength = newViewportName.Length) > 0)
                {
                    bool isTooLong;
                    // A name longer than MaxViewportnameLength (100) asks the user; Yes (the
                    // default) cuts it to 100 characters, No stops without creating anything.
                    if ((!(isTooLong = nameLength > MaxViewportnameLength)) || (MessageBox.Show(Properties.Resources.viewportNameTooLongShorten, Properties.Resources.titleWarning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.Yes))
                    {
                        if (isTooLong)
                        {
                            newViewportName = newViewportName.Substring(0, MaxViewportnameLength);
                        }
                        // An existing name (compared case-insensitively) asks for confirmation
                        // with No as default; Yes creates a second viewport with the same name.
                        if (!this.CheckIfViewportNameExists(newViewportName) || MessageBox.Show(Properties.Resources.viewportWithSameAlreadyExists, Properties.Resources.titleWarning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                        {
                            // The search history belongs to the previous viewport and is cleared
                            // before switching.
                            positionFinderControl.ClearPositionFinderHistory();
                            double newValue = this.settings.ViewportDefaultWidth;
                            double newValue2 = this.settings.ViewportDefaultHeight;
                            int newIndex;
                            // This overload creates the record in the document and appends it to
                            // the drop-down, returning its index.
                            ViewportInformation viewportInformation = this.CreateViewportInfo(newViewportName, true, out newIndex);
                            // The new viewport starts centred at 0,0 with the default width and
                            // height from the settings, in the order easting, northing, width,
                            // height.
                            viewportInformation.FormValues = new double[] { 0.0, 0.0, newValue, newValue2 };
                            // Selecting the new entry runs cbxViewport_SelectedIndexChanged, which
                            // writes these FormValues into the text boxes.
                            cbxViewport.SelectedIndex = newIndex;
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Creates an <see cref="Autodesk.Map.IM.Display.AdvancedGenerateGraphic.ViewportInformation"/> from an given system viewport.
        /// </summary>
        /// <param name="systemViewport">The system viewport that this ViewportInformation will be encapsulating.</param>
        /// <param name="force">Tells the ViewportInformation to force the created polygon even thiugh it might be null</param>
        /// <param name="addToComboBox">If true, the newly created instance is added to the combobox otherwise it isn't</param>
        /// <param name="newIndex">When creating an ViewportInformation instance that adds a new item in the combobox (see param <paramref name="addToComboBox"/>)
        /// <paramref name="newIndex"/> will contain the index guiven from the combobox.
        /// In case, that the new created ViewportInformation wasn't added to the combobox, this
        /// parameter will be int.MinValue.
        /// </param>
        /// <returns>The created instance</returns>
        private ViewportInformation CreateViewportInfo(Autodesk.Map.IM.Data.Doc.Viewport systemViewport, bool force, bool addToComboBox, out int newIndex)
        {
            // Wraps an existing stored viewport. FillViewports catches InvalidPolygonException and
            // IMException from this call and, if the user agrees, retries with force set to true.
            newIndex = int.MinValue;

            ViewportInformation viewportInformation = new ViewportInformation(systemViewport, this.document.Name, this.settings.ViewportZoomingRatio, this.topobaseApplication.Documents.Active.Connection, force);
            // The subscription lets ViewportInfo_NameChanged refresh the drop-down text when the
            // entry is renamed.
            viewportInformation.NameChanged +=ViewportInfo_NameChanged;

            if (addToComboBox)
            {
                // Items.Add returns the index of the new item, which the caller can select.
                newIndex = this.cbxViewport.Items.Add(viewportInformation);
            }

            return viewportInformation;
        }

        /// <summary>
        /// Creates an <see cref="Autodesk.Map.IM.Display.AdvancedGenerateGraphic.ViewportInformation"/> from given parameters only.
        /// </summary>
        /// <param name="viewportName">The viewport name that this ViewportInformation will be encapsulating.</param>
        /// <param name="addToComboBox">If true, the newly created instance is added to the combobox otherwise it isn't</param>
        /// <param name="newIndex">When creating an ViewportInformation instance that adds a new item in the combobox (see param <paramref name="addToComboBox"/>)
        /// <paramref name="newIndex"/> will contain the index guiven from the combobox.
        /// In case, that the new created ViewportInformation wasn't added to the combobox, this
        /// parameter will be int.MinValue.
        /// </param>
        /// <returns>The created instance</returns>
        private ViewportInformation CreateViewportInfo(string viewportName, bool addToComboBox, out int newIndex)
        {
            // Creates a new viewport from the current text boxes and stores it in the document. An
            // empty or null name is replaced by a unique one made from the names already listed.
            newIndex = int.MinValue;

            if ((viewportName == null || viewportName.Length == 0))
            {
                // Null makes BuildStringCollectionFromViewportNames read the drop-down items, with
                // the Empty entry left out.
                viewportName = ViewportInformation.CreateUniqueViewportName(topobaseApplication, BuildStringCollectionFromViewportNames(null, true));
            }

            ViewportInformation viewportInformation = new ViewportInformation(viewportName, this.document.Name, this.settings.ViewportZoomingRatio, this.topobaseApplication.Documents.Active.Connection);

            // FormValues are taken from the validated text boxes before CreateInTopobase runs; the
            // stored viewport it returns is kept on the new entry.
            this.AssignFormValues(viewportInformation, true);
            viewportInformation.SystemViewport = viewportInformation.CreateInTopobase(topobaseApplication.User.ID, this.document);
            viewportInformation.NameChanged += ViewportInfo_NameChanged;
            
            if (addToComboBox)
            {
                newIndex = this.cbxViewport.Items.Add(viewportInformation);
            }

            return viewportInformation;
        }

        /// <summary>
        /// Runs on every selection change, from the user or from code. It first turns typed values
        /// on the Empty entry being left into a new viewport, then loads the new entry's values
        /// into the text boxes, enables the controls by permission, raises
        /// OnInternalViewportChanged and validates the boxes. Null selection falls back to the
        /// Empty entry.
        /// </summary>
        private void cbxViewport_SelectedIndexChanged(object sender, System.EventArgs e)
        {
            // Search results belong to the entry being left.
            positionFinderControl.ClearPositionFinderHistory();

            // Error icons from the entry being left are removed before new values are shown.
            this.defaultErrorProvider.SetError(this.tbxEasting, string.Empty);
            this.defaultErrorProvider.SetError(this.tbxNorthing, string.Empty);
            this.defaultErrorProvider.SetError(this.tbxWidth, string.Empty);
            this.defaultErrorProvider.SetError(this.tbxHeight, string.Empty);

            int resetIndex = int.MinValue;

            // The stored index is checked against the item count because it may be int.MinValue or
            // point past an entry that has been removed.
            if (this.currentSelectedIndex >= 0 && this.currentSelectedIndex < this.cbxViewport.Items.Count)
            {
                ViewportInformation viewportInformation = (ViewportInformation)cbxViewport.Items[this.currentSelectedIndex];

                // Leaving Empty keeps the typed values only when textBoxesChanged shows they were
                // edited; then they become a new viewport appended to the list, while the
                // selection stays on the entry the user chose.
                if (viewportInformation == ViewportInformation.Empty)
                {
                    if (this.textBoxesChanged)
                    {
                        int dummyIndex;
                        viewportInformation = this.CreateViewportInfo((string)null, true, out dummyIndex);
                    }
                    else
                    {
                        viewportInformation = null;
                    }
                }

                if (viewportInformation != null)
                {
                    // The return value is not used here.
                    this.IsViewportUpdateable(viewportInformation);
                }
            }

            this.textBoxesChanged = false;
            // Remembered so the next change knows which entry is being left.
            this.currentSelectedIndex = cbxViewport.SelectedIndex;

            ViewportInformation viewportInfoOfSelectedItem;
            if ((viewportInfoOfSelectedItem = ((ViewportInformation)cbxViewport.SelectedItem)) != null)
            {
                bool isEmpty;
                // The Empty entry never has a stored viewport.
                Autodesk.Map.IM.Data.Doc.Viewport systemViewportOfSelectedItem = (isEmpty = viewportInfoOfSelectedItem == ViewportInformation.Empty) ? null : viewportInfoOfSelectedItem.SystemViewport;
                bool hasSystemViewport = (systemViewportOfSelectedItem != null);

                double northing;
                double easting;
                double width;
                double height;
                // Empty always shows all zeros.
                if (isEmpty)
                {
                    northing = 0;
                    easting = 0;
                    height = 0;
                    width = 0;
                }
                else
                {
                    double[] formValues;
                    // FormValues take precedence over the stored geometry because they hold the
                    // latest edits; their order is easting, northing, width, height.
                    if ((formValues = viewportInfoOfSelectedItem.FormValues) != null)
                    {
                        easting = formValues[0];
                        northing = formValues[1];
                        width = formValues[2];
                        height = formValues[3];
                    }
                    else
                    {
                        if (hasSystemViewport)
                        {
                            Autodesk.Map.IM.Graphic.Geometry geometry;
                            if ((geometry = systemViewportOfSelectedItem.Geometry) != null)
                            {
                                // The extent is derived from the geometry bounds. Example: bounds
                                // from (0,0) to (100,50) give easting 50, northing 25, width 100,
                                // height 50.
                                Autodesk.Map.IM.Graphic.BoundingCube boundingCube = geometry.Bounds;
                                easting = boundingCube.CenterPoint.X;
                                northing = boundingCube.CenterPoint.Y;
                                width = boundingCube.Width;
                                height = boundingCube.Height;
                            }
                            else
                            {
                                // A stored viewport without geometry shows zeros.
                                northing = 0;
                                easting = 0;
                                height = 0;
                                width = 0;
                            }
                        }
                        else
                        {
                            northing = 0;
                            easting = 0;
                            height = 0;
                            width = 0;
                        }
                    }
                }

                // Passing true stops SetViewport from turning the Empty entry into a new viewport
                // while merely loading it.
                this.SetViewport(easting, northing, width, height, true);

                // Editing is enabled for an entry with no stored viewport, for Empty, and for
                // entries IsViewportUpdateable allows (admins, or private viewports).
                bool isCompleteEnabled = !hasSystemViewport
                                    || (viewportInfoOfSelectedItem == ViewportInformation.Empty)
                                    || IsViewportUpdateable(viewportInfoOfSelectedItem);

                this.IsCompleteEnabled = isCompleteEnabled;

                if (resetIndex != int.MinValue)
                {
                    cbxViewport.SelectedItem = resetIndex;
                }
            }
            else
            {
                // With no selection the boxes are zeroed and Empty is selected, which runs this
                // handler again.
                currentSelectedIndex = int.MinValue;
                SetViewport(0, 0, 0, 0, false);

                this.cbxViewport.SelectedIndex = 0;
            }

            // Reset again because the writes made by SetViewport above pass through
            // TextfieldChanged, which sets textBoxesChanged.
            this.textBoxesChanged = false;
            if (OnInternalViewportChanged != null)
            {
                // Listeners get the entry that is selected after this handler's own changes.
                this.OnInternalViewportChanged(this, (ViewportInformation)cbxViewport.SelectedItem);
            }

            // A box whose text did not change never raised TextChanged, so its Tag of true from
            // SetViewport would remain; clearing all four makes the next change count as a user
            // edit.
            tbxNorthing.Tag = tbxEasting.Tag = tbxWidth.Tag = tbxHeight.Tag = null;

            // Empty with blank or zero coordinates is left without error icons; in every other
            // case the boxes are validated, with negatives allowed for northing and easting but
            // not for width and height.
            if ((this.cbxViewport.SelectedItem != null) && (((this.cbxViewport.SelectedItem != ViewportInformation.Empty) || (!this.IsDefaultCoordinates))))
            {
                this.IsFieldValueValid(true, true, (string)null, tbxNorthing);
                this.IsFieldValueValid(true, true, (string)null, tbxEasting);
                this.IsFieldValueValid(false, true, (string)null, tbxWidth);
                this.IsFieldValueValid(false, true, (string)null, tbxHeight);
            }
            else
            {
                defaultErrorProvider.SetError(this.tbxEasting, string.Empty);
                defaultErrorProvider.SetError(this.tbxNorthing, string.Empty);
                defaultErrorProvider.SetError(this.tbxWidth, string.Empty);
                defaultErrorProvider.SetError(this.tbxHeight, string.Empty);
            }
        }

        /// <summary>
        /// Returns true when the map interface does not implement the ConnectedToServer member, or
        /// when it does and reports a connection. Unlike CheckStatus, it shows no message.
        /// </summary>
        private bool CheckSilentStatus()
        {
            return ((mapInterface.ImplementedMembers & MapInterface.ImplementedMask.ConnectedToServer) == 0) || (this.mapInterface.ConnectedToServer);
        }
        #endregion

        #region region chooses
        /// <summary>
        /// Builds a closed rectangle centred on easting and northing. Example: centre (100, 200),
        /// width 10, height 4 gives (95,198), (95,202), (105,202), (105,198) and back to (95,198).
        /// An IMException from TestIntegrity is rethrown as InvalidPolygonException.
        /// </summary>
        private Polygon CalculatePolygon(double northing, double easting, double width, double height)
        {
            try
            {
                Polygon rectangle = new Polygon();
                rectangle.Add(new LinePoint(easting - width / 2, northing - height / 2));
                rectangle.Add(new LinePoint(easting - width / 2, northing + height / 2));
                rectangle.Add(new LinePoint(easting + width / 2, northing + height / 2));
                rectangle.Add(new LinePoint(easting + width / 2, northing - height / 2));
                rectangle.Add(new LinePoint(easting - width / 2, northing - height / 2));

                rectangle.TestIntegrity();

                return rectangle;
            }
            catch (IMException imException)
            {
                throw new Exceptions.InvalidPolygonException("Unable to create polygon from passed arguments passed to CalculatePolygon", imException);
            }
        }

        /// <summary>
        /// Lets the user pick a centre point in the map. The parent form is hidden so the map can
        /// be clicked and is shown again in finally, even when the prompt throws.
        /// </summary>
        private void ChooseCenterPoint()
        {
            if (this.CheckStatus())
            {
                try
                {
                    if (this.ParentForm != null)
                    {
                        this.ParentForm.Hide();
                    }

                    // Moves focus to the map when the map interface implements SetFocus.
                    this.SetFocus();

                    Autodesk.Map.IM.Map.PromptResults.MapPromptPointResult pointPromptResult = mapInterface.GetPoint(connectionHandle, Properties.Resources.chooseCenterPoint);

                    // Only an Ok status changes the viewport; other statuses leave it as it was.
                    if (pointPromptResult.Status == Autodesk.Map.IM.Map.PromptResults.MapPromptResult.PromptStatus.Ok)
                    {
                        this.positionFinderControl.ClearPositionFinderHistory();
                        this.SetPointViewport(pointPromptResult.Point);
                    }
                }
                finally
                {
                    if (this.ParentForm != null)
                    {
                        this.ParentForm.Show();
                    }
                }
            }
        }
        /// <summary>
        /// Centres the selected viewport on the point with the default width and height; any stored
        /// polygon is cleared first, so the viewport becomes a plain rectangle.
        /// </summary>
        private void SetPointViewport(Autodesk.Map.IM.Graphic.Point point)
        {
            ViewportInformation viewportInformation = TestAndGetSelectedViewport(true);
            viewportInformation.SetPolygon(null, false);
            this.SetViewport(point.X, point.Y, this.settings.ViewportDefaultWidth, this.settings.ViewportDefaultHeight, false);
        }
        /// <summary>
        /// With a zooming ratio of exactly 0 the polygon itself is kept on the selected entry and
        /// the boxes show its bounds; any other ratio uses only its scaled bounding box.
        /// </summary>
        private void SetPolygonViewport(Polygon polygon)
        {
            if (0d == this.settings.ViewportZoomingRatio)
            {
                ViewportInformation viewportInformation = TestAndGetSelectedViewport(true);
                viewportInformation.SetPolygon(polygon, true);
                // The polygon is read back from the entry, and the boxes are written only when the
                // entry holds one after SetPolygon.
                if (viewportInformation.Polygon != null)
                {
                    SetViewport(viewportInformation.Polygon);
                }
            }
            else
            {
                SetBoundingViewport(polygon.Bounds);
            }
        }
        /// <summary>
        /// Uses the box's centre and size as the extent, scaled by the zooming ratio taken as a
        /// percentage. Example: width 200 and ratio 80 give 200 * 100 / 80 = 250; a ratio of 0 or
        /// less keeps the size unchanged.
        /// </summary>
        private void SetBoundingViewport(BoundingCube boundingBox)
        {
            ViewportInformation viewportInformation = TestAndGetSelectedViewport(true);
            // Only the rectangle is kept; a polygon stored earlier is dropped.
            viewportInformation.SetPolygon(null, false);
            double ratio = this.settings.ViewportZoomingRatio;
            double width, height;
            if (ratio > 0d)
            {
                width = boundingBox.Width * 100 / ratio;
                height = boundingBox.Height * 100 / ratio;
            }
            else
            {
                width = boundingBox.Width;
                height = boundingBox.Height;
            }

            this.SetViewport(boundingBox.CenterPoint.X, boundingBox.CenterPoint.Y, width, height, false);
        }

        /// <summary>
        /// A null polygon changes nothing; otherwise its bounds give the centre and size.
        /// </summary>
        private void SetViewport(Polygon polygon)
        {
            if (polygon != null)
            {
                this.SetViewport(new double[] { polygon.Bounds.CenterPoint.X, polygon.Bounds.CenterPoint.Y,  polygon.Bounds.Width,   polygon.Bounds.Height }, false);
            }
        }

        private void SetViewport(double easting, double northing, double width, double height, bool allowEmptyViewportInfo)
        {
            this.SetViewport(new double[] { easting, northing, width, height }, allowEmptyViewportInfo);
        }

        /// <summary>
        /// Common end point of every extent change. The values are rounded, written into the boxes
        /// marked as code writes, and copied into the selected entry; when Empty is selected and
        /// allowEmptyViewportInfo is false, a new viewport is created from them and selected.
        /// </summary>
        private void SetViewport(double[] values, bool allowEmptyViewportInfo)
        {
            // Rounding happens before formatting so boxes and FormValues show the same numbers.
            this.RoundValues(ref values);

            // A Tag of true makes TextfieldChanged treat the coming writes as code writes, without
            // the public viewport prompt and without copying half-written values.
            this.tbxEasting.Tag = true;
            this.tbxNorthing.Tag = true;
            this.tbxWidth.Tag = true;
            this.tbxHeight.Tag = true;

            // Values are ordered easting, northing, width, height.
            this.tbxEasting.Text = this.Format(values[0]);
            this.tbxNorthing.Text = this.Format(values[1]);
            this.tbxWidth.Text = this.Format(values[2]);
            this.tbxHeight.Text = this.Format(values[3]);
            
            ViewportInformation viewportInformation = this.TestAndGetSelectedViewport(true);

            // With no entry selected (the list's selection is cleared while an entry is replaced)
            // only the textboxes are written.
            if (viewportInformation != null)
            {
                // All four boxes are written before FormValues are assigned once from them.
                this.AssignFormValues(viewportInformation, true);
            }

            // defensive override
            if (!allowEmptyViewportInfo && viewportInformation == ViewportInformation.Empty)
            {
                // The Empty entry is replaced by a new viewport made from the values just written.
                // The initial value of dummy is overwritten by the out parameter.
                int dummy = cbxViewport.SelectedIndex;
                // A polygon stored on Empty by SetPolygonViewport is captured here so it can be
                // moved to the new viewport.
                Polygon polygon = viewportInformation.Polygon;
                this.CreateViewportInfo((string)null, true, out dummy);
                // Setting the stored index to the new entry first makes the coming selection
                // change treat it, not Empty, as the entry being left; otherwise Empty with
                // textBoxesChanged set by the writes above would create another viewport.
                this.currentSelectedIndex = dummy;
                this.cbxViewport.SelectedIndex = dummy;
                viewportInformation = this.TestAndGetSelectedViewport(true);
                // The captured polygon moves to the new entry.
                viewportInformation.SetPolygon(polygon, true);

                // Text boxes stay enabled only for rectangular viewports.
                this.SetTextFields(viewportInformation.IsRectangle);
            }
        }

        /// <summary>
        /// Lets the user pick an existing geometry in the map and uses its shape or bounds as the
        /// extent. It returns early without a server connection, an application or a connection,
        /// and shows the form again in finally.
        /// </summary>
        private void ChooseGeometry()
        {
            if (!this.CheckStatus())
            {
                return;
            }

            if (this.topobaseApplication == null)
            {
                return;
            }

            Autodesk.Map.IM.Data.TBConnection tbConnection = this.topobaseApplication.Documents.Active.Connection;
            if (tbConnection == null)
            {
                return;
            }
            try
            {
                if (this.ParentForm != null)
                {
                    this.ParentForm.Hide();
                }

                this.SetFocus();

                // This local handle comes from the active document's connection and hides the
                // field of the same name; -1 ends the pick.
                int connectionHandle = this.mapInterface.GetConnectionHandle(tbConnection);
                if (connectionHandle == -1)
                {
                    return;
                }

                // A coordinate system is passed only when the connection defines a default one;
                // otherwise null is given.
                Autodesk.Map.IM.CoordinateSystem.API.ICoordinateSystem coordinateSystem = null;
                if (tbConnection.DefaultCoordinateSystem != null)
                {
                    coordinateSystem = Autodesk.Map.IM.CoordinateSystem.API.Utils.CreateCsFromConnection(tbConnection, this.mapInterface.CoordinateSystems);
                }

                Autodesk.Map.IM.Map.MapInterface.NativeEntity[] nativeEntities = this.mapInterface.GetNativeEntities(coordinateSystem, MapInterface.MapSubjectAreaChooseFilter.Geometries, true);
                // Only the first picked entity is used; none means no change.
                if (nativeEntities != null && nativeEntities.Length > 0)
                {
                    Autodesk.Map.IM.Graphic.Geometry geometry = nativeEntities[0].Geometry;
                    if (geometry is Autodesk.Map.IM.Graphic.Point)
                    {
                        this.SetPointViewport((Autodesk.Map.IM.Graphic.Point)geometry);
                    }
                    else if (geometry is Autodesk.Map.IM.Graphic.Polygon)
                    {
                        this.SetPolygonViewport((Autodesk.Map.IM.Graphic.Polygon)geometry);
                    }
                    else
                    {
                        this.SetBoundingViewport(geometry.Bounds);
                    }
                }
            }
            finally
            {
                if (this.ParentForm != null)
                {
                    this.ParentForm.Show();
                }
            }
        }

        /// <summary>
        /// Lets the user draw a rectangle (true) or a polygon (false) in the map. A drawing
        /// interaction is started when the map supports it and disposed in finally, after the form
        /// is shown again.
        /// </summary>
        private void ChooseWindowOrPolygon(bool isRectangle)
        {
            if (!this.CheckStatus())
            {
                return;
            }

            System.IDisposable disposable = null;

            try
            {
                if ((this.mapInterface.ImplementedMembers & MapInterface.ImplementedMask.CanStartDrawingEditorInteraction) != 0)
                {
                    disposable = mapInterface.StartDrawingEditorInteraction(this.ParentForm);
                }

                if (this.ParentForm != null)
                {
                    this.ParentForm.Hide();
                }

                this.SetFocus();

                Autodesk.Map.IM.Graphic.Polygon polygon = null;

                if (isRectangle)
                {
                    // Each prompt text gets ": " appended; a drawn rectangle is used through its
                    // bounds, so the zooming ratio applies.
                    polygon = mapInterface.GetRectangle(this.connectionHandle, new StringBuilder(Autodesk.Map.IM.Display.AdvancedGenerateGraphic.Properties.Resources.chooseFirstEdge).Append(": ").ToString(), new StringBuilder(Autodesk.Map.IM.Display.AdvancedGenerateGraphic.Properties.Resources.chooseSecondEdge).Append(": ").ToString());

                    if (polygon != null)
                    {
                        this.SetBoundingViewport(polygon.Bounds);
                    }
                }
                else
                {
                    // A drawn polygon goes through SetPolygonViewport, so with ratio 0 its exact
                    // shape is kept.
                    polygon = mapInterface.GetPolygon(this.connectionHandle, Autodesk.Map.IM.Display.AdvancedGenerateGraphic.Properties.Resources.choosePolygon);

                    if (polygon != null)
                    {
                        this.SetPolygonViewport(polygon);
                    }
                }
            }
            finally
            {
                if (this.ParentForm != null)
                {
                    this.ParentForm.Show();
                }

                if (disposable != null)
                {
                    disposable.Dispose();
                }
            }
        }

        /// <summary>
        /// Builds a polygon from x,y pairs. Example: 6 ordinates give 3 vertices; with an odd count
        /// the last value is dropped by the integer division. Interpretations are used only when
        /// there is exactly one per vertex, otherwise vertices get none.
        /// </summary>
        private Polygon CreatePolygon(double[] ordinates, short[] interpretations)
        {
            List<LinePoint> vertices = new List<LinePoint>();
            int vertexCount = ordinates.Length / 2;

            for (int index = 0; index < vertexCount; index++)
            {
                LinePoint vertex = null;

                if (interpretations == null || interpretations.Length != vertexCount)
                {
                    vertex = new LinePoint(ordinates[2 * index], ordinates[2 * index + 1]);
                }
                else
                {
                    vertex = new LinePoint(ordinates[2 * index], ordinates[2 * index + 1], this.GetInterpretation(interpretations[index]));
                }
                vertices.Add(vertex);
            }


            return new Polygon(vertices);
        }

        /// <summary>
        /// Maps 1 to Line, 2 to Arc, 3 to Circle and every other value to Undefined.
        /// </summary>
        private Interpretations GetInterpretation(short interpretation)
        {
            switch (interpretation)
            {
                case 1:
                    {
                        return Interpretations.Line;
                    }
                case 2:
                    {
                        return Interpretations.Arc;
                    }
                case 3:
                    {
                        return Interpretations.Circle;
                    }
                default:
                    {
                        return Interpretations.Undefined;
                    }
            }
        }
        #endregion

        #region Utilities

        /// <summary>
        /// Same check as CheckSilentStatus, but a failure also shows an information message; used
        /// before each map pick.
        /// </summary>
        private bool CheckStatus()
        {
            bool status = CheckSilentStatus();

            if (!status)
            {
                MessageBox.Show(Autodesk.Map.IM.Display.AdvancedGenerateGraphic.Properties.Resources.performGraphicsGeneration, Autodesk.Map.IM.Display.AdvancedGenerateGraphic.Properties.Resources.titleInformation, MessageBoxButtons.OK, MessageBoxIcon.Information);
            }

            return status;
        }

        private void SetFocus()
        {
            if (mapInterface.IsImplemented(MapInterface.ImplementedMask.SetFocus))
            {
                mapInterface.SetFocus();
            }
        }

        /// <summary>
        /// Write-only switch for the edit controls. The four pick buttons and the search follow the
        /// value, while the text boxes also need the current viewport to be rectangular.
        /// </summary>
        public bool IsCompleteEnabled
        {
            set
            {
                this.btnChoosePoint.Enabled = this.btnChoosePolygon.Enabled = this.btnChooseWindow.Enabled = this.btnChooseGeometry.Enabled = value;
                this.tbxHeight.Enabled = this.tbxWidth.Enabled = this.tbxEasting.Enabled = this.tbxNorthing.Enabled = value & this.isRectangle;
                this.positionFinderControl.Enabled = value;
            }
        }

        /// <summary>
        /// Tests the received <paramref name="ViewportInformation"/> regarding neccessity and permission to modify it.
        /// </summary>
        /// <param name="ViewportInformation">The <see cref="Autodesk.Map.IM.Display.AdvancedGenerateGraphic.ViewportInformation"/> to test.</param>
        /// <returns>True, if the given <see cref="Autodesk.Map.IM.Display.AdvancedGenerateGraphic.ViewportInformation"/> should be updated in wide kind.
        /// False otherwise</returns>
        private bool IsViewportUpdateable(ViewportInformation ViewportInformation)
        {
            if (!this.isAdmin)
            {
                Autodesk.Map.IM.Data.Doc.Viewport systemViewport;
                if ((systemViewport = ViewportInformation.SystemViewport) != null)
                {
                    return systemViewport.IsPrivate;
                }
            }

            return true;
        }

        /// <summary>
        /// Adds an entry for each viewport returned by GetPrivateViewports, then inserts Empty at
        /// index 0. Returns the index, already shifted by one for Empty, of the viewport that was
        /// last selected in the document, or int.MinValue.
        /// </summary>
        private int FillViewports()
        {
            int lastSelectedIndex = int.MinValue;

            foreach (Autodesk.Map.IM.Data.Doc.Viewport systemViewport in document.TBConnection.Viewports.GetPrivateViewports())
            {
                // Reads the document's currently selected viewport id for the comparison below.
                Guid previouslySelectedViewport = this.GetLastSelectedViewport(this.document);

                string message = null;
                Autodesk.Map.IM.Data.Doc.Viewport viewport = systemViewport;

                if (viewport != null)
                {
                    int newIndex = int.MinValue;
                    try
                    {
                        // force is false on the first try, so an invalid polygon raises an
                        // exception instead of being accepted.
                        this.CreateViewportInfo(viewport, false, true, out newIndex);
                    }
                    catch (Exceptions.InvalidPolygonException)
                    {
                        newIndex = int.MinValue;
                        bool hasName = !(viewport == null || viewport.Name == null || viewport.Name.Length == 0);
                        // The message names the viewport, or the document when the viewport has no
                        // name.
                        message = string.Format(hasName ? Properties.Resources.invalidViewport : Properties.Resources.unknownViewport, hasName ? viewport.Name : this.document.Name);
                    }
                    catch (IMException imException)
                    {
                        // Lost-connection exceptions are rethrown and end the fill; other
                        // IMExceptions become a question to the user.
                        if (imException is EndOfFileOnCommunicationChannelException || imException is NotConnectedToDbException)
                        {
                            throw;
                        }
                        else
                        {
                            newIndex = int.MinValue;
                            bool hasName = !(viewport == null || viewport.Name == null || viewport.Name.Length == 0);

                            // An empty exception message counts as none and picks the message text
                            // without system details.
                            string innerMessage = imException.Message != null && imException.Message.Length > 0 ? imException.Message : null;

                            if (innerMessage == null)
                            {
                                message = string.Format(hasName ? Properties.Resources.invalidViewport : Properties.Resources.unknownViewport, hasName ? viewport.Name : this.document.Name);
                            }
                            else
                            {
                                message = string.Format(hasName ? Properties.Resources.invalidViewportSystem : Properties.Resources.unknownViewportSystem, hasName ? viewport.Name : this.document.Name, innerMessage);
                            }
                        }
                    }
                    finally
                    {
                        // Runs after either failure; Yes retries with force set to true and
                        // updates newIndex, No leaves the viewport out of the list. A rethrown
                        // exception leaves message null, so no question is shown.
                        if (message != null
                            && MessageBox.Show(
                                    message,
                                    Properties.Resources.titleWarning,
                                    MessageBoxButtons.YesNo,
                                    MessageBoxIcon.Question,
                                    MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                        {
                            this.CreateViewportInfo(viewport, true, true, out newIndex);
                        }
                    }

                    // Only the first match counts. Example: if the matching viewport was added at
                    // index 2, the method returns 3 after Empty is inserted.
                    if (lastSelectedIndex == int.MinValue)
                    {
                        if (viewport.ID.Equals(previouslySelectedViewport))
                        {
                            lastSelectedIndex = newIndex;
                        }
                    }
                }
            }
            // Inserting Empty at the front shifts every entry by one, hence the increment below.
            this.cbxViewport.Items.Insert(0, ViewportInformation.Empty);

            if (lastSelectedIndex != int.MinValue)
            {
                lastSelectedIndex++;
            }

            return lastSelectedIndex;
        }


        /// <summary>
        /// Returns the id of the connection's selected viewport, or Guid.Empty when there is no
        /// application or no selection.
        /// </summary>
        private Guid GetLastSelectedViewport(Autodesk.Map.IM.Data.Sys.Document document)
        {
            Guid lastSelectedViewport = Guid.Empty;
            
            if (this.topobaseApplication == null)
            {
                return lastSelectedViewport;
            }

            Autodesk.Map.IM.Data.Doc.Viewport viewport = document.TBConnection.Viewports.SelectedViewport;
            if (viewport == null)
            {
                return lastSelectedViewport;
            }

            return viewport.ID;
        }

        /// <summary>
        /// Removes and reinserts the renamed entry at the same position so the drop-down shows its
        /// new text, then reselects it. The stored index is cleared first so selection changes
        /// raised on the way skip the leaving-entry step.
        /// </summary>
        private void ViewportInfo_NameChanged(ViewportInformation viewport, string newName)
        {
            int newIndex;
            this.cbxViewport.SelectedIndex = newIndex = this.cbxViewport.Items.IndexOf(viewport);
            this.currentSelectedIndex = int.MinValue;
            this.cbxViewport.Items.RemoveAt(newIndex);
            this.cbxViewport.Items.Insert(newIndex, viewport);
            this.cbxViewport.SelectedIndex = newIndex;
        }

        /// <summary>
        /// Collects the names of all entries in the given list, or in the drop-down when null; the
        /// Empty entry is skipped.
        /// </summary>
        internal System.Collections.Generic.List<string> BuildStringCollectionFromViewportNames(IList ViewportInfosCollection, bool excludeEmpty)
        {
            List<string> viewportNames = new List<string>();

            if (ViewportInfosCollection == null)
            {
                ViewportInfosCollection = cbxViewport.Items;
            }

            foreach (ViewportInformation viewportInfo in ViewportInfosCollection)
            {
                if (viewportInfo != ViewportInformation.Empty)
                {
                    viewportNames.Add(viewportInfo.ViewportName);
                }
            }

            return viewportNames;
        }

        /// <summary>
        /// Makes the selected viewport public after a confirmation with No as default; Empty gives
        /// a message and does nothing. Users that IsViewportUpdateable rejects get an information
        /// message instead.
        /// </summary>
        private void miMakeViewportPublic_Click(object sender, EventArgs e)
        {
            try
            {
                ViewportInformation viewportInformation;
                if ((viewportInformation = this.TestAndGetSelectedViewport(false)) != null)
                {
                    if (this.IsViewportUpdateable(viewportInformation))
                    {
                        if (MessageBox.Show(Properties.Resources.reallyMakePublic, Properties.Resources.titleQuestion, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                        {
                            // The existing names are passed so MakePublic can check them against
                            // the new public viewport.
                            viewportInformation.MakePublic(topobaseApplication, this.document, BuildStringCollectionFromViewportNames(cbxViewport.Items, true));
                        }
                    }
                    else
                    {
                        MessageBox.Show(Properties.Resources.noAdmin, Properties.Resources.titleInformation, MessageBoxButtons.OK, MessageBoxIcon.Information);
                    }
                }
            }
            catch (Exceptions.InvalidPolygonException)
            {
                // An invalid polygon only shows a warning.
                MessageBox.Show(Properties.Resources.invalidViewportCoordinates, Properties.Resources.titleWarning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }
            catch (ViewportNotFoundException)
            {
                // A missing viewport shows a warning and is then rethrown to the caller.
                MessageBox.Show(Properties.Resources.viewportNotFound, Properties.Resources.titleWarning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                throw;
            }
        }

        /// <summary>
        /// Writes the selected viewport's stored record back. A NullReferenceException, as from a
        /// missing stored viewport, becomes ViewportNotFoundException, which is shown and then
        /// rethrown.
        /// </summary>
        private void miSaveViewport_Click(object sender, EventArgs e)
        {
            try
            {
                ViewportInformation viewportInformation;
                if ((viewportInformation = this.TestAndGetSelectedViewport(false)) != null)
                {
                    try
                    {
                        viewportInformation.SystemViewport.Update();
                    }
                    catch (NullReferenceException)
                    {
                        throw new ViewportNotFoundException(viewportInformation.ViewportName);
                    }
                }
            }
            catch (ViewportNotFoundException)
            {
                MessageBox.Show(Properties.Resources.viewportNotFound, Properties.Resources.titleWarning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                throw;
            }
        }

        /// <summary>
        /// True only for a non-Empty viewport that is not private.
        /// </summary>
        private bool CheckOnPublic(ViewportInformation ViewportInformation)
        {
            return ViewportInformation != Autodesk.Map.IM.Display.AdvancedGenerateGraphic.ViewportInformation.Empty && !ViewportInformation.IsPrivate;
        }

        /// <summary>
        /// Checks the names in the drop-down, skipping Empty, with an invariant case-insensitive
        /// compare. Example: "North" matches "NORTH". Null or empty input throws ArgumentException.
        /// </summary>
        private bool CheckIfViewportNameExists(string newname)
        {
            bool alreadyExits = false;

            if (newname != null && newname.Length > 0)
            {
                foreach (ViewportInformation viewport in this.cbxViewport.Items)
                {
                    if (viewport != ViewportInformation.Empty)
                    {
                        string viewportName = viewport.ViewportName;

                        if (alreadyExits = (viewportName != null && viewportName.Equals(newname, StringComparison.InvariantCultureIgnoreCase)))
                        {
                            break;
                        }
                    }
                }
            }
            else
            {
                throw new ArgumentException("Paramater must neither be null nor an empty string", "newname");
            }

            return alreadyExits;
        }

        /// <summary>
        /// Starts renaming the selected viewport; Empty gives a message. A public viewport needs
        /// the usual confirmation unless already accepted. The input box opens with the current
        /// name filled in and finishes in ViewportRenameInputBox_Executed.
        /// </summary>
        private void miRenameViewport_Click(object sender, EventArgs e)
        {
            ViewportInformation viewportInformation;
            if ((viewportInformation = this.TestAndGetSelectedViewport(false)) != null)
            {
                if ((viewportInformation.IsPrivate
                        || viewportInformation.IsAcceptChanges
                        || MessageBox.Show(
                            Properties.Resources.acceptPublicViewportChanges,
                            Properties.Resources.titleWarning,
                            MessageBoxButtons.YesNo,
                            MessageBoxIcon.Question,
                            MessageBoxDefaultButton.Button2) == DialogResult.Yes))
                {
                    Autodesk.Map.IM.Forms.Interaction.InputBox inputBox = new InputBox();
                    inputBox.Executed += ViewportRenameInputBox_Executed;
                    inputBox.ShowAsynchronous(Properties.Resources.newNameViewport, Properties.Resources.renameViewport, viewportInformation.ViewportName, -1);
                }
            }
        }

        /// <summary>
        /// Applies the entered name to the entry selected when the box returns. The length and
        /// duplicate rules match those for creating a viewport; the duplicate check also sees the
        /// entry's own current name, so keeping that name asks the duplicate question.
        /// </summary>
        private void ViewportRenameInputBox_Executed(object sender, Autodesk.Map.IM.Forms.Events.InputBoxEventArgs e)
        {
            ViewportInformation oldViewportInfo;
            if ((oldViewportInfo = this.TestAndGetSelectedViewport(false)) == null)
            {
                return;
            }

            string newViewportName = e.Value;
            // Read before saving, so the acceptance below applies only to viewports that were
            // public before the rename.
            bool wasPrivateBeforehand = oldViewportInfo.IsPrivate;

            if (newViewportName != null)
            {
                int nameLength;
                if ((nameLength = newViewportName.Length) > 0)
                {
                    bool isTooLong;
                    if ((!(isTooLong = nameLength > MaxViewportnameLength)) || (MessageBox.Show(Properties.Resources.viewportNameTooLongShorten, Properties.Resources.titleWarning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button1) == DialogResult.Yes))
                    {
                        if (isTooLong)
                        {
                            newViewportName = newViewportName.Substring(0, MaxViewportnameLength);
                        }

                        if (!this.CheckIfViewportNameExists(newViewportName) || MessageBox.Show(Properties.Resources.viewportWithSameAlreadyExists, Properties.Resources.titleWarning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                        {
                            oldViewportInfo.ViewportName = newViewportName;
                            // The new name is saved together with the list of existing names.
                            oldViewportInfo.Save(this.topobaseApplication, this.document, BuildStringCollectionFromViewportNames(cbxViewport.Items, true));

                            if (!wasPrivateBeforehand)
                            {
                                oldViewportInfo.IsAcceptChanges = true;
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Deletes the selected viewport after a confirmation whose text marks public viewports;
        /// Empty gives a message. The stored record is removed when there is one; the entry is
        /// removed from the list and Empty selected in every case, including when the record was
        /// not found.
        /// </summary>
        private void miDropViewport_Click(object sender, EventArgs e)
        {
            ViewportInformation viewportInformation;
            if ((viewportInformation = this.TestAndGetSelectedViewport(false)) != null)
            {
                if (MessageBox.Show(string.Format(Autodesk.Map.IM.Display.AdvancedGenerateGraphic.Properties.Resources.deleteViewport, (viewportInformation.IsPrivate ? string.Empty : " (" + Autodesk.Map.IM.Display.AdvancedGenerateGraphic.Properties.Resources.publicWord.ToUpperInvariant() + "!)")), Properties.Resources.titleQuestion, MessageBoxButtons.YesNo, MessageBoxIcon.Question, MessageBoxDefaultButton.Button2) == DialogResult.Yes)
                {
                    try
                    {
                        {
                            Autodesk.Map.IM.Data.Doc.Viewport systemViewport;
                            if ((systemViewport = viewportInformation.SystemViewport) != null)
                            {
                                this.document.TBConnection.Viewports.Remove(systemViewport);
                            }
                        }
                    }
                    catch (ViewportNotFoundException)
                    {
                        MessageBox.Show(Properties.Resources.viewportNotFound, Properties.Resources.titleWarning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    }
                    finally
                    {
                        // The stored index is cleared so the following selection changes do not
                        // process the removed entry as the one being left.
                        this.currentSelectedIndex = int.MinValue;
                        this.cbxViewport.Items.RemoveAt(this.cbxViewport.SelectedIndex);
                        this.cbxViewport.SelectedIndex = 0;
                        positionFinderControl.ClearPositionFinderHistory();
                    }
                }
            }
        }

        /// <summary>
        /// True when an entry is selected and it is not Empty, or it is Empty and treatEmptyAsValid
        /// is set. With showError, a false result also shows a warning.
        /// </summary>
        private bool TestOnValidSelection(bool treatEmptyAsValid, bool showError)
        {
            bool validSelection;
            ViewportInformation selectedInfo = (ViewportInformation)this.cbxViewport.SelectedItem;
            validSelection = ((selectedInfo != null) && ((selectedInfo != ViewportInformation.Empty) ? true : treatEmptyAsValid));

            if (!validSelection && showError)
            {
                MessageBox.Show(Properties.Resources.selectCreateViewportFirst, Properties.Resources.titleWarning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
            }

            return validSelection;
        }

        /// <summary>
        /// Returns the selected entry, or null when nothing is selected. When treatEmptyAsValid is
        /// false, selecting Empty shows a message and also gives null.
        /// </summary>
        private ViewportInformation TestAndGetSelectedViewport(bool treatEmptyAsValid)
        {
            ViewportInformation result;
            if ((result = (ViewportInformation)this.cbxViewport.SelectedItem) == ViewportInformation.Empty && !treatEmptyAsValid)
            {
                MessageBox.Show(
                                Properties.Resources.selectCreateViewportFirst,
                                Properties.Resources.titleInformation,
                                MessageBoxButtons.OK,
                                MessageBoxIcon.Information);
                result = null;
            }

            return result;
        }

        /// <summary>
        /// Formats with formatString and the formatting culture. Example: with format "0.###",
        /// 1234.5 becomes "1234.5".
        /// </summary>
        private string Format(double value)
        {
            return value.ToString(formatString, numberFormattingInfo);
        }

        /// <summary>
        /// Handles a change in any of the four boxes. Code writes (Tag true) skip the checks; user
        /// edits of Empty, private or accepted viewports copy the boxes into FormValues. A public
        /// viewport not yet accepted asks first: No restores the initial value, Yes marks it
        /// accepted. With nothing selected the edit is undone. Each change ends by validating the
        /// box.
        /// </summary>
        private void TextfieldChanged(object sender, EventArgs e, bool acceptNegative)
        {

            bool revertChanges;

            TextBox textFieldControl = (TextBox)sender;

            if (textFieldControl == null)
            {
                return;
            }

            object tag = textFieldControl.Tag;

            // A Tag of true marks the text as written by code; any other value is a user edit.
            if (!(tag != null && tag is bool && (bool)tag))
            {
                ViewportInformation viewportInformation;
                if ((viewportInformation = this.TestAndGetSelectedViewport(true)) != null)
                {
                    if (!((viewportInformation == ViewportInformation.Empty) || viewportInformation.IsPrivate || viewportInformation.IsAcceptChanges))
                    {
                        if (MessageBox.Show(Properties.Resources.acceptPublicViewportChanges, Properties.Resources.titleWarning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.No)
                        {
                            // InitialValues use the same order as FormValues: easting, northing,
                            // width, height.
                            double[] initialValues = viewportInformation.InitialValues;
                            string replacement;
                            if (sender == this.tbxNorthing)
                            {
                                replacement = this.Format(initialValues[1]);
                            }
                            else if (sender == this.tbxEasting)
                            {
                                replacement = this.Format(initialValues[0]);
                            }
                            else if (sender == this.tbxWidth)
                            {
                                replacement = this.Format(initialValues[2]);
                            }
                            else if (sender == this.tbxHeight)
                            {
                                replacement = this.Format(initialValues[3]);
                            }
                            else
                            {
                                throw new Exceptions.IllegalStateException("The sender is none of the four coordinate text boxes");
                            }
                            // The restored text is marked as a code write so the nested
                            // TextChanged does not ask again.
                            textFieldControl.Tag = true;
                            textFieldControl.Text = replacement;
                        }
                        else
                        {
                            viewportInformation.IsAcceptChanges = true;
                        }

                        revertChanges = false;
                    }
                    else
                    {
                        // Every box is read and validated, so FormValues reset to zeros while any
                        // box is invalid.
                        AssignFormValues(viewportInformation, true);
                        revertChanges = false;
                    }
                }
                else
                {
                    MessageBox.Show(Properties.Resources.selectCreateViewportFirst, Properties.Resources.titleWarning, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    // With nothing selected the keystroke is undone below and the stored index is
                    // cleared.
                    revertChanges = true;

                    this.currentSelectedIndex = int.MinValue;
                }

            }
            else
            {
                revertChanges = false;
            }

            if (revertChanges)
            {
                if (textFieldControl.CanUndo)
                {
                    // Undo raises TextChanged again, so it is marked as a code write.
                    textFieldControl.Tag = true;
                    textFieldControl.Undo();
                }
            }
            else
            {
                // Marks the boxes as edited; this is also set by code writes, which is why
                // cbxViewport_SelectedIndexChanged resets it.
                this.textBoxesChanged = true;
            }

            // Cleared so the next change counts as a user edit.
            textFieldControl.Tag = null;

            // Null as the field name makes the validator use the text box name.
            this.IsFieldValueValid(acceptNegative, true, (string)null, textFieldControl);
        }

        private void RoundValues(ref double[] values)
        {
            // Values are rounded to as many decimals as the connection's spatial tolerance has.
            // Example: tolerance 0.001 gives "0.001", the text after the separator is "001", so 3
            // places, and 1234.56789 becomes 1234.568. The tolerance is written in fixed-point
            // notation, so 1E-06 counts as "0.000001" (6 places).
            double spatialTolerance = this.topobaseApplication.Documents.Active.Connection.DefaultSpatialTolerance;
            string tolerance = spatialTolerance.ToString("0.###################", CultureInfo.InvariantCulture);
            int decimalCount = 0;
            decimalCount = tolerance.IndexOf(".");
            if (decimalCount < 0)
            {
                decimalCount = tolerance.IndexOf(",");
            }

            // Steps past the separator so Substring keeps only the fractional digits.
            decimalCount++;

            tolerance = tolerance.Substring(decimalCount);
            int decimalPlaceCount = tolerance.Length;

            for (int index = 0; index < values.Length; index++)
            {
                // Each of the four values is rounded to that many decimal places.
                values[index] = Autodesk.Map.IM.Math.Calculations.Round(values[index], decimalPlaceCount);
            }
        }

        /// <summary>
        /// Easting accepts negative values.
        /// </summary>
        private void tbxEasting_TextChanged(object sender, EventArgs e)
        {
            this.TextfieldChanged(sender, e, true);
        }

        /// <summary>
        /// Northing accepts negative values.
        /// </summary>
        private void tbxNorthing_TextChanged(object sender, EventArgs e)
        {
            this.TextfieldChanged(sender, e, true);
        }

        /// <summary>
        /// Width must be positive.
        /// </summary>
        private void tbxWidth_TextChanged(object sender, EventArgs e)
        {
            this.TextfieldChanged(sender, e, false);
        }

        /// <summary>
        /// Height must be positive.
        /// </summary>
        private void tbxHeight_TextChanged(object sender, EventArgs e)
        {
            this.TextfieldChanged(sender, e, false);
        }

        /// <summary>
        /// Starts a centre-point pick after the permission check shared by all pick buttons.
        /// </summary>
        private void btnChoosePoint_Click(object sender, EventArgs e)
        {
            bool startSelection = true;
            ViewportInformation viewportInformation;
            if ((viewportInformation = this.TestAndGetSelectedViewport(true)) != null)
            {
                // startSelection is set to IsPrivate only when the entry is not Empty, so
                // IsAcceptChanges is set only for a public viewport the user agreed to change.
                if ((viewportInformation == ViewportInformation.Empty) || (startSelection = viewportInformation.IsPrivate) || viewportInformation.IsAcceptChanges || (MessageBox.Show(Properties.Resources.acceptPublicViewportChanges, Properties.Resources.titleWarning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Yes))
                {
                    if (!startSelection)
                    {
                        viewportInformation.IsAcceptChanges = true;
                    }
                    this.ChooseCenterPoint();
                }
            }
        }


        /// <summary>
        /// Starts picking an existing map geometry after the same permission check as the other
        /// pick buttons.
        /// </summary>
        private void btnChooseGeometry_Click(object sender, EventArgs e)
        {

            bool startSelection = true;
            ViewportInformation viewportInformation;
            if ((viewportInformation = this.TestAndGetSelectedViewport(true)) != null)
            {
                if ((viewportInformation == ViewportInformation.Empty) || (startSelection = viewportInformation.IsPrivate) || viewportInformation.IsAcceptChanges || (MessageBox.Show(Properties.Resources.acceptPublicViewportChanges, Properties.Resources.titleWarning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Yes))
                {
                    if (!startSelection)
                    {
                        viewportInformation.IsAcceptChanges = true;
                    }
                    this.ChooseGeometry();
                }
            }
        }

        /// <summary>
        /// Starts drawing a polygon after the same permission check as the other pick buttons.
        /// </summary>
        private void btnChoosePolygon_Click(object sender, EventArgs e)
        {
            bool startSelection = true;
            ViewportInformation viewportInformation;
            if ((viewportInformation = this.TestAndGetSelectedViewport(true)) != null)
            {
                if ((viewportInformation == ViewportInformation.Empty) || (startSelection = viewportInformation.IsPrivate) || viewportInformation.IsAcceptChanges || (MessageBox.Show(Autodesk.Map.IM.Display.AdvancedGenerateGraphic.Properties.Resources.acceptPublicViewportChanges, Properties.Resources.titleWarning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Yes))
                {
                    if (!startSelection)
                    {
                        viewportInformation.IsAcceptChanges = true;
                    }
                    this.ChooseWindowOrPolygon(false);
                }
            }
        }

        /// <summary>
        /// Enables or disables all four coordinate boxes together.
        /// </summary>
        private void SetTextFields(bool enabled)
        {
            this.tbxEasting.Enabled = enabled;
            this.tbxHeight.Enabled = enabled;
            this.tbxNorthing.Enabled = enabled;
            this.tbxWidth.Enabled = enabled;
        }

        /// <summary>
        /// Starts drawing a rectangle after the same permission check as the other pick buttons.
        /// </summary>
        private void btnChooseWindow_Click(object sender, EventArgs e)
        {
            bool startSelection = true;
            ViewportInformation viewportInformation;
            if ((viewportInformation = this.TestAndGetSelectedViewport(true)) != null)
            {
                if ((viewportInformation == ViewportInformation.Empty) || (startSelection = viewportInformation.IsPrivate) || viewportInformation.IsAcceptChanges || (MessageBox.Show(Autodesk.Map.IM.Display.AdvancedGenerateGraphic.Properties.Resources.acceptPublicViewportChanges, Properties.Resources.titleWarning, MessageBoxButtons.YesNo, MessageBoxIcon.Warning, MessageBoxDefaultButton.Button2) == DialogResult.Yes))
                {
                    if (!startSelection)
                    {
                        viewportInformation.IsAcceptChanges = true;
                    }
                    this.ChooseWindowOrPolygon(true);
                }
            }
        }

        #region value validators

        /// <summary>
        /// Validates northing, allowing negatives; the label text names the field in errors.
        /// </summary>
        private bool IsNorthingValid(bool handleError)
        {
            double dummy;
            return IsNorthingValid(handleError, out dummy);
        }

        private bool IsNorthingValid(bool handleError, out double validatedValue)
        {
            return IsFieldValueValid(true, handleError, lblNorthing.Text, tbxNorthing, out validatedValue);
        }

        /// <summary>
        /// Validates easting, allowing negatives.
        /// </summary>
        private bool IsEastingValid(bool handleError)
        {
            double dummy;
            return IsEastingValid(handleError, out dummy);

        }

        private bool IsEastingValid(bool handleError, out double validatedValue)
        {
            return IsFieldValueValid(true, handleError, lblEasting.Text, tbxEasting, out validatedValue);
        }

        /// <summary>
        /// Both boxes are validated before the results are combined, so both error icons are
        /// updated even when the first value fails.
        /// </summary>
        private bool IsNorthingEastingValid(bool handleError, out double validatedNorthingValue, out double validatedEastingValue)
        {
            bool isNorthingValid = IsNorthingValid(handleError, out validatedNorthingValue);
            bool isEastingValid = IsEastingValid(handleError, out validatedEastingValue);
            if (isNorthingValid)
            {
                return isEastingValid;
            }
            return false;
        }

        private bool IsFieldValueValid(bool acceptNegative, bool handleError, string controlName, TextBox textBoxControl)
        {
            double dummy;
            return this.IsFieldValueValid(acceptNegative, handleError, controlName, textBoxControl, out dummy);
        }

        /// <summary>
        /// True only when the regex match covers the whole text. Example: for "12." the pattern
        /// matches "12", length 2 against 3, so false. Null or empty text throws ArgumentException.
        /// </summary>
        private bool IsCompleteMatch(Regex validatingRegEx, string toTest)
        {
            bool result;
            if (toTest != null && toTest.Length > 0)
            {
                Match match = validatingRegEx.Match(toTest);

                // success means, it matched in principle
                // length means, it's not a special case like "123.345.234"
                result = match.Success && match.Length == toTest.Length;
            }
            else
            {
                throw new ArgumentException("Parameter toTest must neither be null nor an emtpy string", "toTest");
            }

            return result;
        }

        /// <summary>
        /// Parses the box with validParsingStyle and the parsing culture. A value that does not
        /// parse, or one that is not above zero when negatives are not accepted, gives NaN and
        /// false. Example: "0" in the width box is rejected, while "-3" in the northing box is
        /// accepted. With handleError the error icon is set or cleared to match.
        /// </summary>
        private bool IsFieldValueValid(bool acceptNegative, bool handleError, string fieldName, TextBox textBoxControl, out double validatedValue)
        {
            if (textBoxControl == null)
            {
                throw new ArgumentNullException("textBoxControl");
            }
            else if (fieldName == null || fieldName.Length == 0)
            {
                // Without a field name, the text box name is used.
                fieldName = textBoxControl.Name;
            }

            // need to fix culture problems manually
            double doubleValue;

            if (double.TryParse(textBoxControl.Text, validParsingStyle, this.numberParsingInfo, out doubleValue) && (acceptNegative || doubleValue > 0))
            {
                validatedValue = doubleValue;
            }
            else
            {
                validatedValue = double.NaN;
            }

            if (handleError)
            {
                defaultErrorProvider.SetError(textBoxControl, double.IsNaN(validatedValue) ? acceptNegative ? Autodesk.Map.IM.Display.AdvancedGenerateGraphic.Properties.Resources.noValidNumber : Autodesk.Map.IM.Display.AdvancedGenerateGraphic.Properties.Resources.noValidPositiveNumber : string.Empty);
            }

            return !double.IsNaN(validatedValue);
        }

        private bool IsWidthValid(bool handleError)
        {
            double dummy;
            return this.IsWidthValid(handleError, out dummy);
        }

        /// <summary>
        /// Width must be greater than zero.
        /// </summary>
        private bool IsWidthValid(bool handleError, out double validatedValue)
        {
            return this.IsFieldValueValid(false, handleError, lblWidth.Text, tbxWidth, out validatedValue);
        }

        private bool IsHeightValid(bool handleError)
        {
            double dummy;
            return IsHeightValid(handleError, out dummy);
        }

        /// <summary>
        /// Height must be greater than zero.
        /// </summary>
        private bool IsHeightValid(bool handleError, out double validatedValue)
        {
            return IsFieldValueValid(false, handleError, lblHeight.Text, tbxHeight, out validatedValue);
        }

        /// <summary>
        /// Like IsNorthingEastingValid, both boxes are checked first so both error icons reflect
        /// their own value.
        /// </summary>
        private bool IsWidthHeightValid(bool handleError, out double validatedWidthValue, out double validatedHeightValue)
        {
            bool isWidthValid = this.IsWidthValid(handleError, out validatedWidthValue);
            bool isHeightValid = IsHeightValid(handleError, out validatedHeightValue);
            if (isWidthValid)
            {
                return isHeightValid;
            }

            return false;
        }


        #endregion

        #region validators
        /// <summary>
        /// Never cancels, so focus can always leave the box; the result is kept in Tag for
        /// EastingValidated.
        /// </summary>
        private void ValidateEasting(object sender, CancelEventArgs e)
        {
            e.Cancel = false;
            ((TextBox)sender).Tag = IsEastingValid(true);
        }

        /// <summary>
        /// Never cancels; the result is kept in Tag for NorthingValidated.
        /// </summary>
        private void ValidateNorthing(object sender, CancelEventArgs e)
        {
            e.Cancel = false;
            ((TextBox)sender).Tag = IsNorthingValid(true);
        }

        /// <summary>
        /// Never cancels; the result is kept in Tag for WidthValidated.
        /// </summary>
        private void ValidateWidth(object sender, CancelEventArgs e)
        {
            e.Cancel = false;
            ((TextBox)sender).Tag = IsWidthValid(true);
        }

        /// <summary>
        /// Never cancels; the result is kept in Tag for HeightValidated.
        /// </summary>
        private void ValidateHeight(object sender, CancelEventArgs e)
        {
            e.Cancel = false;
            ((TextBox)sender).Tag = IsHeightValid(true);
        }

        #endregion

        #region validated interceptors
        /// <summary>
        /// Clears the error only when validation succeeded; Tag is reset afterwards so later text
        /// changes count as user edits.
        /// </summary>
        private void EastingValidated(object sender, EventArgs e)
        {
            object tag = ((TextBox)sender).Tag;
            if (tag != null && tag is bool && (bool)tag)
            {
                defaultErrorProvider.SetError(tbxEasting, "");
            }
            ((TextBox)sender).Tag = null;
        }

        /// <summary>
        /// Clears the northing error when validation succeeded, then resets Tag.
        /// </summary>
        private void NorthingValidated(object sender, EventArgs e)
        {
            object tag = ((TextBox)sender).Tag;
            if (tag != null && tag is bool && (bool)tag)
            {
                defaultErrorProvider.SetError(this.tbxNorthing, "");
            }
            ((TextBox)sender).Tag = null;
        }

        /// <summary>
        /// Clears the width error when validation succeeded, then resets Tag.
        /// </summary>
        private void WidthValidated(object sender, EventArgs e)
        {
            object tag = ((TextBox)sender).Tag;
            if (tag != null && tag is bool && (bool)tag)
            {
                defaultErrorProvider.SetError(this.tbxWidth, "");
            }
            ((TextBox)sender).Tag = null;
        }

        /// <summary>
        /// Clears the height error when validation succeeded, then resets Tag.
        /// </summary>
        private void HeightValidated(object sender, EventArgs e)
        {
            object tag = ((TextBox)sender).Tag;
            if (tag != null && tag is bool && (bool)tag)
            {
                defaultErrorProvider.SetError(this.tbxHeight, "");
            }
            ((TextBox)sender).Tag = null;
        }
        #endregion

        /// <summary>
        /// Converts text to a number with the parsing rules. Null, empty or blank text gives 0 and
        /// counts as valid; unparsable text gives returnIfInvalid and reports false.
        /// </summary>
        private double SaveConvert(string textToConvert, int returnIfInvalid, out bool conversionWasValid)
        {
            if (textToConvert == null || textToConvert.Trim().Length == 0)
            {
                conversionWasValid = true;
                return 0;
            }

            // need to fix culture problems manually

            double returnValue;

            if (double.TryParse(textToConvert, validParsingStyle, this.numberParsingInfo, out returnValue))
            {
                conversionWasValid = true;
            }
            else
            {
                conversionWasValid = false;
                returnValue = returnIfInvalid;
            }

            return returnValue;
        }

        /// <summary>
        /// Copies the four boxes into the entry's FormValues. With doValidation the values come
        /// from the validators without error icons: if all four are valid they are stored,
        /// otherwise FormValues become zeros (Empty is left unchanged). Without validation,
        /// unparsable text becomes 0 and the values are always stored.
        /// </summary>
        private void AssignFormValues(ViewportInformation viewportInfo, bool doValidation)
        {
            bool validationResult;

            // These conversions run only without validation; with it, the validators below set the
            // values.
            double easting = doValidation ? 0 : this.SaveConvert(this.tbxEasting.Text, 0, out validationResult);
            double northing = doValidation ? 0 : this.SaveConvert(this.tbxNorthing.Text, 0, out validationResult);
            double width = doValidation ? 0 : this.SaveConvert(this.tbxWidth.Text, 0, out validationResult);
            double height = doValidation ? 0 : this.SaveConvert(this.tbxHeight.Text, 0, out validationResult);

            if (!doValidation || this.IsNorthingEastingValid(false, out northing, out easting) && this.IsWidthHeightValid(false, out width, out height))
            {
                viewportInfo.FormValues = new double[] { easting, northing, width, height };
                // Stores the entry's shape in isRectangle, which IsCompleteEnabled reads, and
                // enables the boxes only for rectangles.
                this.tbxEasting.Enabled = this.tbxNorthing.Enabled = this.tbxWidth.Enabled = this.tbxHeight.Enabled = isRectangle = viewportInfo.IsRectangle;
            }
            else
            {
                double[] resetValues = new double[]{0.0, 0.0, 0.0, 0.0};
                if (viewportInfo != ViewportInformation.Empty)
                {
                    viewportInfo.FormValues = resetValues;
                }
            }
        }

        /// <summary>
        /// Gets whether any viewport has been selected or not
        /// </summary>
        public bool IsViewportSelected
        {
            // True for any selection, including the Empty entry at index 0.
            get
            {
                return this.cbxViewport.SelectedIndex >= 0;
            }
        }

        /// <summary>
        /// Gets whether any created viewport has been selected or not.
        /// </summary>
        public bool IsCurrentViewportEmpty
        {
            // True only when the Empty entry is selected; no selection gives false.
            get
            {
                ViewportInformation viewport;
                if ((viewport = (ViewportInformation)this.cbxViewport.SelectedItem) != null)
                {
                    return viewport == ViewportInformation.Empty;
                }

                return false;
            }
        }

        /// <summary>
        /// Treats a box as default when blank or equal to the formatted zero, compared
        /// case-insensitively.
        /// </summary>
        private bool IsWidthHeightDefaultCoordinates()
        {
            string textFieldText;
            return (textFieldText = this.tbxWidth.Text.Trim()).Length == 0
                || textFieldText.Equals(this.Format(0), StringComparison.InvariantCultureIgnoreCase)
                    && ((textFieldText = this.tbxHeight.Text.Trim()).Length == 0 || textFieldText.Equals(this.Format(0), StringComparison.InvariantCultureIgnoreCase));
        }
        /// <summary>
        /// Same test for northing and easting.
        /// </summary>
        private bool IsNorthingEastingDefaultCoordinates()
        {
            string textFieldText;
            return (textFieldText = this.tbxNorthing.Text.Trim()).Length == 0
                || textFieldText.Equals(this.Format(0), StringComparison.InvariantCultureIgnoreCase)
                    && ((textFieldText = this.tbxEasting.Text.Trim()).Length == 0 || textFieldText.Equals(this.Format(0), StringComparison.InvariantCultureIgnoreCase));
        }
        /// <summary>
        /// Checks whether the coordinate input is empty or all coordinate boxes empty or set to zero.
        /// </summary>
        internal bool IsDefaultCoordinates
        {
            // Used by cbxViewport_SelectedIndexChanged to skip error icons on an untouched Empty
            // entry.
            get
            {
                return IsWidthHeightDefaultCoordinates() && IsNorthingEastingDefaultCoordinates();
            }
        }

        /// <summary>
        /// Gets whether the form values matches the needed criterias or not.
        /// </summary>
        /// <remarks>
        /// This method also represents the error state of all validators in the way that 
        /// it sets the error states, too. This is even reflexed in the way that
        /// it first checks the width and height items and then the northing and easting
        /// part, so if in those both cases an error occur the error state in the northing
        /// and easting part otherwise could be missing and the user may see no errors 
        /// in the user interface.
        /// </remarks>
        public bool IsFormValuesValid
        {
            // With && the northing and easting check runs only when width and height are both
            // valid.
            get
            {
                double dummyWidthValue, dummyHeightValue, dummyNorthingValue, dummyEastingValue;
                return this.IsWidthHeightValid(true, out dummyWidthValue, out dummyHeightValue) && IsNorthingEastingValid(true, out dummyNorthingValue, out dummyEastingValue);
            }
        }
        /// <summary>
        /// Gets the current selected viewport. If currently no viewport is selected, the 
        /// selection is set to the empty viewport (see <see cref="Autodesk.Map.IM.Display.AdvancedGenerateGraphic.ViewportInformation.Empty"/>).
        /// If the current selected viewport is the empty viewport, a new viewport will be created 
        /// out of the current user input.
        /// </summary>
        [Browsable(false)]
        public ViewportInformation ActiveViewport
        {
            // Reading this property can change the control: when Empty is selected, the current
            // boxes become a new stored viewport that is added and selected. No selection returns
            // null.
            get
            {
                ViewportInformation viewportInformation = cbxViewport.SelectedItem as ViewportInformation;
                ViewportInformation viewport = viewportInformation;

                if ((viewportInformation != null && viewport == ViewportInformation.Empty))
                {
                    int dummyIndex = 0;
                    viewport = this.CreateViewportInfo((string)null, true, out dummyIndex);

                    // Cleared so the selection change does not treat Empty as the entry being
                    // left, which could create a second viewport from the same boxes.
                    this.currentSelectedIndex = int.MinValue;

                    this.cbxViewport.SelectedIndex = dummyIndex;
                }

                return viewport;
            }
        }

        /// <summary>
        /// <para>Gets viewports created by the user as collection.</para>
        /// <para>Note: Created viewport are nor containing often public nor private viewport dedicated to this
        /// TopoBase document.</para>
        /// </summary>
        [Browsable(false)]
        public List<ViewportInformation> Viewports
        {
            // Returns a new list of every entry except Empty, in drop-down order.
            get
            {
                List<ViewportInformation> result = new List<ViewportInformation>(this.cbxViewport.Items.Count);

                foreach (ViewportInformation viewport in this.cbxViewport.Items)
                {
                    if (viewport != ViewportInformation.Empty)
                    {
                        result.Add(viewport);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Prepares the menu each time it opens; the menu stays closed when nothing is selected.
        /// Making public needs a non-Empty entry whose stored viewport is missing or private;
        /// rename and drop need IsViewportUpdateable. For Empty, the pick controls are enabled but
        /// the text boxes are switched off.
        /// </summary>
        private void ContextMenuPopup(object sender, CancelEventArgs e)
        {
            ViewportInformation viewportInformation;
            e.Cancel = (viewportInformation = this.TestAndGetSelectedViewport(true)) == null;

            if (!e.Cancel)
            {
                bool isEmpty;
                bool viewportEditable = !(isEmpty = (viewportInformation == ViewportInformation.Empty)) && IsViewportUpdateable(viewportInformation);

                this.miMakeViewportPublic.Enabled = !isEmpty && ((viewportInformation.SystemViewport == null) || viewportInformation.SystemViewport.IsPrivate);
                this.miDropVP.Enabled = this.miRenameVP.Enabled = viewportEditable;
                this.IsCompleteEnabled = isEmpty ? true : viewportEditable;

                if (isEmpty)
                {
                    this.SetTextFields(false);
                }
            }
        }

        #endregion
    }
}
