/*
 * Report adapter that shows the report in a preview rather than saving it, with no settings of its
 * own.
 */
using Autodesk.Map.IM.Data;
using Autodesk.Map.IM.Forms.Report;


namespace Autodesk.Map.IM.SpatialExportTool
{
    public class VisualisationAdapter : IReportAdapter
    {
        public VisualisationAdapter()
        {
        }

        public void Generate(Autodesk.Map.IM.Forms.Report.Report r)
        {
            r.PreView(true);
        }
    }

}
