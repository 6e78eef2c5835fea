// Stand-in for the framework's map editor service contract: prompts in the map's command line.
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Map.PromptResults;

namespace Autodesk.Map.IM.Map.MapServices.MapEditorService
{
    public interface IMapEditorService : IMapService
    {
        MapPromptDoubleResult GetNumber(MapPromptDoubleOptions doubleOptions);

        MapPromptStringResult GetString(MapPromptStringOptions stringOptions);

        /// <summary>Whether the map shows layers of the connection's data.</summary>
        bool HasTopobaseLayers(TBConnection tbConnection);
    }
}
