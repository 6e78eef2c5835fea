/*
 * Grid control for new altimetry points that builds no columns of its own. It derives from
 * CoordinatePointsBaseCtrl and, after InitializeComponent, only sets GridName so the base knows
 * which grid it is.
 */
using System.Windows.Forms;
using Autodesk.Map.IM.Forms.WpfControls;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer.CustomGridSetting;
using Autodesk.Map.IM.Modules.Survey.Client.Utils;
using Autodesk.Map.IM.Modules.Survey.Client.Properties;
using Autodesk.Map.IM.Forms.BaseControls;

namespace Autodesk.Map.IM.Modules.Survey.Client.DataGridControls
{
    public partial class CoordinateAltimetryNewPointsCtrl : CoordinatePointsBaseCtrl
    {
        public CoordinateAltimetryNewPointsCtrl()
        {
            InitializeComponent();
            GridName = SurveyApplication.GridNames.AltimetryNewPoints;
        }

        /// <summary>
        /// Both accessors forward to the base unchanged.
        /// </summary>
        internal override SurveyApplication.GridNames GridName
        {
            get
            {
                return base.GridName;
            }
            set
            {
                base.GridName = value;
            }
        }
    }
}
