// Stand-in for the framework's splash screen: shows the product's name for a moment, then closes itself.
using System;
using System.Drawing;
using System.Text.RegularExpressions;
using System.Windows.Forms;

namespace Autodesk.Map.IM.Forms
{
    public class SplashForm : Form
    {
        public enum ProductId
        {
            IndustryModelData
        }

        private readonly Timer timer = new Timer { Interval = 1500 };

        public SplashForm(ProductId product)
        {
            FormBorderStyle = FormBorderStyle.None;
            StartPosition = FormStartPosition.CenterScreen;
            ShowInTaskbar = false;
            Size = new Size(420, 160);
            BackColor = Color.White;
            Controls.Add(new Label
            {
                Dock = DockStyle.Fill,
                TextAlign = ContentAlignment.MiddleCenter,
                Font = new Font(FontFamily.GenericSansSerif, 16f),
                Text = Regex.Replace(product.ToString(), "(?<=[a-z])(?=[A-Z])", " ") + "\nLoading..."
            });
            timer.Tick += (s, e) => Close();
        }

        protected override void OnShown(EventArgs e)
        {
            base.OnShown(e);
            timer.Start();
        }

        protected override void OnFormClosed(FormClosedEventArgs e)
        {
            timer.Dispose();
            base.OnFormClosed(e);
        }
    }
}
