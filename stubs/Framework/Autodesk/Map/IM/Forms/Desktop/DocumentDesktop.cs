// Stand-in for the framework's document desktop: its switch and add-on fly-ins, one switch fly-in active, shown in the desktop's tool window.
using System.Windows.Forms;

namespace Autodesk.Map.IM.Forms.Desktop
{
    public class DocumentDesktop
    {
        private Form window;

        public FlyInContainer SwitchFlyIns { get; } = new FlyInContainer();

        public FlyInContainer AddOnFlyIns { get; } = new FlyInContainer();

        public FlyIn ActiveSwitchFlyIn { get; private set; }

        public void ActivateSwitchFlyin(FlyIn flyIn)
        {
            if (ActiveSwitchFlyIn != null) ActiveSwitchFlyIn.Visible = false;
            ActiveSwitchFlyIn = flyIn;
            flyIn.Visible = true;
            Show(flyIn);
        }

        public void MakeAddOnFlyInVisible(FlyIn flyIn)
        {
            flyIn.Visible = true;
        }

        /// <summary>
        /// Shows the fly-in filling the desktop's tool window (made when first needed; closing it hides it, and it goes
        /// when its last fly-in is disposed).
        /// </summary>
        private void Show(FlyIn flyIn)
        {
            if (window == null || window.IsDisposed)
            {
                var form = new Form { FormBorderStyle = FormBorderStyle.SizableToolWindow, ShowInTaskbar = false, Width = 320, Height = 560 };
                form.FormClosing += (sender, e) => { e.Cancel = e.CloseReason == CloseReason.UserClosing; form.Hide(); };
                form.ControlRemoved += (sender, e) => { if (form.Controls.Count == 0) form.Dispose(); };
                window = form;
            }
            flyIn.Dock = DockStyle.Fill;
            window.Controls.Add(flyIn);
            window.Text = flyIn.Text;
            window.Show();
        }
    }
}
