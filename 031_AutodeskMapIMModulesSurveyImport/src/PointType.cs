/*
 * Lists point kinds as long values; every alias maps onto Base or Detail.
 */
namespace Autodesk.Map.IM.Modules.Survey.ImportAPI
{
    public enum PointType : long
    {
        Base = 1,
        Detail = 2,
        ControlPoint = Base,
        DetailPoint = Detail,
        BasePoint = Base,
        NewPoint = Detail,
        Point = Detail
    }
}
