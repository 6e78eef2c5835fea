// Stand-in for the map platform's coordinate system library: its options, and a dialog that takes a coordinate system's code and well known text (also as a plain choice of a code).
using System.Windows.Forms;
using Autodesk.Gis.UI.CoordinateSystem.ViewModel;

namespace Autodesk.Gis.UI.CoordinateSystem.Controls
{
    public class CoordinateSystemLibrary
    {
        public CoordinateSystemLibrary(int version)
        {
        }

        public bool AllowChangeScope { get; set; }

        public DefinitionType InitialScope { get; set; }

        public CodeType InitialCodeTypeFilter { get; set; }

        public bool CodeTypeFilterEnabled { get; set; }

        public static LibraryForm CreateDefaultWinForm(CoordinateSystemLibrary library)
        {
            return new LibraryForm();
        }

        /// <summary>The code of the coordinate system chosen in the dialog (the current one shown first); null when cancelled.</summary>
        public static string SelectCoordinateSystem(object owner, string currentCode)
        {
            using (LibraryForm form = CreateDefaultWinForm(new CoordinateSystemLibrary(1)))
            {
                form.Code = currentCode;
                return form.ShowDialog() == DialogResult.OK ? form.Code : null;
            }
        }

        /// <summary>The entry the user picks in the dialog; null when the user cancels or enters no code.</summary>
        public static T SelectLibraryEntity<T>(DefinitionType type, bool allowNone) where T : class
        {
            using (var form = new LibraryForm { Text = "Select " + type })
            {
                if (form.ShowDialog() != DialogResult.OK)
                {
                    return null;
                }

                var selected = form.SelectedDefinition as OSGeo.MapGuide.MgCoordinateSystem;
                return selected == null || string.IsNullOrWhiteSpace(selected.CsCode) ? null : form.SelectedDefinition as T;
            }
        }

        /// <summary>The dialog: OK makes the coordinate system from the code and text entered.</summary>
        public class LibraryForm : Form
        {
            private readonly TextBox codeBox = new TextBox { Dock = DockStyle.Top };
            private readonly TextBox wktBox = new TextBox { Dock = DockStyle.Top, Multiline = true, Height = 80 };

            public LibraryForm()
            {
                var okButton = new Button { Text = "OK", Dock = DockStyle.Bottom, DialogResult = DialogResult.OK };
                okButton.Click += (sender, e) => SelectedDefinition = new OSGeo.MapGuide.MgCoordinateSystem(codeBox.Text.Trim(), wktBox.Text);
                Controls.AddRange(new Control[] { wktBox, codeBox, okButton });
                AcceptButton = okButton;
            }

            public object SelectedDefinition { get; private set; }

            /// <summary>The code entered.</summary>
            public string Code
            {
                get { return codeBox.Text; }
                set { codeBox.Text = value ?? string.Empty; }
            }
        }
    }
}
