/*
 * A user control for the planimetry new point grid, built on CoordinatePointsBaseCtrl. Its
 * constructor applies the designer resources and tags the control with the PlanimetryNewPoints
 * grid name.
 */
using System.Windows.Forms;

namespace Autodesk.Map.IM.Modules.Survey.Client.DataGridControls
{
    /// <summary>
    /// Class CoordinatePlanimetryNewPointsCtrl.
    /// </summary>
    public partial class CoordinatePlanimetryNewPointsCtrl : CoordinatePointsBaseCtrl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CoordinatePlanimetryNewPointsCtrl"/> class.
        /// </summary>
        public CoordinatePlanimetryNewPointsCtrl()
        {
            InitializeComponent();
            // Unlike the fix point control, nothing here makes the coordinate columns read-only.
            GridName = SurveyApplication.GridNames.PlanimetryNewPoints;
        }

        /// <summary>
        /// Forwards get and set unchanged to the base property.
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
