/*
 * Grid column whose cells are DataGridViewStatusImageCell. DefaultStatus is the status those cells
 * show when the bound value is null, DBNull or not a defined enum value.
 */
using System.Windows.Forms;
using Autodesk.Map.IM.Modules.Survey.API;

namespace Autodesk.Map.IM.Modules.Survey.Client.CustomDataGrid.Controls
{
    public class DataGridViewStatusImageColumn : DataGridViewColumn
    {
        private SurveyControlDistanceResultType defaultStatus;
        public DataGridViewStatusImageColumn()
            : base(new DataGridViewStatusImageCell())
        {
        }

        public SurveyControlDistanceResultType DefaultStatus
        {
            get { return defaultStatus; }
            set { defaultStatus = value; }
        }
    }
}
