// Stand-in for the CAD host's extension record: a dictionary entry holding typed values (and extended data like any object).
namespace Autodesk.AutoCAD.DatabaseServices
{
    public class Xrecord : DBObject
    {
        public ResultBuffer Data { get; set; }
    }
}
