/*
 * Decorator for angles: setting UnitType here loads the angle units and format from the connection
 * and the survey settings.
 */
using System.Windows;
using Autodesk.Map.IM.Data.UnitSupport;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;

namespace Autodesk.Map.IM.Modules.Survey.Client.CustomControls.Unit
{
    public class AngleUnitDecorator : UnitDecorator
    {
        public AngleUnitDecorator()
        {
            UnitType = MeasuringUnitType.Angle;
        }

    }
}
