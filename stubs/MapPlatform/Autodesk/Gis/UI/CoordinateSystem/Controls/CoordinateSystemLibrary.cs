// Stand-in for the map platform's coordinate system library picker: the library itself is not here, so the user enters the code of the system; Cancel picks none.
using System;
using System.Windows.Forms;
using Autodesk.Gis.UI.CoordinateSystem.ViewModel;

namespace Autodesk.Gis.UI.CoordinateSystem.Controls
{
    public static class CoordinateSystemLibrary
    {
        /// <summary>The entry the user picks, made from its code; null when the user cancels or enters none.</summary>
        public static T SelectLibraryEntity<T>(DefinitionType type, bool allowNone) where T : class
        {
            using (var form = new Form { Text = "Select " + type, FormBorderStyle = FormBorderStyle.FixedDialog, StartPosition = FormStartPosition.CenterScreen, Width = 320, Height = 130 })
            {
                var code = new TextBox { Dock = DockStyle.Top };
                var ok = new Button { Text = "OK", DialogResult = DialogResult.OK, Dock = DockStyle.Bottom };
                form.Controls.Add(ok);
                form.Controls.Add(code);
                form.Controls.Add(new Label { Text = "Code:", Dock = DockStyle.Top });
                form.AcceptButton = ok;
                if (form.ShowDialog() != DialogResult.OK || string.IsNullOrWhiteSpace(code.Text))
                {
                    return null;
                }

                return (T)Activator.CreateInstance(typeof(T), code.Text.Trim());
            }
        }
    }
}
