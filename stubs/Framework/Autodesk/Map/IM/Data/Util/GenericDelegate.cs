// Stand-in for the framework's general delegates, for calls posted to a dispatcher.
namespace Autodesk.Map.IM.Data.Util
{
    public delegate void GenericDelegate();

    public delegate void GenericDelegate<T>(T argument);

    public delegate void GenericDelegate<T1, T2>(T1 argument1, T2 argument2);
}
