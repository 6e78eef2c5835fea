// Stand-in for the CAD host's drawing units (INSUNITS).
namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum UnitsValue
    {
        Undefined = 0,
        Inches = 1,
        Feet = 2,
        Miles = 3,
        Meters = 6,
        MicroInches = 8,
        Mils = 9,
        Yards = 10,
        UsSurveyFeet = 21,
        UsSurveyInch = 22,
        UsSurveyYard = 23,
        UsSurveyMile = 24
    }
}
