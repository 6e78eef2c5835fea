/*
 * Builds a compound picker from a read-only text box and a "..." button. Clicking the button opens
 * the coordinate-system dialog, seeded with the current text, and a non-null result replaces that
 * text. Value and ToolTip pass straight through to the inner text box and button, so the text box
 * is the only place the chosen coordinate system is stored.
 */
using System;
using System.ComponentModel;
using System.Windows.Forms;
using Autodesk.Gis.Map.MdfModelHelpers;

namespace Autodesk.Gis.Map.DataConnect.UI
{
    public class CSPicker : System.Windows.Forms.Control
    {
        private TextBox _txt;
        private Button _btn;
        private ToolTip _tip;

        public CSPicker()
        {
            // If building any child control throws, the base control is disposed and the exception
            // rethrown, so a half-built picker is not left holding resources.
            try
            {
                this._txt = new TextBox();
                this._txt.ReadOnly = true;
                this._txt.Dock = DockStyle.Fill;

                // The starting size fits the text box's default width plus the 30-pixel button,
                // and its height matches a single-line text box.
                this.Width = this._txt.Width + 30;
                this.Height = this._txt.Height;

                this._btn = new Button();
                this._btn.Text = "...";
                this._btn.Width = 30;
                this._btn.Dock = DockStyle.Right;
                this._btn.Click += new EventHandler(this.OnButtonClick);

                this._tip = new ToolTip();

                this.Controls.Add(this._txt);
                this.Controls.Add(this._btn);
            }
            catch
            {
                base.Dispose(true);
                throw;
            }
        }

        public string ToolTip
        {
            get
            {
                string tip = this._tip.GetToolTip(this._btn);
                GC.KeepAlive(this);
                return tip;
            }
            set
            {
                this._tip.SetToolTip(this._btn, value);
                GC.KeepAlive(this);
            }
        }

        public string Value
        {
            get
            {
                string value = this._txt.Text;
                GC.KeepAlive(this);
                return value;
            }
            set
            {
                this._txt.Text = value;
                GC.KeepAlive(this);
            }
        }

        private void OnButtonClick(object sender, EventArgs e)
        {
            string strCurrentCoordSys = this.Value;
            
            // The dialog is parented to this control's window handle and receives the current
            // value. A null result leaves Value unchanged; otherwise the first array element
            // becomes the new value.
            string [] ResultArray = CoordSysUtils.ShowCsCoordSystemDialog(this.Handle, null, null, strCurrentCoordSys);
            if (null == ResultArray)
            {
                GC.KeepAlive(this);
                return;
            }
            this.Value = ResultArray[0];
        }
    }
}
