// Stand-in for the survey module's handler that tells the unit kind of a cell of a mixed length/angle column.
using Autodesk.Map.IM.Data.UnitSupport;

namespace Autodesk.Map.IM.Modules.Survey.API.DataLayer.CustomGridSetting
{
    public delegate MeasuringUnitType DataGridCustomUnitTypeEventHandler(object sender, DataGridCustomUnitTypeEventArgs e);
}
