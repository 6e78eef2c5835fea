// Stand-in for the framework's schema attribute: a column of a table as the schema describes it.
namespace Autodesk.Map.IM.Data.DAL.Schema
{
    public interface IAttribute
    {
    }
}
