// Stand-in for the framework's auto-completing text box: suggests the values a statement returns on the document's database.
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using Autodesk.Map.IM.Data;

namespace Autodesk.Map.IM.Forms.UserControls.AutoCompletion
{
    public class ACTextBox : TextBox
    {
        private string sqlStatement;

        public ACTextBox(IContainer container)
        {
            container.Add(this);
        }

        /// <summary>True once the suggestions have been filled from the statement.</summary>
        public bool ACCustomSourceAssigned { get; set; }

        public ErrorIconAlignment ErrorIconAlignment { get; set; }

        public TBConnection Connection { get; set; }

        /// <summary>Setting a statement while the connection is open fills the suggestions with the last column of its rows.</summary>
        public string SqlStatement
        {
            get { return sqlStatement; }
            set
            {
                sqlStatement = value;
                if (string.IsNullOrEmpty(value) || Connection == null || !Connection.IsOpen) return;
                var source = new AutoCompleteStringCollection();
                string[] columns;
                foreach (object[] row in Connection.Query(value, out columns))
                    source.Add(System.Convert.ToString(row[row.Length - 1], CultureInfo.InvariantCulture));
                AutoCompleteCustomSource = source;
                ACCustomSourceAssigned = true;
            }
        }

        /// <summary>Drops the statement and its suggestions.</summary>
        public void ResetACTextBox()
        {
            sqlStatement = null;
            AutoCompleteCustomSource = new AutoCompleteStringCollection();
            ACCustomSourceAssigned = false;
        }
    }
}
