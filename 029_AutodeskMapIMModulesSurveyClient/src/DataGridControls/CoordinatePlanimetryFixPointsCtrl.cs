/*
 * A user control for the planimetry fix point grid, built on CoordinatePointsBaseCtrl. Its
 * constructor applies the designer resources, tags the control with the PlanimetryFixPoints grid
 * name and then makes the coordinate columns read-only.
 */
using System.Windows.Forms;

namespace Autodesk.Map.IM.Modules.Survey.Client.DataGridControls
{
    /// <summary>
    /// Class CoordinatePlanimetryFixPointsCtrl.
    /// </summary>
    public partial class CoordinatePlanimetryFixPointsCtrl : CoordinatePointsBaseCtrl
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="CoordinatePlanimetryFixPointsCtrl"/> class.
        /// </summary>
        public CoordinatePlanimetryFixPointsCtrl()
        {
            InitializeComponent();
            // The grid name is assigned right after InitializeComponent, before the read-only call
            // that follows.
            GridName = SurveyApplication.GridNames.PlanimetryFixPoints;
            SetCoordinateColumnsReadOnly();
        }

        /// <summary>
        /// Passes reads and writes straight through to the base property and adds no behavior of
        /// its own.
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
