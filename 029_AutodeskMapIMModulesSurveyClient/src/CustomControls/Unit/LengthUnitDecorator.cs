/*
 * Decorator for distances: setting UnitType here loads the distance units and format from the
 * connection and the survey settings.
 */
using System.Windows;
using Autodesk.Map.IM.Data.UnitSupport;
using Autodesk.Map.IM.Modules.Survey.API.DataLayer;

namespace Autodesk.Map.IM.Modules.Survey.Client.CustomControls.Unit
{
    public class LengthUnitDecorator : UnitDecorator
    {
        public LengthUnitDecorator()
        {
            UnitType = MeasuringUnitType.Distance;
        }



    }
}
