// Stand-in for the plot components' command on the plot library's selection.
namespace Autodesk.Map.IM.Plot.Components
{
    public interface IPltCommand
    {
        void Execute();

        /// <summary>Whether the last run did its work.</summary>
        bool Succeeded { get; }
    }
}
