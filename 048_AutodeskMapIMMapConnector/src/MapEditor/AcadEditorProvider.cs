/*
 * Hands out map editors: each GetEditor call builds a fresh MapEditorImpl from the given caller,
 * document and transformation, keeping no state.
 */
#region

using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.Map.IM.CoordinateSystem.API;

#endregion

namespace Autodesk.Map.IM.MapConnector.MapEditor {
  internal class AcadEditorProvider : IMapEditorProvider {
    #region Implementation of IMapEditorProvider

    public IMapEditor GetEditor(MapGWSInterface caller, Document doc, ITransformation transformable) {
      return new MapEditorImpl(caller, doc, transformable);
    }

    #endregion
  }
}
