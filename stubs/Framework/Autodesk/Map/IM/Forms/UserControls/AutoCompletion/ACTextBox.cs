// Stand-in for the framework's auto-completing text box: suggests the values a statement returns on the document's database.
using System;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Exception;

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

        public string SqlStatement
        {
            get { return sqlStatement; }
            set
            {
                sqlStatement = value;
                ACCustomSourceAssigned = false;
            }
        }

        /// <summary>Entering the box fills its suggestions with the last column of the statement's rows; a statement that fails leaves none.</summary>
        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            if (ACCustomSourceAssigned || string.IsNullOrEmpty(sqlStatement) || Connection == null || !Connection.IsOpen) return;
            var source = new AutoCompleteStringCollection();
            try
            {
                string[] columns;
                foreach (object[] row in Connection.Query(sqlStatement, out columns))
                    source.Add(Convert.ToString(row[row.Length - 1], CultureInfo.InvariantCulture));
            }
            catch (IMException)
            {
            }
            AutoCompleteCustomSource = source;
            ACCustomSourceAssigned = true;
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
