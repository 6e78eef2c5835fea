/*
 * Decorator for pressure: setting UnitType here loads the pressure units and display format from
 * the survey settings.
 */
using System.Windows;
using Autodesk.Map.IM.Data.UnitSupport;

namespace Autodesk.Map.IM.Modules.Survey.Client.CustomControls.Unit
{
    public class PressureUnitDecorator : UnitDecorator
    {
        public PressureUnitDecorator()
        {
            UnitType = MeasuringUnitType.Pressure;
        }
    }
}
