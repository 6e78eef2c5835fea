// Stand-in for the CAD host's standard view directions.
namespace Autodesk.AutoCAD.DatabaseServices
{
    public enum OrthographicView
    {
        TopView = 1,
        BottomView = 2,
        FrontView = 3,
        BackView = 4,
        LeftView = 5,
        RightView = 6
    }
}
