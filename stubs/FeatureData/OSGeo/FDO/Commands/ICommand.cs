// Stand-in for the feature data objects API's ICommand: base of every provider command.
namespace OSGeo.FDO.Commands
{
    public interface ICommand : System.IDisposable
    {
    }
}
