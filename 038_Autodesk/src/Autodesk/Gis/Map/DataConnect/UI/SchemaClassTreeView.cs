/*
 * A tree-list of schema, class and geometry rows with check boxes, with queries over their check
 * state, a floating show/hide-geometry button and a one-second debounce timer. Callers add schemas
 * with AddSchema, classes under them with AddFeatureClass and geometry rows with AddGeometry.
 * Hovering a feature class that has children places the button over that row, with the button's
 * Tag holding the row, and SetGrometryButtonText paints a caption that depends on whether the row
 * is expanded. Wheel, scroll-end and resize events start the timer, and its tick stops it and
 * raises BeginLoadClassDefinitions once.
 */
namespace Autodesk.Gis.Map.DataConnect.UI;

using System;
using System.Collections.Generic;
using System.Drawing;
using System.Runtime.CompilerServices;
using System.Threading;
using System.Windows.Forms;

using Autodesk.Gis.Map.HiPPI;
using Autodesk.Gis.Map.DataConnect.UI;
using Autodesk.Gis.Map.DataConnect.UI.UIRes;



public partial class SchemaClassTreeView : GenericTreeListView {
    /// <summary>
    /// Backing delegate for BeginLoadClassDefinitions; it is null while nobody subscribes.
    /// </summary>
    private EventHandler m_BeginLoadClassDefinitions;
    
    /// <summary>
    /// Debounce timer: input events restart it, and OnTimer_Tick stops it before raising the event.
    /// </summary>
    private System.Windows.Forms.Timer _timer;
    
    /// <summary>
    /// One button shared by all rows; its Tag is the row it currently serves, or null while it is
    /// hidden.
    /// </summary>
    private Button m_ShowGeometryButton;
    
    /// <summary>
    /// Button height: 20 pixels times the monitor's horizontal DPI scale, so a scale of 1.5 gives
    /// 30.
    /// </summary>
    private int m_perferButtonHeight;
    
    public SchemaClassTreeView() {
        m_perferButtonHeight = Convert.ToInt32(HiDpi.GetMonitorDpiXScale(new IntPtr(0)) * 20);
        this._timer = new System.Windows.Forms.Timer();
        this._timer.Interval = 1000;
        this._timer.Tick += new EventHandler(this.OnTimer_Tick);
        this.m_ShowGeometryButton = new Button();
        // As a child of the view, the button's bounds are in the view's client coordinates, which
        // the pointer checks compare against.
        this.m_ShowGeometryButton.Parent = this;
        this.m_ShowGeometryButton.Height = this.m_perferButtonHeight;
        this.m_ShowGeometryButton.FlatStyle = FlatStyle.Flat;
        this.m_ShowGeometryButton.Visible = false;
        this.m_ShowGeometryButton.BackColor = Color.FromArgb(209, 235, 250);
        this.m_ShowGeometryButton.Click += new EventHandler(this.OnGeometryButtonClicked);
        this.m_ShowGeometryButton.MouseLeave += new EventHandler(this.OnGeometryButtonMouseLeave);
        this.m_ShowGeometryButton.MouseMove += new MouseEventHandler(this.OnGeometryButtonMouseMove);
        this.m_ShowGeometryButton.MouseDown += new MouseEventHandler(this.OnGeometryButtonMouseDown);
        this.m_ShowGeometryButton.LostFocus += new EventHandler(this.OnGeometryButtonLostFocus);
    }
    
    /// <summary>
    /// Schema rows show their check box after the icon and use a bold copy of their font. No
    /// check-state handler is attached here, unlike class and geometry rows, and null is ignored.
    /// </summary>
    public void AddSchema(SchemaClassTreeViewItem lvi) {
        if (lvi != null) {
            lvi.ItemCheckBox.Visible = true;
            lvi.CheckBoxBeforeIcon = false;
            lvi.Font = new Font(lvi.Font, FontStyle.Bold);
            this.Add(lvi);
        }
    }
    
    /// <summary>
    /// The handler is subscribed on every call, so adding the same class twice subscribes it twice.
    /// </summary>
    public void AddFeatureClass(SchemaClassTreeViewItem schemaLvi, SchemaClassTreeViewItem classLvi) {
        if (schemaLvi != null && classLvi != null) {
            schemaLvi.Add(classLvi);
            classLvi.ItemCheckBox.Visible = true;
            classLvi.CheckBoxBeforeIcon = true;
            classLvi.CheckBoxCheckStateChanged += new EventHandler(this.OnItemCheckBoxCheckStateChanged);
        }
    }
    
    public void AddGeometry(SchemaClassTreeViewItem classItem, SchemaClassTreeViewItem geometryItem) {
        // The call is silently ignored unless classItem is a feature class and geometryItem is a
        // geometry.
        if (classItem != null && geometryItem != null && classItem.IsFeatureClass && geometryItem.IsGeometry) {
            classItem.Add(geometryItem);
            geometryItem.ItemCheckBox.Visible = true;
            geometryItem.CheckBoxBeforeIcon = true;
            geometryItem.CheckBoxCheckStateChanged += new EventHandler(this.OnItemCheckBoxCheckStateChanged);
        }
    }
    
    /// <summary>
    /// A second feature class clears the flag and stops the scan, so only exactly one gives true;
    /// no items gives false.
    /// </summary>
    public bool HasOnlyOneFeatureClass() {
        var foundfc = false;
        {
            var i = 0;
            if (0 < this.Items.Count) {
                do {
                    var lvItem = (SchemaClassTreeViewItem)(object)this.Items[i];
                    if (lvItem.IsFeatureClass) {
                        if (true == foundfc) {
                            foundfc = false;
                            break;
                        }
                        foundfc = true;
                    }
                    i += 1;
                } while (i < this.Items.Count);
            }
        }
        return foundfc;
    }
    
    /// <summary>
    /// Only enabled schema rows are checked here; other rows are not set directly.
    /// </summary>
    public void SelectAll() {
        {
            var i = 0;
            if (0 < this.Items.Count) {
                do {
                    var lvItem = (SchemaClassTreeViewItem)(object)this.Items[i];
                    if (lvItem.IsSchema && lvItem.Enabled) {
                        lvItem.ItemCheckBox.CheckState = CheckState.Checked;
                    }
                    i += 1;
                } while (i < this.Items.Count);
            }
        }
    }
    
    /// <summary>
    /// Unlike SelectAll, disabled schema rows are unchecked too.
    /// </summary>
    public void DeselectAll() {
        {
            var i = 0;
            if (0 < this.Items.Count) {
                do {
                    var lvItem = (SchemaClassTreeViewItem)(object)this.Items[i];
                    if (lvItem.IsSchema) {
                        lvItem.ItemCheckBox.CheckState = CheckState.Unchecked;
                    }
                    i += 1;
                } while (i < this.Items.Count);
            }
        }
    }
    
    /// <summary>
    /// Disabled rows are skipped and an empty list counts as all selected. Every other row of any
    /// type must be fully Checked; Indeterminate fails.
    /// </summary>
    public bool AreAllSelected() {
        {
            var i = 0;
            if (0 < this.Items.Count) {
                do {
                    var lvItem = (SchemaClassTreeViewItem)(object)this.Items[i];
                    if (lvItem.Enabled && lvItem.ItemCheckBox.CheckState != CheckState.Checked) {
                        return false;
                    }
                    i += 1;
                } while (i < this.Items.Count);
            }
        }
        return true;
    }
    
    /// <summary>
    /// Indeterminate counts as selected. A collapsed schema that is not unchecked contributes its
    /// enabled, not-unchecked children. An expanded schema adds nothing itself, while feature class
    /// rows in Items are added directly.
    /// </summary>
    public List<SchemaClassTreeViewItem> GetSelectedFeatureClass() {
        var selectedFeatureClasses = new List<SchemaClassTreeViewItem>();
        {
            var i = 0;
            var items = this.Items;
            while (i < items.Count) {
                var lvItem = (SchemaClassTreeViewItem)(object)items[i];
                if (lvItem.Enabled) {
                    if (!lvItem.IsExpanded && lvItem.IsSchema && lvItem.ItemCheckBox.CheckState != CheckState.Unchecked) {
                        foreach (SchemaClassTreeViewItem child in lvItem.Children) {
                            if (child.Enabled && child.ItemCheckBox.CheckState != CheckState.Unchecked) {
                                selectedFeatureClasses.Add(child);
                            }
                        }
                    } else if (lvItem.IsFeatureClass && lvItem.ItemCheckBox.CheckState != CheckState.Unchecked) {
                        selectedFeatureClasses.Add(lvItem);
                    }
                }
                i += 1;
            }
        }
        return selectedFeatureClasses;
    }
    
    /// <summary>
    /// Every feature class row, whatever its enabled or check state.
    /// </summary>
    public List<SchemaClassTreeViewItem> GetFeatureClass() {
        var featureClasses = new List<SchemaClassTreeViewItem>();
        {
            var i = 0;
            if (0 < this.Items.Count) {
                do {
                    var lvItem = (SchemaClassTreeViewItem)(object)this.Items[i];
                    if (lvItem.IsFeatureClass) {
                        featureClasses.Add(lvItem);
                    }
                    i += 1;
                } while (i < this.Items.Count);
            }
        }
        return featureClasses;
    }
    
    /// <summary>
    /// True as soon as any enabled schema or feature class row is checked or indeterminate; several
    /// selected rows also give true.
    /// </summary>
    public bool IsOneFeatureClassSelected() {
        {
            var i = 0;
            if (0 < this.Items.Count) {
                do {
                    var lvItem = (SchemaClassTreeViewItem)(object)this.Items[i];
                    if (lvItem.Enabled && (lvItem.IsFeatureClass || lvItem.IsSchema) && lvItem.ItemCheckBox.CheckState != CheckState.Unchecked) {
                        return true;
                    }
                    i += 1;
                } while (i < this.Items.Count);
            }
        }
        return false;
    }
    
    /// <summary>
    /// Empty when check boxes are off; otherwise the CheckedItemsEx entries whose Type is Class.
    /// </summary>
    public List<SchemaClassTreeViewItem> CheckedClassItems {
        get {
            var classItems = new List<SchemaClassTreeViewItem>();
            if (this.CheckBoxes) {
                var iter = this.CheckedItemsEx.GetEnumerator();
                if (iter.MoveNext()) {
                    do {
                        var schemaItem = (SchemaClassTreeViewItem)(object)iter.Current;
                        if (schemaItem.Type == SchemaClassTreeViewItem.ItemType.Class) {
                            classItems.Add(schemaItem);
                        }
                    } while (iter.MoveNext());
                }
            }
            return classItems;
        }
    }
    
    protected override void OnMouseWheel(MouseEventArgs e) {
        base.OnMouseWheel(e);
        // Stop and Start restart the interval, so the event fires one second after the last wheel
        // notch.
        this._timer.Stop();
        this._timer.Start();
    }
    
    protected override void OnMouseClick(MouseEventArgs e) {
        this.SetGrometryButtonText();
        base.OnMouseClick(e);
    }
    
    /// <summary>
    /// Only Start here, with no Stop as in the wheel and resize handlers.
    /// </summary>
    protected override void OnVerticalScrollEnd(ScrollEventArgs e) {
        base.OnVerticalScrollEnd(e);
        this._timer.Start();
    }
    
    protected override void OnResize(EventArgs e) {
        base.OnResize(e);
        this._timer.Stop();
        this._timer.Start();
    }
    
    protected override void OnMouseMove(MouseEventArgs e) {
        // While the pointer is on the button, the base handler is skipped, so the row beneath
        // keeps its hover state.
        if (!this.IsMouseOnGeometryButton()) {
            base.OnMouseMove(e);
            var itemHt = (SchemaClassTreeViewItem)(object)this.GetHoveringItem();
            if (itemHt != null && itemHt.IsFeatureClass && itemHt.Children.Count > 0) {
                // The button is repositioned only when hidden or tied to another row, which avoids
                // redrawing on every move over the same row.
                if (!this.m_ShowGeometryButton.Visible || this.m_ShowGeometryButton.Tag != (object)itemHt) {
                    this.ShowGeometryButton(itemHt);
                    this.SetGrometryButtonText();
                }
            } else {
                // A pointer still inside the button's vertical band, such as one moving sideways
                // toward it, keeps the button shown.
                if (!this.IsMouseAlignWithGeometryButton()) {
                    this.HideGeometryButton();
                }
            }
        }
    }
    
    protected override void OnMouseLeave(EventArgs e) {
        // Moving from the view onto its child button raises MouseLeave on the view; this check
        // keeps the button from being hidden then.
        if (!this.IsMouseOnGeometryButton()) {
            this.HideGeometryButton();
            base.OnMouseLeave(e);
        }
    }
    
    /// <summary>
    /// Zero bounds and a null Tag make SetGrometryButtonText return early and let OnMouseMove show
    /// the button again for the next row.
    /// </summary>
    protected virtual void HideGeometryButton() {
        if (this.m_ShowGeometryButton != null) {
            this.m_ShowGeometryButton.Hide();
            this.m_ShowGeometryButton.Bounds = new Rectangle(0, 0, 0, 0);
            this.m_ShowGeometryButton.Tag = null;
        }
    }
    
    /// <summary>
    /// Leaving onto a row only repaints the caption. Leaving onto empty space hides the button,
    /// restores the hovered row and repaints the view at once through Invalidate followed by
    /// Update.
    /// </summary>
    protected virtual void OnGeometryButtonMouseLeave(object sender, EventArgs e) {
        var mousePT = Cursor.Position;
        mousePT = this.PointToClient(mousePT);
        var hitTest = this.HitTest(mousePT);
        if (hitTest != null && hitTest.Item != null) {
            this.SetGrometryButtonText();
        } else {
            // A null hit test and a hit test that returned no item are both handled here.
            if (hitTest == null || hitTest.Item == null) {
                this.HideGeometryButton();
                this.RestoreHoveredItem();
                base.Invalidate();
                base.Update();
            }
        }
    }
    
    /// <summary>
    /// The button's mouse and focus handlers redraw the caption that SetGrometryButtonText paints
    /// onto it.
    /// </summary>
    protected virtual void OnGeometryButtonMouseMove(object sender, MouseEventArgs e) {
        this.SetGrometryButtonText();
    }
    
    protected virtual void OnGeometryButtonMouseDown(object sender, MouseEventArgs e) {
        this.SetGrometryButtonText();
    }
    
    protected virtual void OnGeometryButtonLostFocus(object sender, EventArgs e) {
        this.SetGrometryButtonText();
    }
    
    /// <summary>
    /// Expanding or collapsing flips the caption between its show and hide texts.
    /// </summary>
    protected override void OnItemExpanded(object sender, EventArgs e) {
        this.SetGrometryButtonText();
        base.OnItemExpanded(sender, e);
    }
    
    protected override void OnItemCollapsed(object sender, EventArgs e) {
        this.SetGrometryButtonText();
        base.OnItemCollapsed(sender, e);
    }
    
    protected void OnTimer_Tick(object sender, EventArgs e) {
        // Stopping first makes each tick one-shot until another input event starts the timer.
        this._timer.Stop();
        this.raise_BeginLoadClassDefinitions(this, e);
    }
    
    protected bool IsMouseOnGeometryButton() {
        var scrnPt = Cursor.Position;
        scrnPt = this.PointToClient(scrnPt);
        // Bounds are inclusive and in client coordinates. After HideGeometryButton the zero bounds
        // match only the point (0,0).
        if (this.m_ShowGeometryButton.Left <= scrnPt.X && this.m_ShowGeometryButton.Right >= scrnPt.X && this.m_ShowGeometryButton.Top <= scrnPt.Y && this.m_ShowGeometryButton.Bottom >= scrnPt.Y) {
            return true;
        }
        return false;
    }
    
    protected bool IsMouseAlignWithGeometryButton() {
        var scrnPt = Cursor.Position;
        scrnPt = this.PointToClient(scrnPt);
        // Only Y is compared, so any X within the button's row matches.
        if (this.m_ShowGeometryButton.Top <= scrnPt.Y && this.m_ShowGeometryButton.Bottom >= scrnPt.Y) {
            return true;
        }
        return false;
    }
    
    /// <summary>
    /// Synchronized accessors lock on the instance, so concurrent add and remove calls do not lose
    /// subscribers.
    /// </summary>
    public event System.EventHandler BeginLoadClassDefinitions {
        [MethodImpl(MethodImplOptions.Synchronized)]
        add {
            m_BeginLoadClassDefinitions = (EventHandler)Delegate.Combine(m_BeginLoadClassDefinitions, value);
        }
        [MethodImpl(MethodImplOptions.Synchronized)]
        remove {
            m_BeginLoadClassDefinitions = (EventHandler)Delegate.Remove(m_BeginLoadClassDefinitions, value);
        }
    }
    
    protected void raise_BeginLoadClassDefinitions(object value0, System.EventArgs value1) {
        // The local copy keeps the null check and the call on the same delegate even if a handler
        // is removed in between.
        var handler = m_BeginLoadClassDefinitions;
        if (handler != null) {
            handler(value0, value1);
        }
    }
    
    public static bool IsClassOrGeometryItem(SchemaClassTreeViewItem item) {
        // Null gives false.
        return item != null && (item.IsFeatureClass || item.IsGeometry);
    }
    
    /// <summary>
    /// Paints the caption straight onto the button's surface instead of setting Text. The width is
    /// the measured caption width truncated plus one, so 57.6 pixels gives 58, and the height is
    /// reset to the preferred value. Nothing is drawn without a Tag row or when the resource string
    /// is empty.
    /// </summary>
    private void SetGrometryButtonText() {
        var caption = string.Empty;
        var item = (SchemaClassTreeViewItem)this.m_ShowGeometryButton.Tag;
        if (item == null) {
            return;
        }
        if (!item.IsExpanded) {
            caption = UIRes.ResourceMgr.Instance.GetString("Generic.BrowseSchema.ShowHideGeometryButton.ShowText");
        } else {
            caption = UIRes.ResourceMgr.Instance.GetString("Generic.BrowseSchema.ShowHideGeometryButton.HideText");
        }
        if (string.IsNullOrEmpty(caption)) {
            return;
        }
        // Invalidate then Update lets the button finish its own repaint first, so the drawn text
        // is not painted over straight away.
        this.m_ShowGeometryButton.Invalidate();
        this.m_ShowGeometryButton.Update();
        var fontBrush = new System.Drawing.SolidBrush(this.m_ShowGeometryButton.ForeColor);
        using (fontBrush) {
            var g = this.m_ShowGeometryButton.CreateGraphics();
            using (g) {
                var fontSize = g.MeasureString(caption, this.m_ShowGeometryButton.Font);
                this.m_ShowGeometryButton.Width = (int)fontSize.Width + 1;
                this.m_ShowGeometryButton.Height = this.m_perferButtonHeight;
                var stringFormat = new StringFormat(StringFormatFlags.NoWrap);
                var drawRectF = (System.Drawing.RectangleF)this.m_ShowGeometryButton.ClientRectangle;
                var f = this.m_ShowGeometryButton.Font;
                g.DrawString(caption, f, fontBrush, drawRectF, stringFormat);
            }
        }
    }
    
}
