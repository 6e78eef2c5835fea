// Stand-in for the framework's interface of objects that expose the data connection they work on.
using Autodesk.Map.IM.Data.Provider;

namespace Autodesk.Map.IM.Tools.DataValidation
{
    public interface IExposeConnection
    {
        Connection Connection { get; }
    }
}
