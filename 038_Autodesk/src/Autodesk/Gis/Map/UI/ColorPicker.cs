/*
 * Provides an owner-drawn drop-down list of ColorItem entries. Each entry is drawn as a bordered
 * color swatch followed by its text, with sizes and offsets scaled by the monitor DPI factors. One
 * item index is reserved for a custom choice. That item draws only its text, and selecting it
 * opens a color dialog whose result becomes the current color. Selection changes keep the
 * CurrentColor and CurrentText fields up to date, and assigning CurrentColor selects the first
 * item with an equal color.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Autodesk.Gis.Map.HiPPI;

namespace Autodesk.Gis.Map.UI
{
    #region ColorPicker
    /// <summary>
    /// Pairs the text shown in the list with the color it stands for; every item added to
    /// ColorPicker must be of this type, because drawing and selection cast to it.
    /// </summary>
    public class ColorItem
    {
        #region Fields
        public string colorRepresent;
        public Color color;
        #endregion

        #region Constructor
        public ColorItem(string colorRepresent, Color color)
        {
            this.colorRepresent = colorRepresent;
            this.color = color;
        }
        public ColorItem() { }
        #endregion

    }
    public class ColorPicker : ComboBox
    {
        /// <summary>
        /// Scale factors are read once per instance and applied to every swatch and text offset
        /// drawn below.
        /// </summary>
        double dpiXScale = HiDpi.GetMonitorDpiXScale(IntPtr.Zero);
        double dpiYScale = HiDpi.GetMonitorDpiYScale(IntPtr.Zero);
        #region Fields
        /// <summary>
        /// Defaults to 0 in the parameterless constructor, so item 0 acts as the custom entry
        /// unless this is set.
        /// </summary>
        private int _CustomizeColorItemIndex;
        private System.Drawing.Color _CurrentColor;
        private string _CurrentText;
        #endregion

        #region Constructors
        public ColorPicker(ColorItem[] colorItems, int customizeColorItemIndex)
            : base()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
            DropDownStyle = ComboBoxStyle.DropDownList;
            Items.AddRange(colorItems);
            CustomizeColorItemIndex = customizeColorItemIndex;
        }
        public ColorPicker()
            : base()
        {
            DrawMode = DrawMode.OwnerDrawFixed;
            DropDownStyle = ComboBoxStyle.DropDownList;
        }
        #endregion

        #region Properties
        public Color CurrentColor
        {
            get { return _CurrentColor; }
            set
            {
                _CurrentColor = value;
                // Uses Color equality, which also compares names, so a named color does not match
                // an ARGB-built color with the same components; with no match the selection stays
                // unchanged, but the field is still updated.
                foreach (ColorItem temp in Items)
                {
                    if (temp.color == value)
                    {
                        SelectedItem = (object)temp;
                        break;
                    }
                }
            }
        }
        public string CurrentText
        {
            get { return _CurrentText; }
            set { _CurrentText = value; }
        }
        public int CustomizeColorItemIndex
        {
            get { return _CustomizeColorItemIndex; }
            set { _CustomizeColorItemIndex = value; }
        }
        #endregion

        #region Override Funs
        protected override void OnDrawItem(DrawItemEventArgs e)
        {

            int index = e.Index;
            // In some cases for ComboBox control(at least in .NET Framework 2.0)
            // draw event is fired one more time with index = -1 after Remove() operation
            // is completed, so on it is safer to return from the event handler without
            // further processing to avoid ArgumentOutOfRange
            if (index == -1)
                return;
            e.DrawBackground();
            Graphics g = e.Graphics;
            // The custom entry gets neither a swatch nor a focus rectangle, only its text.
            if (index != _CustomizeColorItemIndex)
            {
                e.DrawFocusRectangle();
                Color color = ((ColorItem)Items[index]).color;
                Rectangle rect = e.Bounds;
                // At scale 1.0 with bounds (0,0,100,16), the border is drawn at (2,2) as 20 by 12,
                // and the fill at (4,4) as 17 by 9, so the fill stays inside the border.
                rect.Offset(2, 2);
                rect.Width = Convert.ToInt32(dpiXScale * 20);
                rect.Height -= Convert.ToInt32(dpiYScale * 4);
                g.DrawRectangle(Pens.Black, rect);
                rect.Offset(2, 2);
                rect.Width = Convert.ToInt32(dpiXScale * 17);
                rect.Height -= Convert.ToInt32(dpiYScale * 3);
                g.FillRectangle(new SolidBrush(color), rect);
            }
            float top = e.Bounds.Top;

            string str = ((ColorItem)Items[index]).colorRepresent;
            Font t = this.Font;
            // Text starts 25 scaled pixels from the left, just past the 20-pixel swatch and its
            // 2-pixel offset; at scale 1.5 that gives Convert.ToInt32(37.5) = 38.
            g.DrawString(str, t, new SolidBrush(ForeColor), (float)e.Bounds.Left + (float)Convert.ToInt32(dpiXScale * 25), top);
        }

        #endregion

        protected override void OnSelectedIndexChanged(EventArgs e)
        {
            // If the dialog is cancelled, the previous color and text are kept even though the
            // list now shows the custom entry.
            if (SelectedIndex == _CustomizeColorItemIndex)
            {
                ColorDialog colorDlg = new ColorDialog();
                if (DialogResult.OK == colorDlg.ShowDialog())
                {
                    Color color = colorDlg.Color;
                    _CurrentColor = color;
                    _CurrentText = ((ColorItem)SelectedItem).colorRepresent;
                }
            }
            else
            {
                _CurrentColor = ((ColorItem)SelectedItem).color;
                _CurrentText = ((ColorItem)SelectedItem).colorRepresent;
            }

            base.OnSelectedIndexChanged(e);
        }
    }

    #endregion
}
