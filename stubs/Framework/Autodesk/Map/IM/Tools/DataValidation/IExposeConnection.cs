// Stand-in for IExposeConnection.
namespace Autodesk.Map.IM.Tools.DataValidation
{
    public interface IExposeConnection
    {
    }
}
