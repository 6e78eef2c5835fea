/*
 * Maps unit enums both ways between a display model map and a drawing. The two directions are not
 * inverses: every imperial drawing unit collapses to feet and every other unit to meters, while
 * map units other than meters and feet give an undefined drawing unit.
 */
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.Map.IM.Display.DisplayModelManagement.Schema;

namespace Autodesk.Map.IM.Display.GraphicsGeneration
{
    /// <summary>
    /// Converts between a display model map's units and a drawing's units.
    /// </summary>
    internal static class UnitsConverter
    {
        public static UnitsValue Convert(DisplayModelMapTypeUnits units)
        {
            switch (units)
            {
                case DisplayModelMapTypeUnits.Meters:
                    return UnitsValue.Meters;
                case DisplayModelMapTypeUnits.Feet:
                    return UnitsValue.Feet;
                default:
                    // Any other map unit leaves the drawing without a defined unit.
                    return UnitsValue.Undefined;
            }
        }

        /// <summary>Imperial drawing units give feet, all others meters.</summary>
        public static DisplayModelMapTypeUnits Convert(UnitsValue units)
        {
            switch (units)
            {
                case UnitsValue.Inches:
                case UnitsValue.Feet:
                case UnitsValue.Miles:
                case UnitsValue.Yards:
                case UnitsValue.MicroInches:
                case UnitsValue.Mils:
                case UnitsValue.UsSurveyFeet:
                case UnitsValue.UsSurveyInch:
                case UnitsValue.UsSurveyYard:
                case UnitsValue.UsSurveyMile:
                    return DisplayModelMapTypeUnits.Feet;
                default:
                    // Metric units and Undefined all land here, so Undefined drawing units come
                    // back as meters, not as Undefined.
                    return DisplayModelMapTypeUnits.Meters;
            }
        }
    }
}
