// Stand-in for the framework's prepared command: collects parameters, then runs.
namespace Autodesk.Map.IM.CommandRegistry.API
{
    public interface ICommandExecutable
    {
        void AddParameter(object parameter);

        void Execute(bool async);
    }
}
