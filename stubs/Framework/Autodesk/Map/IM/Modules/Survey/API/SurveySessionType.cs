// Stand-in for the survey module's session kinds: the import kinds (numbered as the import API numbers them) and the station and purpose names of the calculation client, which name the same kinds.
namespace Autodesk.Map.IM.Modules.Survey.API
{
    public enum SurveySessionType : long
    {
        Tachymeter = 1,
        GPS = 2,
        IndividualPoint = 3,
        TachymeterNextGen = 4,
        ScalingwheelStation = 5,
        OrientationSideStation = 6,
        ChangePointPositionTachymeterStation = 7,
        PositionTransformation = 8,
        Inventory = 9,
        Exploration = 10,

        // A tachymeter set-up: the station of the geodetic network that fixes main points.
        TachymeterStation = Tachymeter,
        PositionTachymeterStation = Tachymeter,
        GeodeticNetwork = Tachymeter,
        MainPoint = Tachymeter,

        // A GPS session: the detail survey of moveable points, by GNSS position.
        PositionGnssStation = GPS,
        DetailSurvey = GPS,
        MoveablePoint = GPS
    }
}
