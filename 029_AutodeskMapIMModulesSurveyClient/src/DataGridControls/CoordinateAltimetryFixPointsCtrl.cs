namespace Autodesk.Map.IM.Modules.Survey.Client.DataGridControls
{
    /// <summary>
    /// Altimetry fix points of the coordinate dialog: like the planimetry fix points, shown with
    /// read-only coordinates.
    /// </summary>
    public class CoordinateAltimetryFixPointsCtrl : CoordinatePointsBaseCtrl
    {
        public CoordinateAltimetryFixPointsCtrl()
        {
            GridName = SurveyApplication.GridNames.AltimetryFixPoints;
            SetCoordinateColumnsReadOnly();
        }
    }
}
