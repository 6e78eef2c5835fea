// Stand-in for the framework's command handler type: what a registered command runs.
namespace Autodesk.Map.IM.CommandRegistry.API
{
    public delegate void CommandExecute(params object[] args);
}
