using System;
using Autodesk.AutoCAD.ApplicationServices;
using Autodesk.AutoCAD.DatabaseServices;
using Autodesk.AutoCAD.EditorInput;
using Autodesk.Gis.Map.Platform;

namespace Autodesk.Map.IM.GwsInterface
{
  internal partial class GwsHighlightReactor
  {
    /// <summary>
    /// When the pick-first set changes, the features highlighted for the last one are cleared; with
    /// the selection highlight enabled, the map features of the new set are highlighted, unless
    /// there are too many.
    /// </summary>
    private void EditorEvent_ImpliedSelectionChanged(object sender, EventArgs e)
    {
      Document doc = Application.DocumentManager.GetDocument(this.Database);
      if (null == doc)
      {
        return;
      }

      bool hadHighlight = this.glowMap.Count > 0;
      ClearHighlight();

      PromptSelectionResult selection = doc.Editor.SelectImplied();
      if (!GwsInterface.EnableSelectionHighlight || PromptStatus.OK != selection.Status
          || CheckIfNumberOfFeaturesExceedThreshold(selection.Value))
      {
        if (hadHighlight)
        {
          Regen(doc);
        }
        return;
      }

      AcMapMap map = AcMapMap.GetMap(this.Database);
      foreach (ObjectId entityId in selection.Value.GetObjectIds())
      {
        AcMapLayer layer;
        long fid;
        Entity entity = entityId.GetObject(OpenMode.ForRead) as Entity;
        if (null != entity && GwsInterface.FindFeature(map, entityId, out layer, out fid))
        {
          entity.Highlight();
          this.glowMap[entityId] = fid;
        }
      }
      Regen(doc);
    }

    /// <summary>
    /// Unhighlights the entity of a feature highlighted by this reactor.
    /// </summary>
    private void ClearHighlightBulk(ObjectId entityId)
    {
      Entity entity = entityId.GetObject(OpenMode.ForRead) as Entity;
      if (null != entity)
      {
        entity.Unhighlight();
      }
    }
  }
}
