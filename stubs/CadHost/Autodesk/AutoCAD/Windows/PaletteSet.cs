// Stand-in for the CAD host's palette set: a tool window whose pages (palettes) each hold one control.
using System;
using System.Windows.Forms;

namespace Autodesk.AutoCAD.Windows
{
    public class PaletteSet : Window, IDisposable
    {
        private readonly Form form;
        private readonly TabControl pages = new TabControl { Dock = DockStyle.Fill };

        public PaletteSet(string name, string cmd, Guid toolID)
        {
            Text = name;
            form = new Form { Text = name, FormBorderStyle = FormBorderStyle.SizableToolWindow, ShowInTaskbar = false };
            form.Controls.Add(pages);
        }

        public PaletteSetStyles Style { get; set; }

        /// <summary>Showing or hiding the set raises StateChanged with the new state.</summary>
        public bool Visible
        {
            get { return form.Visible; }
            set
            {
                if (form.Visible == value) return;
                form.Visible = value;
                StateChanged?.Invoke(this, new PaletteSetStateEventArgs(value ? StateEventIndex.Show : StateEventIndex.Hide));
            }
        }

        public event PaletteSetStateEventHandler StateChanged;

        /// <summary>True while only the title bar shows.</summary>
        public bool RolledUp { get; set; }

        public bool AutoRollUp { get; set; }

        public DockSides Dock { get; set; }

        public System.Drawing.Size Size
        {
            get { return form.Size; }
            set { form.Size = value; }
        }

        public System.Drawing.Size MinimumSize
        {
            get { return form.MinimumSize; }
            set { form.MinimumSize = value; }
        }

        public int Count
        {
            get { return pages.TabPages.Count; }
        }

        public bool IsDisposed { get; private set; }

        /// <summary>Adds a page showing the control, filling it.</summary>
        public Palette Add(string name, Control control)
        {
            var page = new TabPage(name) { Name = name };
            control.Dock = DockStyle.Fill;
            page.Controls.Add(control);
            pages.TabPages.Add(page);
            return new Palette(name);
        }

        public void Remove(int index)
        {
            // The focus leaves the page first: Mono's TabControl, entered again while it loses its last page, fails.
            if (pages.TabPages[index].Contains(form.ActiveControl)) form.ActiveControl = pages;
            pages.TabPages.RemoveAt(index);
        }

        /// <summary>Brings the page at that index to the front.</summary>
        public void Activate(int index)
        {
            pages.SelectedIndex = index;
        }

        public void Close()
        {
            form.Hide();
        }

        public void Dispose()
        {
            form.Dispose();
            IsDisposed = true;
        }
    }
}
