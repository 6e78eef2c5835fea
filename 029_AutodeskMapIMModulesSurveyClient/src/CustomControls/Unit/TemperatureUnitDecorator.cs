/*
 * Decorator for temperature: setting UnitType here loads the temperature units and display format
 * from the survey settings.
 */
using System.Windows;
using Autodesk.Map.IM.Data.UnitSupport;

namespace Autodesk.Map.IM.Modules.Survey.Client.CustomControls.Unit
{
    public class TemperatureUnitDecorator : UnitDecorator
    {
        public TemperatureUnitDecorator()
        {
            UnitType = MeasuringUnitType.Temperature;
        }

    }
}
