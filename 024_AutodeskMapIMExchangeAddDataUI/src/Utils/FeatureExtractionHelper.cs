/*
 * Builds a statistics context for all data sources, passing the target's Topobase connection when
 * the target is a TopobaseTargetBase and null otherwise. It then shows the count dialog modally
 * over the active AutoCAD document window. Returns true only when the dialog closes through its
 * extract button; any other close, or a null result, gives false.
 */
using Autodesk.AutoCAD.ApplicationServices.Core;
using Autodesk.Map.IM.Exchange.AddData.UI.Context;

namespace Autodesk.Map.IM.Exchange.AddData.UI.Utils
{
    public class FeatureExtractionHelper
    {
        public static bool PreviewForExtract(AddDataManager addDataManager, string geomFilterText)
        {
            StatisticsContext context;

            if (addDataManager.DataTarget != null && addDataManager.DataTarget is TopobaseTargetBase)
            {
                TopobaseTargetBase topobaseTarget = addDataManager.DataTarget as TopobaseTargetBase;
                context = new StatisticsContext(addDataManager.DataSources, topobaseTarget.TBConnection, geomFilterText);
            }
            else
            {
                context = new StatisticsContext(addDataManager.DataSources, null, geomFilterText);
            }

            // gather all feature types
            context.AssemblyStatistics();

            // show, calculate preview
            FeatureCountDialog dlg = new FeatureCountDialog();
            dlg.DataContext = context;

            bool? result = Application.ShowModalWindow(Application.DocumentManager.MdiActiveDocument.Window.Handle, dlg);

            return result == null ? false : result.Value;
        }
    }
}
